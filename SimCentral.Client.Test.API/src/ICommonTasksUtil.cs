/*
 * Declares the operations managers share on a simulation they have already found: reading and
 * writing values, getting and setting specs and tracking flags, and waiting on solves.
 */
using System;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// The value reads and writes, specs and solve waits the managers share; CommonTasksUtil is the
    /// MEF part.
    /// </summary>
    public interface ICommonTasksUtil
    {
        void SetSimulationErrorStatus(ISimulation simulation);

        object GetValue(ISimulation simulation, string simObj, string unit, bool isParam);

        /// <summary>
        /// Unlike the other reads, this takes no ISimulation; model, variable, simulation and
        /// snapshot are named by strings, with a time value.
        /// </summary>
        object GetSnapshotHistoryValue(string modelName, string variableName, string simulationName, double timeValue, bool isParam, string snapshotName);

        bool SetValue(ISimulation simulation, string simObj, object value, string unit, bool isParam);

        /// <summary>
        /// isParam is optional here and defaults to false, while SetValue requires it.
        /// </summary>
        bool SetValues(ISimulation simulation, string[] simObj, object[] values, string[] unit, bool isParam = false);

        bool GetVariableSpec(ISimulation simulation, string variable);

        bool SetVariableSpec(ISimulation simulation, string variable, bool spec);

        bool GetIsTrackingGlobalOff(ISimulation simulation, string variable);

        bool SetIsTrackingGlobalOff(ISimulation simulation, string variable, bool spec);

        /// <summary>
        /// apiOptions defaults to null on both waits, so callers may leave it out.
        /// </summary>
        void WaitOnInitialSolve(ISimulation sim, ApiOptions apiOptions = null);

        void WaitOnSolve(ISimulation sim, Action action, bool changeInRecipe, ApiOptions apiOptions = null);

        string GetOwnerFlowsheetId(ISimulation simulation, string flowsheetName);
    }
}
