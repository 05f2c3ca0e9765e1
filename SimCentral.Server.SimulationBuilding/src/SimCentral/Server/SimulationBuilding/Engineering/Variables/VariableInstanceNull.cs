/*
 * Behaves as a variable with no vector type: construction clears the primary parent's data, the
 * dimension reads as empty and cannot be set, and each read of VariableDataList returns a new
 * empty list. ArraySize still reports 1, and both indexers throw InvalidOperationException, so
 * callers must check VariableVectorType before indexing.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// null behavior class for VariableInstance
    /// </summary>
    public class VariableInstanceNull : VariableInstanceState
    {
        public VariableInstanceNull(IVariableInstance varInstanceParent) : base(varInstanceParent)
        {
            // Any VariableInstance that happens to become a NULL variable vector type MUST delete any existing VariableData
            VariableInstancePrimaryParent.VariableState.ClearVarData();
        }

        public override ArraySupportVectorType VariableVectorType => ArraySupportVectorType.None;

        public override int ArraySize => 1;

        public override string Dimension
        {
            get
            {
                return string.Empty;
            }

            set
            {
                // Setting a dimension throws NotSupportedException.
                throw new NotSupportedException("Unsupported VariableVectorType.");
            }
        }

        public override List<IVariableData> VariableDataList
        {
            get
            {
                // A fresh list on each read, so anything added to it is not kept.
                return new List<IVariableData>();
            }
        }

        /// <summary>
        /// stub this out to return null
        /// </summary>
        public override IFluidType CurrentFluidType
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public override IVariableData this[int index]
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        public override IVariableData this[string elementName]
        {
            get
            {
                throw new InvalidOperationException();
            }
        }
    }
}
