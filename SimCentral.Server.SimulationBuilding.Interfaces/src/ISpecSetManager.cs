/*
 * Manages spec sets keyed by variable object id and simulation mode, with array elements addressed
 * by an int index. Adding a variable and querying its set both default that index to -1, while
 * RemoveVariableFromSet requires the index together with a scalar flag.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISpecSetManager
    {
        void SpecChange(ISpecSet specData, string arrayIndexName);

        void AddSpecSetForID(long variableObjectID, int specID, SimulationMode currentSimulationMode, int arrayIndex = -1);

        void RemoveVariableFromSet(long variableObjectID, SimulationMode simulationMode, bool isScalar, int arrayIndex);

        void LoadSpecificationSet(int name, string mode, SpecSetStatus setStatus);

        void CloseSpecificationSet();

        void ClearEmptySpecSets();

        /// <summary>
        /// Returns the open set number for each mode as a dictionary.
        /// </summary>
        IDictionary<SimulationMode, int> GetOpenSpecificationSets();

        string GetVariablesBySpecSet(int specSet);

        int GetSpecSetForVariable(long variableObjID, SimulationMode simulationMode, bool isSpecifiedOverridden, bool isScalar, int arrayIndex = -1);

        void RefreshVariablesOnModeChange();
    }
}
