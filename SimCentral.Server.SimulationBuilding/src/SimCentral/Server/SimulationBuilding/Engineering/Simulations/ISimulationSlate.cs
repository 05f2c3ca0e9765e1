/*
 * Declares how a simulation manages its unit-of-measure slates: listing, finding, creating,
 * copying, renaming and deleting them, and tracking the current slate and its owner name. It also
 * changes units per variable type, display units of variables, parameters and variable references,
 * and the P basis and annual basis values of a named slate. Subscribers learn of slate changes
 * through UomSlateChanged, which carries collection-change arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public interface ISimulationSlate
    {
        event EventHandler<NotifyCollectionChangedEventArgs> UomSlateChanged;
        Collection<Slate> Slates { get; }
        void UpdateSlatePBasisUnit(string slateName, string unit);
        void UpdateSlatePBasisValue(string slateName, double value);
        void UpdateSlateAnnualBasisValue(string slateName, double value);
        void CopySlate(string fromSlateFullName, string toSlate);
        void RenameSlate(string oldName, string newName);
        void UpdateVariablesDisplayUnit(string variableType, string unit);
        /// <summary>
        /// The updates argument defaults to null, so callers with no work in progress to track may
        /// omit it; the same holds for UpdateVariableRefsDisplayUnit.
        /// </summary>
        void UpdateParameterDisplayUnit(string variableType, string unit, WorkInProgress updates = null);
        void UpdateVariableRefsDisplayUnit(string variableType, string unit, WorkInProgress updates = null);
        /// <summary>
        /// Unlike the overloads keyed by variableType and unit, these two take explicit lists of
        /// parameters or variable instances.
        /// </summary>
        void UpdateParametersDisplayUnit(IList<Parameter> parameters);
        void UpdateVariablesDisplayUnit(IList<IVariableInstance> variables);
        /// <summary>
        /// This overload takes a message item, an update count and a slate string and returns an
        /// int. The other UpdateSlate overload sets one variable type's unit in a named slate.
        /// </summary>
        int UpdateSlate(ItemMsg message, int updateCount, string stringSlate);
        void CopyToUomSlate(string fromSlateName, string toSlateName);
        string CreateSlate(UomSlate defaultSlate);
        Slate CurrentSlate { get; }
        string CurrentSlateOwnerName { get; set; }
        void DeleteSlate(string name);
        Slate FindSlate(string slateName);
        UomSlate GetUomSlate { get; }
        void UpdateSlate(string slateName, string variableType, string unit);
        void UpdateSlateInformation(string slateName, string category, string description, string slateType);
    }
}
