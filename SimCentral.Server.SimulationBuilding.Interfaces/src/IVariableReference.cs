/*
 * Declares a flowsheet object that shows a variable's value, with members to rename it, exchange
 * style and unit settings, and track the width and object id of what it refers to.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// A variable's reference drawn on a flowsheet (shows a variable's value).
    /// </summary>
    public interface IVariableReference : ISimObject
    {
        void Rename(string oldName, string newName, bool isConnector);

        /// <summary>
        /// Settings travel as two name-keyed dictionaries, one for numbers and one for strings, the
        /// same split that GetGraphicalDoubles and GetGraphicalStrings return.
        /// </summary>
        void SetGraphicalStyleColorLabel(Dictionary<string, double> doubleProperties, Dictionary<string, string> stringProperties);

        void SetVarRefUom(Dictionary<string, double> doubleProperties, Dictionary<string, string> stringProperties);

        Dictionary<string, double> GetGraphicalDoubles();

        Dictionary<string, string> GetGraphicalStrings();

        void UpdateReferenceWidth(ISimulationInternal sim, string referencedVarParamName);

        void CacheReferencedObjectId(ISimulationInternal sim, string varParamName);
    }
}
