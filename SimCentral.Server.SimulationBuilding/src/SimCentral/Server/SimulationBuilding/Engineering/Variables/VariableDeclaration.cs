/*
 * Keeps a variable's declaration flags: favorite, global, change-required, and one "specified"
 * flag for each of the three simulation modes, indexed by casting SimulationMode to int. Flags are
 * filled from an IVariable source or from another declaration, either as a plain copy or as a
 * merge. The merge paths tell the owning variable instance to clear the overridden flag for each
 * mode whose specified value changed. Setting IsChangeRequired through the property makes the
 * owner re-validate its input error.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The class implements both the public and the internal interface, which is what the cast in
    /// the second CopyDeclaration relies on.
    /// </summary>
    public class VariableDeclaration : IVariableDeclaration, IVariableDeclarationInternal
    {
        private bool isChangeRequired;
        public bool IsFavorite { get; private set; }
        public bool IsGlobal { get; private set; }

        /// <summary>
        /// Holds one entry per simulation mode, so each mode's integer value must be 0, 1 or 2.
        /// </summary>
        private readonly bool[] isSpecified = new bool[3];

        /// <summary>
        /// Owner is used by the IsChangeRequired setter and the merge methods, so it must be
        /// non-null before any of them run.
        /// </summary>
        public VariableDeclaration(IVariableInstance owner)
        {
            this.Owner = owner;
        }

        /// <summary>
        /// A null source resets every flag to false rather than leaving old values in place. Fields
        /// are written directly, so the owner is neither notified nor re-validated.
        /// </summary>
        public void CopyDeclaration(IVariable variableDeclaration)
        {
            if (variableDeclaration != null)
            {
                this.IsFavorite = variableDeclaration.IsFavorite;
                this.isSpecified[(int)SimulationMode.Process] = variableDeclaration.Process;
                this.isSpecified[(int)SimulationMode.Dynamics] = variableDeclaration.Dynamics;
                this.isSpecified[(int)SimulationMode.FluidFlow] = variableDeclaration.FluidFlow;
                this.isChangeRequired = variableDeclaration.IsChangeRequired;
                this.IsGlobal = variableDeclaration.IsGlobal;
            }
            else
            {
                this.IsFavorite = false;
                this.isSpecified[(int)SimulationMode.Process] = false;
                this.isSpecified[(int)SimulationMode.Dynamics] = false;
                this.isSpecified[(int)SimulationMode.FluidFlow] = false;

                this.isChangeRequired = false;
                this.IsGlobal = false;
            }
        }

        public IVariableInstance Owner { get; private set; }
        /// <summary>
        /// Returns the live backing array, so readers see any later changes to it.
        /// </summary>
        public IReadOnlyList<bool> IsSpecified
        {
            get { return this.isSpecified; }
        }

        /// <summary>
        /// Writes the flag without notifying the owner. An index outside 0 to 2 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetIsSpecified(int index, bool value)
        {
            this.isSpecified[index] = value;
        }

        public bool IsChangeRequired
        {
            get { return this.isChangeRequired; }
            // Every assignment triggers re-validation of the owner, even when the value is
            // unchanged.
            set
            {
                this.isChangeRequired = value;
                Owner.ValidateInputError();
            }
        }

        /// <summary>
        /// Unlike CopyDeclaration, this method notifies the owner only about real changes. For
        /// example, if only Dynamics differs, only that mode's overridden flag is cleared.
        /// </summary>
        public void CopyFromSourceVariable(IVariable source)
        {
            this.IsFavorite = source.IsFavorite;
            if (source.Process != this.isSpecified[(int)SimulationMode.Process])
            {
                this.isSpecified[(int)SimulationMode.Process] = source.Process;
                this.Owner.ClearSpecifiedOverriddenFlag(SimulationMode.Process);
            }
                
            if (source.FluidFlow != this.isSpecified[(int)SimulationMode.FluidFlow])
            {
                this.isSpecified[(int)SimulationMode.FluidFlow] = source.FluidFlow;
                this.Owner.ClearSpecifiedOverriddenFlag(SimulationMode.FluidFlow);
            }

            if (source.Dynamics != this.isSpecified[(int)SimulationMode.Dynamics])
            {
                this.isSpecified[(int)SimulationMode.Dynamics] = source.Dynamics;
                this.Owner.ClearSpecifiedOverriddenFlag(SimulationMode.Dynamics);
            }       

            // Going through the property only on a difference means the owner is re-validated only
            // when the flag actually flips.
            if (source.IsChangeRequired != IsChangeRequired)
            {
                IsChangeRequired = source.IsChangeRequired;
            }       
            this.IsGlobal = source.IsGlobal;
        }

        /// <summary>
        /// Iterates over every SimulationMode value, so each of those values must cast to an index
        /// the array has.
        /// </summary>
        public void UpdateMergedDeclaration(IVariableDeclaration mergedDeclaration)
        {
            foreach (SimulationMode mode in Enum.GetValues(typeof(SimulationMode)))
            {
                int index = (int)mode;
                if (this.isSpecified[index] != mergedDeclaration.IsSpecified[index])
                {
                    this.isSpecified[index] = mergedDeclaration.IsSpecified[index];                   
                    this.Owner.ClearSpecifiedOverriddenFlag(mode);
                }
            }
        }

        public void CopyDeclaration(IVariableDeclaration variableDeclaration)
        {
            // The cast of a null argument yields null, so a null argument leaves all flags
            // unchanged. A non-null argument that lacks the internal interface throws
            // InvalidCastException.
            var internalDeclaration = (IVariableDeclarationInternal)variableDeclaration;
            if (variableDeclaration != null)
            {
                this.IsFavorite = internalDeclaration.IsFavorite;
                this.isSpecified[(int)SimulationMode.Process] = variableDeclaration.IsSpecified[(int)SimulationMode.Process];
                this.isSpecified[(int)SimulationMode.FluidFlow] = variableDeclaration.IsSpecified[(int)SimulationMode.FluidFlow];
                this.isSpecified[(int)SimulationMode.Dynamics] = variableDeclaration.IsSpecified[(int)SimulationMode.Dynamics];
                this.isChangeRequired = variableDeclaration.IsChangeRequired;
                this.IsGlobal = internalDeclaration.IsGlobal;
            }
        }

    }
}
