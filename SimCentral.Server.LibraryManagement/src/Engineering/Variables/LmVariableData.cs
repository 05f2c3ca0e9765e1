/*
 * Holds one element's data for a variable and pairs it with a solver variable from
 * SolutionEngineFactory. The solver variable is given this object as its NotifyStatus and the
 * owner's primary key. Each constructor picks a vector type: scalar, template, integer-indexed or
 * component-indexed. FlattenName builds the solver variable's name from that type, so
 * VarDataVectorType, Index and ComponentName must be set before the factory call. Value writes
 * through to the solver and mirrors into cacheValue, while the Fixed setter only records
 * cacheFixed. Whether Value reads the solver or the owner's default depends on UsingValue, which
 * is stored in the solver variable's ValueChangedAfterConstruction flag.
 */
using Ixvoto.Utilities.Errors;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Factory;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    [DebuggerDisplay("{Owner.Name}[{Index},{IndexName}] VariableData")]
    public class LmVariableData : IAnalyzeStatus, ILmVariableData
    {
        private readonly IVariable owner;
        /// <summary>
        /// Maps a mode name to a flag. The field is readonly, so CopyFixedFreeStatus refills this
        /// one instance instead of replacing it.
        /// </summary>
        private readonly Dictionary<string, bool> fixedFreeModeLookup = new Dictionary<string, bool>();
        private LmArraySupportVectorType varVectorType;
        /// <summary>
        /// Refreshed by every read or write of Value, and used to seed the solver variable in the
        /// constructors.
        /// </summary>
        public double cacheValue;
        /// <summary>
        /// Written by the Fixed setter and pushed into the new solver variable by the copy
        /// constructor. The Fixed getter never reads it.
        /// </summary>
        public bool cacheFixed;

        /// <summary>
        /// Marked NonSerialized, so formatter-based serialization leaves out the solver link.
        /// </summary>
        [NonSerialized]
        private ISolnVariable solverVariable;

        /// <summary>
        ///     Allowing derived classes to be constructed without an owner.
        /// </summary>
        protected LmVariableData()
        {
        }

        /// <summary>
        /// Index is 0 and the start value is the owner's default. A VariableTemplate owner gives
        /// the Template type, whose name gets "[1]" unless the owner is scalar.
        /// </summary>
        public LmVariableData(IVariable owner)
        {
            // Must come before the factory call, because FlattenName switches on this type to
            // build the solver name.
            VarDataVectorType = owner is VariableTemplate ? LmArraySupportVectorType.Template : LmArraySupportVectorType.Scalar;
            this.owner = owner;

            Index = 0;
            cacheValue = owner.DefaultValue;

            // Creating SolveVariable. The SolveVariable is the internalized counterpart to make it easier for the solver to solve.
            solverVariable = SolutionEngineFactory.Instance.GetSolnVariable(
                FlattenName,
                cacheValue, owner.MinValue, owner.MaxValue);
            // Hands this object to the solver variable, so its status reports come back through
            // IAnalyzeStatus.
            solverVariable.NotifyStatus = this;
            solverVariable.PrimaryKey = owner.PrimaryKey.FullName;
        }

        /// <summary>
        /// Index is zero-based but the name is one-based, so index 2 gives a solver name of
        /// "name[3]".
        /// </summary>
        public LmVariableData(IVariable owner, int index)
        {
            VarDataVectorType = LmArraySupportVectorType.VectorBasedOnInteger;
            this.owner = owner;
            Index = index;
            cacheValue = owner.DefaultValue;

            // Creating SolveVariable. The SolveVariable is the internalized counterpart to make it easier for the solver to solve.
            solverVariable = SolutionEngineFactory.Instance.GetSolnVariable(
                FlattenName,
                cacheValue, owner.MinValue, owner.MaxValue);
            solverVariable.NotifyStatus = this;
            solverVariable.PrimaryKey = owner.PrimaryKey.FullName;
        }

        /// <summary>
        /// Index -1 marks that the element is addressed by component, not by position. The name is
        /// "name[ComponentName]", or the bare name when componentName is null or empty.
        /// </summary>
        public LmVariableData(IVariable owner, string componentLibName, string componentName)
        {
            this.owner = owner;
            VarDataVectorType = LmArraySupportVectorType.VectorBasedOnComponent;
            ComponentName = componentName;
            ComponentLibName = componentLibName;
            Index = -1;

            // Creating SolveVariable. The SolveVariable is the internalized counterpart to make it easier for the solver to solve.
            solverVariable = SolutionEngineFactory.Instance.GetSolnVariable(
                FlattenName,
                cacheValue, owner.MinValue, owner.MaxValue);
            solverVariable.NotifyStatus = this;
            solverVariable.PrimaryKey = owner.PrimaryKey.FullName;
        }

        /// <summary>
        /// Copy constructor for a new element. The solver value, fixed state, type, precision and
        /// status are copied from the source, and the primary key is the new owner's.
        /// </summary>
        public LmVariableData(IVariable owner, int index, ILmVariableData sourceData)
        {
            // A direct cast, so a source that is a different ILmVariableData implementation throws
            // InvalidCastException.
            var sd = (LmVariableData) sourceData;
            // Creating SolveVariable. The SolveVariable is the internalized counterpart.

            this.owner = owner;

            // Copies the three mode flags and the fixed/free lookup entries from the source.
            CopyFixedFreeStatus(sd);

            VarDataVectorType = sd.VarDataVectorType;
            // Only the index comes from the argument. Everything else below comes from the source.
            Index = index;
            ValueSet = sd.ValueSet;
            IsSetByUser = sd.IsSetByUser;
            cacheFixed = sd.cacheFixed;
            ComponentName = sd.ComponentName;
            ComponentLibName = sd.ComponentLibName;

            // Variable Value Data
            cacheValue = sd.cacheValue;
            // Seeded with the source's cached value rather than by reading its solver variable's
            // current value.
            solverVariable = SolutionEngineFactory.Instance.GetSolnVariable(FlattenName, sd.cacheValue, owner.MinValue, owner.MaxValue);
            solverVariable.NotifyStatus = this;
            solverVariable.Fixed = sd.cacheFixed;
            solverVariable.VarTypeAttribute = sd.VarTypeAttribute;
            // Precision and solved status are read from the source's solver variable, so the
            // source must already have one.
            solverVariable.Precision = sd.solverVariable.Precision;
            solverVariable.PrimaryKey = owner.PrimaryKey.FullName;
            solverVariable.SolvedStatus = sd.solverVariable.SolvedStatus;

            // UsingValue carries over only when both owners share an implementation type.
            // Otherwise it is set to false, and that setter resets the new solver value to the new
            // owner's default.
            if (owner.Implementation == sd.owner.Implementation)
            {
                UsingValue = sd.UsingValue;
            }
            else
            {
                UsingValue = false;
            }
        }

        /// <summary>
        /// Clears before copying, so keys that only this object had are dropped and Add meets no
        /// duplicates.
        /// </summary>
        internal void CopyFixedFreeStatus(LmVariableData source)
        {
            Process = source.Process;
            FluidFlow = source.FluidFlow;
            Dynamics = source.Dynamics;
            fixedFreeModeLookup.Clear();
            if (source.FixedFreeModeLookup != null)
            {
                foreach (var kvp in source.FixedFreeModeLookup)
                {
                    fixedFreeModeLookup.Add(kvp.Key, kvp.Value);
                }
            }
        }

        public void SetErrorStatusOnOwner()
        {
            var v = Owner;
            // Null-conditional, so this does nothing for an instance built without an owner.
            v?.SetErrorStatusOnOwner();
        }

        public IVariable Owner => owner;

        public int Index { get; set; }

        public bool ValueSet { get; set; }

        public ISolnVariable SolverVariable
        {
            get => solverVariable;
            set => solverVariable = value;
        }

        public ISimObject ParentOwner => Owner.Owner;

        // The flag is set if the solveMode is off but the variable is being initialized or updated.
        public bool IsModifiedWhenSolveSufficiencyModeOff { get; set; }

        public bool Process { get; set; }
        public bool FluidFlow { get; set; }
        public bool Dynamics { get; set; }

        /// <summary>
        /// The getter reads the solver (false when there is none), but the setter only records
        /// cacheFixed and does not change the solver's fixed state.
        /// </summary>
        public bool Fixed
        {
            get => solverVariable != null && solverVariable.Fixed;
            set => cacheFixed = value;
        }

        /// <summary>
        /// True when the solver reports the variable could be fixed or could be freed.
        /// </summary>
        public bool SpecificationError => Fixable || Freeable;

        public SolvedStatusReason SolvedStatus
        {
            get => SolverVariable.SolvedStatus;
            set => SolverVariable.SolvedStatus = value;
        }

        public bool Fixable => solverVariable != null && solverVariable.Fixable;

        public bool Freeable => solverVariable != null && solverVariable.Freeable;

        public double Value
        {
            get
            {
                // Reading the value clears IsSetByUser whenever the solver does not hold the
                // variable fixed.
                if (!Fixed)
                {
                    IsSetByUser = false;
                }

                // cacheValue is refreshed on either path, so it always matches the last value
                // returned.
                if (UsingValue)
                {
                    cacheValue = solverVariable.Value;
                    return solverVariable.Value;
                }
                else
                {
                    cacheValue = owner.DefaultValue;
                    return owner.DefaultValue;
                }
            }
            // Setting UsingValue true makes later reads return the solver value instead of the
            // owner's default.
            set
            {
                cacheValue = value;
                solverVariable.Value = value;
                ValueSet = true;
                UsingValue = true;
            }
        }

        public SolverVariableType VarTypeAttribute
        {
            get => solverVariable.VarTypeAttribute;
            set => solverVariable.VarTypeAttribute = value;
        }

        public BadgeColor BadgeColor { get; set; }

        public string Name => solverVariable == null ? string.Empty : solverVariable.Name;

        public string FlattenName
        {
            get
            {
                // For example, an integer-indexed element at Index 0 of a variable flattened as
                // "u.x" gives "u.x[1]".
                if (owner != null)
                {
                    var fullName = owner.FlattenName();
                    switch (VarDataVectorType)
                    {
                        case LmArraySupportVectorType.VectorBasedOnInteger:
                        case LmArraySupportVectorType.VectorBasedOnParameter:
                            return fullName + "[" + (Index + 1).ToString(CultureInfo.InvariantCulture) + "]";
                        case LmArraySupportVectorType.VectorBasedOnComponent:
                            if (!string.IsNullOrEmpty(ComponentName))
                            {
                                return fullName + "[" + ComponentName + "]";
                            }
                            else
                            {
                                return fullName;
                            }
                        case LmArraySupportVectorType.Template:
                            return owner.IsScalar ? fullName : fullName + "[1]";
                        case LmArraySupportVectorType.Scalar:
                        default:
                            return fullName;
                    }
                }

                // Without an owner the name falls back to the solver variable's name, or to empty
                // when there is neither.
                return solverVariable == null ? string.Empty : solverVariable.Name;
            }
        }

        public bool IsSetByUser { get; set; }

        /// <summary>
        /// Kept only in the solver's ValueChangedAfterConstruction flag, so it reads false and
        /// ignores writes when there is no solver variable.
        /// </summary>
        public bool UsingValue
        {
            get => SolverVariable is {ValueChangedAfterConstruction: true};
            set
            {
                if (SolverVariable != null)
                {
                    SolverVariable.ValueChangedAfterConstruction = value;
                    // Turning it off also puts the owner's default back into the solver through
                    // SetValueAndRestoreDefaultTracking.
                    if (!value)
                    {
                        SolverVariable.SetValueAndRestoreDefaultTracking(owner.DefaultValue);
                    }
                }
            }
        }

        public string ComponentName { get; set; }

        public string ComponentLibName { get; set; }

        public LmArraySupportVectorType VarDataVectorType
        {
            get => varVectorType;
            set => varVectorType = value;
        }

        public Dictionary<string, bool> FixedFreeModeLookup => fixedFreeModeLookup;

        public string GetObjectDescription()
        {
            return owner.Description;
        }

        public string GetOwnerName()
        {
            return owner.Name;
        }
    }
}
