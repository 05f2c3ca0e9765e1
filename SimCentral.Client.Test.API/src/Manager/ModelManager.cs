/*
 * Exposes script-callable operations on the models of an open simulation's main flowsheet: add,
 * remove, rename, change type, extend, hide and show, plus reads of badge flags and badge
 * messages. Each exported method reads its arguments from a dynamic input, wraps the work in a
 * lambda and passes it to Waiter.ExecuteTask with a timeout. Inside the lambda, the simulation is
 * found by case-insensitive name, a request is sent, and Waiter then polls until the client data
 * shows the change, for example a submodel count rising or falling. All methods share the three
 * injected services. Each badge query either runs in process or goes through HelperDirectAccess to
 * a server-side "IModelManager" and deserializes its JSON reply.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Exported as the "Model" manager. The ExportMethod attributes give each public operation its
    /// script-facing name, and the MethodParameter entries list the fields each method reads from
    /// its dynamic input.
    /// </summary>
    [ExportManager("Model")]
    public class ModelManager : IHelper
    {
        /// <summary>
        /// Supplies the open simulations, the library manager, the local client id and the
        /// ClientDataAccess that WaitForInprogress polls against.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Passed to Waiter.WaitForResult and to HelperDirectAccess.Execute.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Resolves owner flowsheet ids and wraps the create request in WaitOnSolve.
        /// </summary>
        private readonly ICommonTasksUtil commonTasksUtil;

        /// <summary>
        /// The composition container calls this constructor and supplies all three services.
        /// </summary>
        [ImportingConstructor]
        // ReSharper disable once UnusedMember.Global - "used" by MEF
        internal ModelManager([NotNull] IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            // A null model or data access fails construction at once, not at the first scripted
            // call.
            if (clientDataModel == null) throw new ArgumentNullException("clientDataModel");
            if (clientDataAccess == null) throw new ArgumentNullException("clientDataAccess");
            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.commonTasksUtil = commonTasksUtil;
        }

        /// <summary>
        /// Takes the submodel count, sends a create request, waits until the count grows, and
        /// returns the name of the last submodel. Example: with 4 submodels before the call, the
        /// wait ends when the count reaches 5.
        /// </summary>
        [ExportMethod("Add Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("flowsheetName: string | null", "flowsheet Name, can be null when added on main flowsheet")]
        [MethodParameter("sourceModelName: string", "Source Model Name")]
        [MethodParameter("x: number", "x Position")]
        [MethodParameter("y: number", "y Position")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string", "model name")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> AddModel(dynamic input)
        {
            // These conversions bind at run time. A missing or mistyped field throws here, before
            // any work is handed to ExecuteTask.
            string simulationName = input.simulationName;
            string flowsheetName = input.flowsheetName;
            string sourceModelName = input.sourceModelName;
            double x = input.x;
            double y = input.y;
            int timeout = input.timeOut;
            Func<object> addModel = () =>
            {
                // The match ignores case. If several open simulations differ only in case, the
                // first one wins.
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                // A null flowsheetName is allowed, per the parameter description, for placement on
                // the main flowsheet.
                string graphicalOwnerFlowsheetObjectId = commonTasksUtil.GetOwnerFlowsheetId(openSim, flowsheetName);

                // The create request and the count check both go through the main flowsheet. Only
                // the owner id in the graphical info carries the target flowsheet.
                var flowsheet = openSim.MainFlowsheet;
                // The count is captured before the request so the predicate below can detect
                // growth.
                int initialModelCount = flowsheet.Submodels.Count;
                AddModel(sourceModelName, x, y, flowsheet, graphicalOwnerFlowsheetObjectId);
                Func<bool> isModelAdded = () => initialModelCount < flowsheet.Submodels.Count;
                // No timeout is passed here. Only the ExecuteTask call around the whole lambda
                // takes one.
                Waiter.WaitForInprogress(isModelAdded, clientDataModel.ClientDataAccess, openSim);

                // after the wait, the model is on the client, so we return its name
                return flowsheet.Submodels.Last().Name;
            };
            // The third argument is a hint message passed to ExecuteTask along with the timeout.
            return await Waiter.ExecuteTask(addModel, timeout, "Is the model type valid ?");
        }

        /// <summary>
        /// Builds the graphical description of the new model and asks the flowsheet to create it.
        /// </summary>
        private void AddModel(string sourceModelName, double x, double y, IFlowsheet flowsheet, string graphicalOwnerFlowsheetObjectId)
        {
            // FullName carries the source model type, not an instance name. Only X and Y come from
            // the caller. Rotation is 0, the size is fixed at 50 by 68, and the initial size at
            // 100 by 118.
            var graphicalInfo = new Client.DataServices.DataModel.GraphicalContainerInfo
            {
                FullName = sourceModelName,
                Type = "Model",
                GraphicalDoubles = new System.Collections.Generic.Dictionary<string, double>
                {
                    {"X", x},
                    {"Y", y},
                    // for now we assume at Z = 0
                    {"Z", 0},
                    {"Rotation", 0},
                    {"Width", 50},
                    {"Height", 68},
                    {"InitialWidth", 100},
                    {"InitialHeight", 118}
                },
                Strings = new System.Collections.Generic.Dictionary<string, string>
                {
                    {"OwnerFlowsheetId", graphicalOwnerFlowsheetObjectId}
                }
            };
            // The create request runs inside WaitOnSolve on the flowsheet's simulation, with the
            // final true passed through unchanged.
            commonTasksUtil.WaitOnSolve(flowsheet.Sim, () => flowsheet.RequestCreate(graphicalInfo), true);
        }

        /// <summary>
        /// Returns false without sending anything when the name is not a submodel. Otherwise it
        /// deletes that one model and returns the boolean produced by the delete request's task.
        /// </summary>
        [ExportMethod("Remove Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("sourceModelName: string", "Source Model Name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "Returns true if model was found and deleted")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> RemoveModel(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            string sourceModelName = input.sourceModelName;
            Func<object> removeModel = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                var flowsheet = openSim.MainFlowsheet;
                // The count is taken before the lookup and the request, so the predicate compares
                // against the state before deletion.
                int initialModelCount = flowsheet.Submodels.Count;
                // Only Submodels is searched, so a connector with this name yields false.
                var model = flowsheet.Submodels.GetSimObject(sourceModelName);
                if (model == null)
                    return false;

                var simObjects = new System.Collections.Generic.List<ISimObject> { model };
                // The request starts before the wait, and its task is kept so its result can be
                // read once the count has dropped. The options dictionary is empty.
                var task = flowsheet.RequestDeleteCollection(simObjects, new System.Collections.Generic.Dictionary<string, string>());
                
                // Example: 5 submodels before the call; the wait ends when the count falls to 4.
                Func<bool> isModelAmountChanged = () => initialModelCount > flowsheet.Submodels.Count;
                Waiter.WaitForInprogress(isModelAmountChanged, clientDataModel.ClientDataAccess, openSim);

                // Result blocks until the task completes. A faulted task rethrows its failure
                // wrapped in an AggregateException.
                return task.Result;
            };
            return await Waiter.ExecuteTask(removeModel, timeout);
        }

        /// <summary>
        /// Looks the name up in Submodels first, then in Connectors. It sends a "Rename" value
        /// update tagged with the local client id, then polls the same collection until an item
        /// with the new name appears. The poll's result is returned.
        /// </summary>
        [ExportMethod("Rename Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("modelName: string", "Model or Connector Name")]
        [MethodParameter("newName: string", "new name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "Returns true if model or connector was found and renamed")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> RenameModel(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            string modelName = input.modelName;
            string newName = input.newName;
            
            Func<object> renameModel = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                var flowsheet = openSim.MainFlowsheet;

                // The flag is set on fallback even if the connector lookup also returns null. In
                // that case the null check below returns false before the flag is used.
                bool isConnector = false;
                // When a submodel and a connector share the name, the submodel is renamed.
                IModel modelToRename = flowsheet.Submodels.GetSimObject(modelName);
                if (modelToRename == null)
                {
                    modelToRename = flowsheet.Connectors.GetSimObject(modelName);
                    isConnector = true;
                }

                if (modelToRename != null)
                {
                    // Task.Wait(int) treats timeout as milliseconds, so the same number limits
                    // this wait and the whole ExecuteTask.
                    modelToRename.UpdateValueOnServer("Rename", newName, clientDataModel.LocalClientId).Wait(timeout);
                    Waiter.WaitForResult(clientDataAccess, openSim);

                    Func<bool> checkOnValue;
                    // The poll looks only in the collection the object came from, comparing names
                    // without regard to case.
                    if (!isConnector)
                        checkOnValue = () => flowsheet.Submodels.FirstOrDefault(e => string.Equals(e.Name, newName, StringComparison.OrdinalIgnoreCase)) != null;
                    else
                    {
                        checkOnValue = () => flowsheet.Connectors.FirstOrDefault(e => string.Equals(e.Name, newName, StringComparison.OrdinalIgnoreCase)) != null;
                    }
                    // The method's boolean result is whatever WaitForInprogress reports for the
                    // new-name check.
                    return Waiter.WaitForInprogress(checkOnValue, clientDataModel.ClientDataAccess, openSim);
                }
                return false;
            };
            return await Waiter.ExecuteTask(renameModel, timeout);
        }

        /// <summary>
        /// The member order matches the flag order in the array built by GetModelBadgeStatus and
        /// the check order in GetBadgeStatus.
        /// </summary>
        private enum BadgeStatus
        {
            InputError,
            NotSolved,
            Stale,
            InputWarning,
            Disconnected,
            CustomError,
            CustomWarning,
        }

        /// <summary>
        /// Resolves the target to a server action with GetAction and throws ArgumentException when
        /// it cannot. It returns false when the model is missing or already has that type.
        /// Otherwise it requests the change and returns true once WaitForResult returns, without
        /// re-reading the model's type.
        /// </summary>
        [ExportMethod("Change Model Or Fluid Or Curve Type")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("sourceModelName: string", "Source Model Name")]
        [MethodParameter("targetModelType: string", "Target Model Type - example : Lib:CWLib.Pipe or Sim 1.Models.Pipe / CWLib.Steam or Sim 1.Models.Steam / CWLib.DefPump or Sim 1.Models.DefPump")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "Returns true if the requested action was successfully performed")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> ChangeModelType(dynamic input)
        {
            string simulationName = input.simulationName;
            string sourceModelName = input.sourceModelName;
            string targetModelType = input.targetModelType;
            int timeout = input.timeOut;
            Func<object> changeModelType = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                // The target is resolved before the model lookup, so bad target syntax throws even
                // when the model name is also wrong.
                var actionName = GetAction(targetModelType, openSim);
                if (actionName == null)
                {
                    throw new ArgumentException("Invalid Syntax. The Name does not resolve to Proper Namespace or correct library or Model or FluidType or CurveType",
                        "targetModelType");
                }
                
                var flowsheet = openSim.MainFlowsheet;

                var model = flowsheet.Submodels.GetSimObject(sourceModelName);
                if (model == null)
                    return false;

                // This is an exact, case-sensitive comparison against both the full model type and
                // the fluid type, while GetAction matches names ignoring case. A target differing
                // only in case from the current type is therefore sent to the server.
                if (model.FullModelType == targetModelType || model.FluidType == targetModelType)
                    return false;

                model.ChangeModelType(actionName, targetModelType);

                Waiter.WaitForResult(clientDataAccess, openSim);

                return true;
            };
            return await Waiter.ExecuteTask(changeModelType, timeout, "Is the model type valid ?");
        }

        /// <summary>
        /// Returns the server action for the library item that targetModelType names, or null when
        /// the library or the item is not found.
        /// </summary>
        private string GetAction(string targetModelType, ISimulation sim)
        {
            // PrimaryKey splits the string into a library part (FirstName), an item name (Name)
            // and whether it lies in the simulation's own namespace.
            var pk = new DataServices.DataModel.PrimaryKey(targetModelType);
            var libName = pk.FirstName;
            var modelName = pk.Name;
            // A simulation-namespace target always uses the simulation's first library. Any other
            // target looks up a loaded library by name, ignoring case.
            ILibrary lib = pk.InSimulationNamespace
                ? sim.Libraries[0]
                : clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase));

            if (lib == null)
                return null;

            // Models are checked before FluidTypes and CurveTypes. A name present in several of
            // these lists resolves to the first match in that order.
            if (lib.Models.FirstOrDefault(l => string.Equals(l.Name, modelName, StringComparison.OrdinalIgnoreCase)) != null)
                return Ixvoto.Utilities.NodeUtilities.LibraryItemTypeToServerActions["Model"];
            if (lib.FluidTypes.FirstOrDefault(l => string.Equals(l.Name, modelName, StringComparison.OrdinalIgnoreCase)) != null)
                return Ixvoto.Utilities.NodeUtilities.LibraryItemTypeToServerActions["FluidType"];
            if (lib.CurveTypes.FirstOrDefault(l => string.Equals(l.Name, modelName, StringComparison.OrdinalIgnoreCase)) != null)
                return Ixvoto.Utilities.NodeUtilities.LibraryItemTypeToServerActions["CurveType"];

            return null;
        }

        /// <summary>
        /// Returns false when the model is missing or its full model type already equals the
        /// requested extension type. Otherwise it asks the server to create the extension submodel
        /// and returns true after WaitForResult.
        /// </summary>
        [ExportMethod("Extend Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("modelName: string", "Source Model Name")]
        [MethodParameter("extensionModelType: string", "Extension submodel type - example : Lib:Economics.Utility")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "Returns true if the requested action was successfully performed")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> ExtendModel(dynamic input)
        {
            string simulationName = input.simulationName;
            string modelName = input.modelName;
            string extensionModelType = input.extensionModelType;
            int timeout = input.timeOut;
            Func<object> extendModel = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                var flowsheet = openSim.MainFlowsheet;

                var model = (IModel)flowsheet.Submodels.GetSimObject(modelName);
                if (model == null)
                    return false;

                if (model.FullModelType == extensionModelType)
                    return false;

                // The timeout is used here as milliseconds for the server call, and again for the
                // whole ExecuteTask.
                model.CreateExtensionSubmodelOnServer(extensionModelType).Wait(timeout);

                Waiter.WaitForResult(clientDataAccess, openSim);

                return true;
            };
            return await Waiter.ExecuteTask(extendModel, timeout, "Is the model type valid ?");
        }

        /// <summary>
        /// Reads timeout and route from the filtered api options. The in-process path runs when
        /// StringUtilities.Contains matches the method name in UseClientAccess, ignoring case. Any
        /// other case goes to the direct-access variant.
        /// </summary>
        [ExportMethod("Model Badge Status- InputError, NotSolved, Stale, InputWarning, Disconnected, CustomError, CustomWarning")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("modelName: string", "model name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean[]", "array of boolean for warning / square / solved")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> GetModelBadgeStatus(dynamic input)
        {
            string simulationName = input.simulationName;
            string sourceModelName = input.modelName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            var useClientAccess = apiOptions.UseClientAccess;

            if (Ixvoto.Utilities.StringUtilities.Contains(useClientAccess, "GetModelBadgeStatus", StringComparison.OrdinalIgnoreCase))
            {
                Func<object> getModelBadgeStatus = () =>
                {
                    ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                    if (openSim == null)
                    {
                        throw new ArgumentException("simulation doesn't exists", "simulationName");
                    }

                    var flowsheet = openSim.MainFlowsheet;
                    // The main flowsheet can be queried by its own name, in which case it is read
                    // as an IModel.
                    bool isFlowsheet = string.Equals(sourceModelName, flowsheet.Name, StringComparison.OrdinalIgnoreCase);

                    IModel model = isFlowsheet ? (IModel)flowsheet : flowsheet.Submodels.GetSimObject(sourceModelName);
                    if (model == null)
                    {
                        // This fallback only matters for non-flowsheet names, because the
                        // flowsheet branch never leaves model null.
                        model = isFlowsheet ? (IModel)flowsheet : flowsheet.Connectors.GetSimObject(sourceModelName);
                    }

                    if (model == null)
                    {
                        // A name found nowhere yields a plain false instead of an array.
                        return false;
                    }

                    // The flags are read only after WaitForResult returns.
                    Waiter.WaitForResult(clientDataAccess, openSim);

                    // Order: InputError, NotSolved, Stale, InputWarning, Disconnected,
                    // CustomError, CustomWarning. Example: a model that is only not solved gives
                    // [false, true, false, false, false, false, false].
                    bool[] result = new[] {model.InputError, model.NotSolved, model.Stale, model.InputWarning, model.Disconnected, model.CustomError, model.CustomWarning };
                    return result;
                };

                return await Waiter.ExecuteTask(getModelBadgeStatus, timeout);
            }
            else
            {
                return await GetModelBadgeStatus_DirectAccess(input);
            }
        }

        /// <summary>
        /// Sends the simulation and model names to the server-side GetModelBadgeStatus. The reply
        /// is deserialized as a JSON bool array only when its state is DirectAccess and its value
        /// is not the text "False". Every other outcome returns false.
        /// </summary>
        public async Task<object> GetModelBadgeStatus_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string modelName = input.modelName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            object[] inputParams = { simulationName, modelName};
            var res = await HelperDirectAccess.Execute("IModelManager", "GetModelBadgeStatus",
                inputParams, clientDataAccess, timeout);
            if (res.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.DirectAccess)
            {
                // false.ToString() is "False", and this is an ordinal, case-sensitive comparison.
                if (res.Value != false.ToString())
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<bool[]>(res.Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one entry, keyed by flag name, for each set flag, holding that flag's message. No
        /// flags set gives an empty dictionary. Example: InputError and Stale set gives two
        /// entries.
        /// </summary>
        private System.Collections.Generic.Dictionary<string,string> GetBadgeStatus(IModel model)
        {
            var errors = new System.Collections.Generic.Dictionary<string, string>();
            if (model.InputError)
            {
                errors.Add("InputError", model.InputErrorMessage);
            }
            if (model.NotSolved)
            {
                errors.Add("NotSolved", model.NotSolvedMessage);
            }
            if (model.Stale)
            {
                errors.Add("Stale", model.StaleMessage);
            }
            if (model.InputWarning)
            {
                errors.Add("InputWarning", model.InputWarningMessage);
            }
            if (model.Disconnected)
            {
                errors.Add("Disconnected", model.DisconnectedMessage);
            }
            if (model.CustomError)
            {
                errors.Add("CustomError", model.CustomErrorMessage);
            }
            if (model.CustomWarning)
            {
                errors.Add("CustomWarning", model.CustomWarningMessage);
            }
            return errors;
        }

        /// <summary>
        /// Uses the same route choice as GetModelBadgeStatus. The in-process path searches only
        /// Submodels, with no flowsheet-name or connector fallback. It returns the GetBadgeStatus
        /// dictionary, or false when the model is not found.
        /// </summary>
        [ExportMethod("Model Badge Error Message - InputError, NotSolved, Stale, InputWarning, Disconnected")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("modelName: string", "model name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{ [errorType: string]: string}", "dictionary of error messages")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> GetModelErrorMessages(dynamic input)
        {
            string simulationName = input.simulationName;
            string sourceModelName = input.modelName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            var useClientAccess = apiOptions.UseClientAccess;

            if (Ixvoto.Utilities.StringUtilities.Contains(useClientAccess, "GetModelErrorMessages", StringComparison.OrdinalIgnoreCase))
            {
                Func<object> getModelErrorMessages = () =>
                {
                    ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                    if (openSim == null)
                    {
                        throw new ArgumentException("simulation doesn't exists", "simulationName");
                    }

                    var flowsheet = openSim.MainFlowsheet;

                    var model = flowsheet.Submodels.GetSimObject(sourceModelName);
                    if (model == null)
                    {
                        return false;
                    }

                    Waiter.WaitForResult(clientDataAccess, openSim);

                    return GetBadgeStatus(model);
                };

                return await Waiter.ExecuteTask(getModelErrorMessages, timeout);
            }
            else
            {
                return await GetModelErrorMessages_DirectAccess(input);
            }
        }

        /// <summary>
        /// Mirrors GetModelBadgeStatus_DirectAccess, except that the reply is deserialized as a
        /// string-to-string dictionary.
        /// </summary>
        public async Task<object> GetModelErrorMessages_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string modelName = input.modelName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            object[] inputParams = { simulationName, modelName};
            var res = await HelperDirectAccess.Execute("IModelManager", "GetModelErrorMessages",
                inputParams, clientDataAccess, timeout);
            if (res.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.DirectAccess)
            {
                if (res.Value != false.ToString())
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(res.Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Each name is tried as a submodel first. Submodels are collected for hiding, names
        /// matching only a connector are returned, and names matching neither are dropped. When any
        /// submodels were collected, one unit-of-work message with the "Model.Hide:Name" action is
        /// sent for all of them.
        /// </summary>
        [ExportMethod("Hide Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedModel: string[]", "Selected Model Names to hide")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string[]", "list of objects that could not be hidden as they were already hidden")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> HideModel(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            // Each element is later cast to string, so a non-string element throws
            // InvalidCastException, while a null element passes through as null.
            object[] sourceModelNames = input.selectedModel;
            Func<object> hideModel = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }

                var flowsheet = openSim.MainFlowsheet;
                int initialModelCount = flowsheet.Submodels.Count;
                var models = new System.Collections.Generic.List<IModel>();
                var unHideObjectsName = new System.Collections.Generic.List<string>();
                foreach (var sourceModelName in sourceModelNames)
                {
                    var sourceModel = (string)sourceModelName;
                    var model = flowsheet.Submodels.GetSimObject(sourceModel);
                    if (model != null)
                    {
                        models.Add(model);
                    }
                    else
                    {
                        var connector = flowsheet.Connectors.GetSimObject(sourceModel);
                        if (connector != null)
                        {
                            unHideObjectsName.Add(sourceModel);
                        }
                    }
                }
                
                if (models.Any())
                {
                    var unitOfWorkMsg = flowsheet.GetUnitOfWorkMsgUsingNameForSimObjectAction(models, "Model.Hide:Name");
                    flowsheet.RequestServerUpdate(unitOfWorkMsg);

                    // The wait ends as soon as the count falls below its starting value. With 6
                    // submodels and two to hide, reaching 5 is enough.
                    Func<bool> isModelAmountChanged = () => initialModelCount > flowsheet.Submodels.Count;
                    Waiter.WaitForInprogress(isModelAmountChanged, clientDataModel.ClientDataAccess, openSim);
                }
                return unHideObjectsName;
            };
            return await Waiter.ExecuteTask(hideModel, timeout);
        }

        /// <summary>
        /// Works like HideModel with the lookup order reversed. Names found as connectors are shown
        /// together through one "ConnModel.Show:Name" message, and names found only as submodels
        /// are returned.
        /// </summary>
        [ExportMethod("Show Model")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("selectedConnectors: string[]", "Selected Connection Model Names to show")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string[]", "list of objects that could not be shown as they were already shown")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> ShowModel(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            object[] sourceConnectorNames = input.selectedConnectors;
            Func<object> showModel = () =>
            {
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                if (openSim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                }
                
                var flowsheet = openSim.MainFlowsheet;
                int initialModelCount = flowsheet.Submodels.Count;
                var connectors = new System.Collections.Generic.List<IConnectorInstance>();
                var unShowObjectsName = new System.Collections.Generic.List<string>();
                foreach (var sourceConnectorName in sourceConnectorNames)
                {
                    var sourceConnector = (string)sourceConnectorName;
                    var connector = flowsheet.Connectors.GetSimObject(sourceConnector);
                    if (connector != null)
                    {
                        connectors.Add(connector);
                    }
                    else
                    {
                        var submodel = flowsheet.Submodels.GetSimObject(sourceConnector);
                        if (submodel != null)
                        {
                            unShowObjectsName.Add(sourceConnector);
                        }
                    }
                }

                if (connectors.Any())
                {
                    var unitOfWorkMsg = flowsheet.GetUnitOfWorkMsgUsingNameForSimObjectAction(connectors, "ConnModel.Show:Name");
                    
                    flowsheet.RequestServerUpdate(unitOfWorkMsg);

                    // Showing is detected by growth of the submodel count, for example 3 rising to
                    // 4. The wait ends at the first increase.
                    Func<bool> isModelAmountChanged = () => initialModelCount < flowsheet.Submodels.Count;
                    Waiter.WaitForInprogress(isModelAmountChanged, clientDataModel.ClientDataAccess, openSim);
                }
                return unShowObjectsName;
            };
            return await Waiter.ExecuteTask(showModel, timeout);
        }
    }
}
