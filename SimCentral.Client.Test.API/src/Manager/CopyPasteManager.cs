/*
 * Exposes copy and paste of objects and record values on an open simulation's main flowsheet as
 * exported test-API methods, each taking a dynamic input. Every public method reads its arguments
 * first, then wraps the work in a delegate that Waiter.ExecuteTask runs under the caller's
 * timeout. Inside, the simulation is looked up by case-insensitive name and an ArgumentException
 * is thrown if none matches. A flowsheet operation is then called, and Waiter blocks until the
 * simulation service settles. The three injected services are the class's only state and are
 * shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities.ClientConstants;
using SimCentral.Client.DataServices.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("CopyPaste", "")]
    public class CopyPasteManager : IHelper
    {
        /// <summary>
        /// Source of the open simulations; every method searches its OpenSims by name.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Passed to the Waiter calls so they can watch the simulation service while an operation
        /// finishes.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Used only by Paste, to turn an optional flowsheet name into the owner flowsheet id.
        /// </summary>
        private readonly ICommonTasksUtil commonTasksUtil;

        /// <summary>
        /// The composition container builds the manager through this constructor and supplies the
        /// three services.
        /// </summary>
        [ImportingConstructor]
        internal CopyPasteManager([NotNull] IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            // Null services fail here at construction, before any exported method can run.
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));

            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.commonTasksUtil = commonTasksUtil;
        }

        /// <summary>
        /// function to copy the object
        /// </summary>
        [ExportMethod("Copy object - only top level (i.e. visible on canvas can be copied).")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedModel: string[]", "Selected Model Names")]
        [MethodParameter("selectedTrend: string[]", "Selected Trend Names")]
        [MethodParameter("selectedVariableReference: string[]", "Selected Variable Reference Names")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string[]", "list of invalid objects/size ")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> Copy(dynamic input)
        {
            // Each explicit cast from the dynamic input throws if the member is missing or has
            // another type, so a malformed request fails before any work starts.
            string simulationName = (string)input.simulationName;
            // The three selections must be object arrays. Each element is cast to string by the
            // foreach loops below, so a non-string element throws there. An empty array adds
            // nothing.
            object [] sourceModelNames = (object[])input.selectedModel;
            object[] selectedTrends = (object[])input.selectedTrend;
            object[] selectedVariableReferences = (object[])input.selectedVariableReference;

            // Declared outside the delegate and captured by it. It collects the resolved objects
            // from all three categories for the single copy call.
            var selectedItems = new List<ISimObject>();
            int timeOut = (int)input.timeOut;
            // Runs later under Waiter.ExecuteTask, so lookup failures and exceptions happen inside
            // that timed task.
            Func<object> function = delegate
            {
                // lets fetch the existing open simulation
                var exisitingOpenSim = clientDataModel.OpenSims.FirstOrDefault(
                    s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (exisitingOpenSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                }

                // Every requested name lands in exactly one of these two lists, with a category
                // prefix such as "model:" so equal names in different categories stay distinct.
                var invalidObjects = new List<string>();
                var copiedList = new List<string>();
            var flowsheet = exisitingOpenSim.MainFlowsheet;
                // Variable references are matched on PlacableName, ignoring case. A name with no
                // match is recorded as invalid and otherwise skipped.
                foreach (string variableRefName in selectedVariableReferences)
                {
                    var variableRef = flowsheet.GetVariableReferences().FirstOrDefault(v => string.Equals(v.PlacableName, variableRefName, StringComparison.OrdinalIgnoreCase));
                    if (variableRef != null)
                    {
                        selectedItems.Add(variableRef);
                        copiedList.Add("varRef:" + variableRefName);
                    }
                    else
                    {
                        invalidObjects.Add("varRef:" + variableRefName);
                    }
                }

                // Models are resolved through FindModel on the main flowsheet, so only objects
                // that call finds can be copied.
                foreach (string sourceModelName in sourceModelNames)
                {
                    var sourceModel = flowsheet.FindModel(sourceModelName);
                    if (sourceModel != null)
                    {
                        selectedItems.Add(sourceModel);
                        copiedList.Add("model:" + sourceModelName);
                    }
                    else
                    {
                        invalidObjects.Add("model:" + sourceModelName);
                    }
                }

                // Trends are resolved by name through the flowsheet's Trends collection.
                foreach (string selectedTrendName in selectedTrends)
                {
                    var trend = flowsheet.Trends.GetSimObject(selectedTrendName);
                    if (trend != null)
                    {
                        selectedItems.Add(trend);
                        copiedList.Add("trend:" + selectedTrendName);
                    }
                    else
                    {
                        invalidObjects.Add("trend:" + selectedTrendName);
                    }
                }

                // Copy the selected objects
                var copyStatus = flowsheet.CopySelectedSimObjects(selectedItems);
                // The returned list depends on the copy status. Suppose models A and B are
                // requested and B is missing. If the copy succeeds, the result is ["model:B"], or
                // an empty array when every name resolved. If it fails, the result is ["model:A"].
                if (copyStatus)
                {
                    // In case simulation service is not in a state to be used
                    Waiter.WaitForResult(clientDataAccess, exisitingOpenSim);
                    return invalidObjects.ToArray();
                }
                return copiedList.ToArray();
            };
            // The delegate's array becomes the awaited result. The timeout is handed to
            // ExecuteTask unchanged.
            var promiseTask = Waiter.ExecuteTask(function, timeOut);
            object returnObj = await promiseTask;
            return returnObj;
        }

        /// <summary>
        /// function to paste the copied objects
        /// </summary>
        [ExportMethod("Paste SimObjects")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("flowsheetName: string | null", "flowsheet name, can be null when added on main flowsheet")]
        [MethodParameter("itemCount: number", "number of simObjects pasted")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string[]", "names of simObjects in flowsheet")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> Paste(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            // May be null; the null case is left to GetOwnerFlowsheetId to resolve.
            string flowsheetName = (string)input.flowsheetName;
            // The number of new objects the caller expects the paste to create; it drives the
            // completion check below.
            int itemCount = (int)input.itemCount;
            int timeOut = (int)input.timeOut;
            Func<object> function = delegate
            {
                // lets fetch the existing open simulation
                var exisitingOpenSim = clientDataModel.OpenSims.FirstOrDefault(
                    s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (exisitingOpenSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                }

                // The owner id decides where the pasted objects go. Counting and the returned
                // names below still use MainFlowsheet.
                string ownerFlowsheetId = commonTasksUtil.GetOwnerFlowsheetId(exisitingOpenSim, flowsheetName);

                var flowsheet = exisitingOpenSim.MainFlowsheet;

                // Snapshot of submodels, variable references and trends taken before pasting. It
                // is the baseline for detecting that the pasted objects have appeared.
                int initialModelCount = flowsheet.Submodels.Count + flowsheet.GetVariableReferences().Count + flowsheet.Trends.Count;

                // Fixed offsets of 10 for position and connector endpoints, built by the helpers
                // at the end of the class.
                var graphicalDoublesForPaste = this.GetGraphicalDoublesForPaste();
                flowsheet.PasteSimObjects(graphicalDoublesForPaste, ownerFlowsheetId);

                // Satisfied once the total has grown by at least itemCount. With a baseline of 5
                // and itemCount 2, it holds at 7 or more. With itemCount 0, it holds at once.
                Func<bool> endCriteria = () =>
                    initialModelCount <= flowsheet.Submodels.Count + flowsheet.GetVariableReferences().Count + flowsheet.Trends.Count - itemCount;
                // Blocks on the criterion above, with the data access and simulation passed so
                // Waiter can observe the service.
                Waiter.WaitForInprogress(endCriteria, this.clientDataModel.ClientDataAccess, exisitingOpenSim);
                // Result order is submodel names, then variable reference PlacableNames, then
                // trend names, all taken from the main flowsheet after the wait.
                var lists = flowsheet.Submodels.Select(submodel => submodel.Name).ToList();
                lists.AddRange(flowsheet.GetVariableReferences().Select(v => v.PlacableName));
                lists.AddRange(flowsheet.Trends.Select(v => v.Name));
                return lists;
            };
            var promiseTask = Waiter.ExecuteTask(function, timeOut);
            object returnObj = await promiseTask;
            return returnObj;
        }

        [ExportMethod("Paste Records")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedSimObjectNames: string", "names of selected simObjects on which values should be pasted")]
        [MethodParameter("pastedValues: string", "values to be pasted")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "success or failure")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> PasteRecords(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            // Both strings are passed to the flowsheet unparsed, so their format is whatever
            // PasteRecords expects.
            string selectedSimObjectNames = (string)input.selectedSimObjectNames;
            string pastedValues = (string)input.pastedValues;
            int timeOut = (int)input.timeOut;

            Func<object> function = delegate
            {
                // lets fetch the existing open simulation
                var exisitingOpenSim = clientDataModel.OpenSims.FirstOrDefault(
                    s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (exisitingOpenSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                }

                var flowsheet = exisitingOpenSim.MainFlowsheet;

                // Records are pasted into the named objects on the main flowsheet only.
                flowsheet.PasteRecords(selectedSimObjectNames, pastedValues);

                // In case simulation service is not in a state to be used
                Waiter.WaitForNoActivity(exisitingOpenSim, clientDataAccess);
                // Success is always reported as true; any failure shows up as an exception or the
                // timeout instead.
                return true;
            };
            // Unlike the other methods, this call also passes a message string to ExecuteTask
            // alongside the timeout.
            var promiseTask = Waiter.ExecuteTask(function, timeOut, "Does the variable name exists ?");

            object returnObj = await promiseTask;
            return returnObj;
        }

        [ExportMethod("Copy Records")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedSimObjectNames: string", "names of selected simObjects for which values should be copied")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("{ [name: string]: string}", "return a dictionary of copied data key and value")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> CopyRecords(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string selectionSimObjectNames = (string)input.selectedSimObjectNames;
            int timeOut = (int)input.timeOut;

            Func<object> function = delegate
            {
                // lets fetch the existing open simulation
                var exisitingOpenSim = clientDataModel.OpenSims.FirstOrDefault(
                    s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (exisitingOpenSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                }

                var flowsheet = exisitingOpenSim.MainFlowsheet;

                // The selection string goes to the flowsheet as given, and the copied data is read
                // from the returned value's Result.
                var value = flowsheet.CopyRecords(selectionSimObjectNames);

                // In case simulation service is not in a state to be used
                Waiter.WaitForNoActivity(exisitingOpenSim, clientDataAccess);
                // Result is read only after the wait, so the service has no activity left when the
                // copied data is returned.
                return value.Result;
            };
            var promiseTask = Waiter.ExecuteTask(function, timeOut);

            object returnObj = await promiseTask;
            return returnObj;
        }

        [ExportMethod("Copy Record Values")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedSimObjectNames: string", "names of selected simObjects for which values should be copied")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("{ [name: string]: string}", "return a dictionary of copied data key and value")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> CopyRecordValues(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string selectionSimObjectNames = (string)input.selectedSimObjectNames;
            int timeOut = (int)input.timeOut;

            Func<object> function = delegate
            {
                // lets fetch the existing open simulation
                var exisitingOpenSim = clientDataModel.OpenSims.FirstOrDefault(
                    s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (exisitingOpenSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                }

                var flowsheet = exisitingOpenSim.MainFlowsheet;

                // Same as CopyRecords apart from the extra true argument passed to the flowsheet
                // call.
                var value = flowsheet.CopyRecords(selectionSimObjectNames, true);

                Waiter.WaitForNoActivity(exisitingOpenSim, clientDataAccess);
                // The copied data is returned after the service reports no activity.
                return value.Result;
            };
            var promiseTask = Waiter.ExecuteTask(function, timeOut);
            object returnObj = await promiseTask;
            return returnObj;
        }

        /// <summary>
        /// Builds the paste settings: X and Y offsets of 10, plus the four connector endpoint
        /// values merged in through an Add overload that takes a dictionary.
        /// </summary>
        private Dictionary<string, double> GetGraphicalDoublesForPaste()
        {
            var graphicalDoublesForPaste = new Dictionary<string, double>() { { "X", 10 }, { "Y", 10 } };
            var graphicalDoublesForConnectorsPasting = this.InitializeDoublesForConnectorPosition();
            graphicalDoublesForPaste.Add(graphicalDoublesForConnectorsPasting);
            return graphicalDoublesForPaste;
        }

        /// <summary>
        /// All four connector start and end coordinates are 10, the same as the object offset.
        /// </summary>
        private Dictionary<string, double> InitializeDoublesForConnectorPosition()
        {
            var doubles = new Dictionary<string, double>()
            {
                ["StartPointPositionX"] = 10,
                ["StartPointPositionY"] = 10,
                ["EndPointPositionX"] = 10,
                ["EndPointPositionY"] = 10,
            };
            return doubles;
        }
    }
}
