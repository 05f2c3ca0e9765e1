/*
 * Declares how the server reads and edits one variable of a library model. Element data is reached
 * either by index through the indexer or as the whole VariableDataList. Values and bounds are
 * doubles, and the bounds are also offered as switchable values. Each simulation mode has its own
 * specification flag and lock option. A reference table keyed by object id records which objects
 * use the variable.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A variable declared in a library model: its type and units, default value and bounds, its
    /// specification (fixed or calculated) in each simulation mode, its dimension, and one data
    /// entry per element.
    /// </summary>
    public interface IVariable : ILmCommonForVariableParameter, ILmArraySupport, IGroupable
    {
        VariableImplementationType Implementation { get; }

        /// <summary>
        /// Gives one ILmVariableData per index, the same element type that VariableDataList holds.
        /// </summary>
        ILmVariableData this[int index] { get; }

        List<ILmVariableData> VariableDataList { get; }

        string VarType { get; set; }

        SolverVariableType VarTypeAttribute { get; set; }

        bool VarTypeError { get; }

        string VarTypeStatusToolTip { get; set; }

        string VarTooltip { get; set; }

        string ToolTip { get; }

        string InternalUnit { get; }

        string DisplayUnits { get; set; }

        ILmSwitchableValue<string> UnitsOfMeasure { get; }

        string Precision { get; set; }

        /// <summary>
        /// Unlike IParameter, the value, default and bounds here are double rather than object, so
        /// no cast is needed.
        /// </summary>
        double Value { get; set; }

        double DefaultValue { get; set; }

        bool UsingValue { get; set; }

        double MinValue { get; set; }

        double MaxValue { get; set; }

        ILmSwitchableValue<double> MinimumValue { get; }

        ILmSwitchableValue<double> MaximumValue { get; }

        /// <summary>
        /// UsingMinValue and UsingMaxValue are read-only, unlike UsingValue, so they cannot be set
        /// through this interface.
        /// </summary>
        bool UsingMinValue { get; }

        bool UsingMaxValue { get; }

        bool IsMinMaxInvalid { get; }

        string InvalidMinMaxTooltip { get; set; }

        bool IsSetByUser { get; set; }

        bool IsChangeRequired { get; set; }

        bool SkipTrackDefault { get; set; }

        bool Fixed { get; set; }

        /// <summary>
        /// Process, FluidFlow and Dynamics are one flag per mode. Each is matched by a lock option
        /// below and by a Previous property at the end.
        /// </summary>
        bool Process { get; set; }

        bool FluidFlow { get; set; }

        bool Dynamics { get; set; }

        VariableSpecificationLockOptions ProcessSpecificationLocked { get; set; }

        VariableSpecificationLockOptions FluidFlowSpecificationLocked { get; set; }

        VariableSpecificationLockOptions DynamicsSpecificationLocked { get; set; }

        Dictionary<string, bool> FixedFreeModeLookup { get; }

        SolvedStatusReason SolvedStatus { get; }

        string Dimension { get; set; }

        string DimensionChoices { get; }

        bool IsScalar { get; }

        ArraySupportExpansionType ArrayExpansionType { get; set; }

        string FluidTypeLinkVariable { get; set; }

        string FluidTypeLinkVariableMin { get; set; }

        string FluidTypeLinkVariableMax { get; set; }

        string Group { get; set; }

        bool IsFavorite { get; set; }

        bool IsGlobal { get; set; }

        bool IsInvariant { get; set; }

        bool TotalizedVariable { get; set; }

        bool IsMarkedForDeletion { get; set; }

        NameKey ActualVariableKey { get; }

        BadgeColor BadgeColor { get; set; }

        bool CanUpdateBadgeColor { get; set; }

        /// <summary>
        /// Keyed by object id, so each referring object has one entry with one ReferenceByType.
        /// </summary>
        IReadOnlyDictionary<long, ReferenceByType> ReferencedByList { get; }

        void AddReferencedBy(long objectId, ReferenceByType type);

        void RemoveReferencedBy(long objectId);

        void ReservedOldReferencedBy();

        void PropagationComplete();

        IReadOnlyList<IVariable> ConnectedVariablesList();

        bool IsValueInDefault();

        void LoadFrom(XElement element);

        /// <summary>
        /// Takes one SimulationMode per call, so each mode's specification is loaded by its own
        /// call.
        /// </summary>
        void LoadSpec(SimulationMode mode, bool specified);

        void SetInternalValue();

        void SetInternalDefaultValue();

        VariableType ValidateVarTypeError();

        void ValidateVariableMinMax();

        void SetErrorStatusOnOwner();

        void UpdateSolverVariableNames();

        /// <summary>The specifications before the last change of the type, per mode.</summary>
        bool PreviousProcess { get; }

        bool PreviousFluidFlow { get; }

        bool PreviousDynamics { get; }
    }
}
