/*
 * Reads and writes simulation values through an IData context. Each item is addressed as
 * "Sim::<simulation id>.<object>:<key>", with an optional "{unit}" suffix. Writes run inside
 * WaitOnSolve, which reads the solution-changed tick counter before the write and polls until it
 * moves. The caller therefore returns only after a new solve, unless the options or the simulation
 * mode skip waiting. One shared instance is exported through MEF.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataAccess;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    [Export(typeof(ICommonTasksUtil))]
    [PartCreationPolicy (CreationPolicy.Shared)]
    public class CommonTasksUtil : ICommonTasksUtil
    {
        /// <summary>
        /// Built once from the client's IDataClient. Every read and write in this class goes
        /// through it.
        /// </summary>
        private readonly IIDataContext dataContext;

        [ImportingConstructor]
        internal CommonTasksUtil([NotNull]IClientDataAccess clientDataAccess)
        {
            this.dataContext = new IDataContext(clientDataAccess.IDataClient);
        }

        public void SetSimulationErrorStatus(ISimulation simulation)
        {
            // Simulation-level items are addressed with the simulation's object id as both owner
            // and item. The error text is copied into the simulation only when one is returned.
            var error = this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{simulation.ObjectId}:{ItemNames.Keyword(IDataKey.SimulationError)}", DataType.Parameter);
            if (error != null)
            {
                simulation.LoadIDataUpdate(IDataKey.SimulationError, (string)error);
            }
        }

        /// <summary>
        /// simObj and unit are parallel arrays, so unit needs at least as many entries as simObj. A
        /// null result throws an ArgumentException that names every requested object.
        /// </summary>
        public object[] GetValues(ISimulation simulation, string[] simObj, string[] unit, bool isParam)
        {
            var objectNames = new string[simObj.Length];
            int i = 0;
            foreach (var item in simObj)
            {
                // Tripled braces in the interpolated string emit literal braces. For example, unit
                // "C" appends "{C}" after the value key.
                objectNames[i] = string.IsNullOrEmpty(unit[i]) ? $"Sim::{simulation.ObjectId}.{simObj[i]}:{IDataKey.Value}" : $"Sim::{simulation.ObjectId}.{simObj[i]}:{IDataKey.Value}{{{unit[i]}}}";
                ++i;
            }

            var retValue = this.dataContext.GetValues(objectNames, isParam ? DataType.Parameter : DataType.InputOutput);
            if (retValue == null)
            {
                throw new ArgumentException("simObj " + string.Join(", ", simObj) + " cannot be read. Does it exists ?", nameof(simObj));
            }

            return retValue;
        }

        public object GetValue(ISimulation simulation, string simObj, string unit, bool isParam)
        {
            object retValue;
            if (string.IsNullOrEmpty(unit))
            {
                // With no unit, the address has no brace suffix.
                retValue = this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{simObj}:{IDataKey.Value}", isParam ? DataType.Parameter : DataType.InputOutput);
            }
            else
            {
                retValue = this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{simObj}:{IDataKey.Value}{{{unit}}}", isParam ? DataType.Parameter : DataType.InputOutput);
            }

            if (retValue == null)
            {
                throw new ArgumentException("simObj " + simObj + " cannot be read. Does it exists ?", nameof(simObj));
            }

            return retValue;
        }

        /// <summary>
        /// The address names the model, the variable, the snapshot in quotes and the time. It is
        /// formatted with the invariant culture so the time always uses '.' as the decimal
        /// separator. Unlike GetValue, a null result is returned as is.
        /// </summary>
        public object GetSnapshotHistoryValue(string modelName, string variableName, string simulationName, double timeValue, bool isParam, string snapshotName)
        {
            var retValue = this.dataContext.GetValue(string.Format(CultureInfo.InvariantCulture, "Sim::{2}.{0}.{1}:HISTORYVALUE@\"{3}\":{4}", modelName, variableName, simulationName, snapshotName, timeValue), isParam ? DataType.Parameter : DataType.InputOutput);
            return retValue;
        }

        /// <summary>
        /// The write runs inside WaitOnSolve, and the closure captures its status. isParam is
        /// passed on as changeInRecipe.
        /// </summary>
        public bool SetValue(ISimulation simulation, string simObj, object value, string unit, bool isParam)
        {
            bool writeStatus = false;
            var action = new Action(() =>
            {
                writeStatus = this.dataContext.SetValue(
                    string.IsNullOrEmpty(unit)
                        ? $"Sim::{simulation.ObjectId}.{simObj}:{IDataKey.Value}"
                        : $"Sim::{simulation.ObjectId}.{simObj}:{IDataKey.Value}{{{unit}}}",
                    value,
                    isParam ? DataType.Parameter : DataType.InputOutput);
            });
            this.WaitOnSolve(simulation, action, isParam);

            return writeStatus;
        }

        /// <summary>
        /// values is matched item by item with simObj. All items are written in a single SetValues
        /// call, followed by a single solve wait.
        /// </summary>
        public bool SetValues(ISimulation simulation, string[] simObj, object[] values, string[] unit, bool isParam)
        {
            bool writeStatus = false;
            var objectNames = new string[simObj.Length];
            int i = 0;
            foreach (var item in simObj)
            {
                objectNames[i] = string.IsNullOrEmpty(unit[i]) ? $"Sim::{simulation.ObjectId}.{simObj[i]}:{IDataKey.Value}" : $"Sim::{simulation.ObjectId}.{simObj[i]}:{IDataKey.Value}{{{unit[i]}}}";
                ++i;
            }

            var action = new Action(() => { writeStatus = this.dataContext.SetValues(objectNames, values, isParam ? DataType.Parameter : DataType.InputOutput); });
            this.WaitOnSolve(simulation, action, isParam);
            return writeStatus;
        }

        public bool GetVariableSpec(ISimulation simulation, string variable)
        {
            // The cast requires a non-null boolean result, so an unreadable item throws.
            return (bool)this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{variable}:{ItemNames.Keyword(IDataKey.VariableToSpecify)}", DataType.Bool);
        }

        public bool SetVariableSpec(ISimulation simulation, string variable, bool spec)
        {
            bool writeStatus = false;
            var action = new Action(() =>
            {
                writeStatus = this.dataContext.SetValue($"Sim::{simulation.ObjectId}.{variable}:{ItemNames.Keyword(IDataKey.VariableToSpecify)}", spec, DataType.Bool);
            });
            // A spec change always counts as a recipe change, so even Lab mode waits for the next
            // solve.
            this.WaitOnSolve(simulation, action, true);

            return writeStatus;
        }

        public bool GetIsTrackingGlobalOff(ISimulation simulation, string variable)
        {
            return(bool)this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{variable}:{IDataKey.IsTrackingGlobalOff}", DataType.Bool);
        }

        public bool SetIsTrackingGlobalOff(ISimulation simulation, string variable, bool spec)
        {
            bool writeStatus = false;
            var action = new Action(() =>
            {
                writeStatus = this.dataContext.SetValue($"Sim::{simulation.ObjectId}.{variable}:{IDataKey.IsTrackingGlobalOff}", spec, DataType.Bool);
            });

            // A tracking change counts as a non-recipe change, so in Lab mode the call returns
            // without waiting for a solve.
            this.WaitOnSolve(simulation, action, false);
            return writeStatus;
        }

        /// <summary>
        /// Polls every SolveTickTime until the tick counter is non-zero, and has no upper limit. If
        /// no options are given, the process-wide options are used.
        /// </summary>
        public void WaitOnInitialSolve(ISimulation sim, ApiOptions apiOptions = null)
        {
            apiOptions = apiOptions ?? SystemHelper.Instance.Value.ApiOptions;
            if (apiOptions.WaitOnSolve.Value)
            {
                while (this.GetSolnUpdatedTick(sim) == 0)
                {
                    Thread.Sleep(apiOptions.SolveTickTime.Value);
                }
            }
        }

        /// <summary>
        /// For example, if the tick is 41 before the action, the loop sleeps SolveTickTime (100 by
        /// default) until the tick differs from 41. Waiting is skipped when solve sufficiency is
        /// enabled, or in Lab mode for a non-recipe change.
        /// </summary>
        public void WaitOnSolve(ISimulation sim, Action action, bool changeInRecipe, ApiOptions apiOptions = null)
        {
            apiOptions = apiOptions ?? SystemHelper.Instance.Value.ApiOptions;
            if (!apiOptions.WaitOnSolve.Value)
            {
                action();
                return;
            }

            var solveWasUpdated = this.GetSolnUpdatedTick(sim);
            action();

            if ((sim.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Yes) ||
                ((sim.CurrentSimulationMode == CommonConstants.SimulationMode.Lab) && !changeInRecipe))
            {
                return;
            }

            while (this.GetSolnUpdatedTick(sim) == solveWasUpdated)
            {
                Thread.Sleep(apiOptions.SolveTickTime.Value);
            }
        }

        public long GetSolnUpdatedTick(ISimulation simulation)
        {
            // Going through dynamic converts the returned value to long at run time when it is
            // returned.
            dynamic ret = this.dataContext.GetValue($"Sim::{simulation.ObjectId}.{simulation.ObjectId}:{ItemNames.Keyword(IDataKey.SolutionChangedTicks)}", DataType.Int);
            return ret;
        }

        /// <summary>
        /// An empty name gives "0". Any other name is looked up among the main flowsheet's
        /// graphical flowsheets, and its object id is returned as an invariant-culture string. An
        /// unknown name throws.
        /// </summary>
        public string GetOwnerFlowsheetId(ISimulation simulation, string flowsheetName)
        {
            string value;
            if (string.IsNullOrEmpty(flowsheetName))
            {
                value = "0";
            }
            else
            {
                var subflowsheet = simulation.MainFlowsheet.GetGraphicalFlowsheets().GetSimObject(flowsheetName);
                if (subflowsheet == null)
                {
                    throw new ArgumentException("sub-flowsheet doesn't exist", nameof(flowsheetName));
                }

                value = subflowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
            }

            return value;
        }
    }
}
