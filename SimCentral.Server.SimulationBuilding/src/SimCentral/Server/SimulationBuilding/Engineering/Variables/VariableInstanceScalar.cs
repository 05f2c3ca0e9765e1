#region Using directives

using System.Collections.Generic;
using System.Linq;
using Ixvoto.RuleEngine;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

#endregion

// Simulation Central

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// State used when a variable instance holds one value; it always reports scalar vector type
    /// and array size -1.
    /// </summary>
    public class VariableInstanceScalar : VariableInstanceState
    {
        public VariableInstanceScalar(IVariableInstance varInstanceParent) : base(varInstanceParent)
        {
            // Runs before the empty check so a list left holding non-scalar data is cleared and
            // then gets a fresh scalar element.
            ResetScalarVariableData();
            // Guarantees at least one element, which the list property and the string indexer rely
            // on.
            if (VariableInstanceParent.VariableDataList.Count == 0)
            {
                var variableData = new VariableData(VariableInstancePrimaryParent);
                VariableInstancePrimaryParent.VariableState.AddVarData(variableData);
            }

            // Changing a variable's form alters the equations, so the top object is flagged for
            // re-solve and analysis.
            VariableInstanceParent.SetNeedsSolveAnalyzeForTopObject(true, true, true);
        }

        private void ResetScalarVariableData()
        {
            // If scalalr, a variable data must not be array data, would need clearing also, if variableinstance dimension changed for this specific
            // variableinstance, i.e. there may be variable instance's which aren't array type but their variable data list was having
            // array data as inherited from varinstance for a parent variable instance data. As this is a clear and need scalar var instance, clearing it
            if (VariableInstanceParent.VariableDataList.Any(vd => vd.VarDataVectorType != ArraySupportVectorType.Scalar))
            {
                VariableInstanceParent.VariableDataList.Clear();
            }
        }

        public override ArraySupportVectorType VariableVectorType => ArraySupportVectorType.Scalar;

        public override int ArraySize => -1;

        public override string Dimension
        {
            get
            {
                return string.Empty;
            }

            set
            {
                // No error, go on silently.
            }
        }

        public override List<IVariableData> VariableDataList
        {
            get
            {
                // A new one-item list on every call; adding to or removing from it never changes
                // the parent's data.
                return new List<IVariableData> { VariableInstanceParent.VariableDataList[0] };
            }
        }

        public override IFluidType CurrentFluidType
        {
            get
            {
                return null;
            }

            set
            {
                // No error, go on silently.
            }
        }

        public override IVariableData this[int index]
        {
            get
            {
                // No bounds check here, so any index other than 0 can throw once the list holds a
                // single element.
                return this.VariableInstanceParent.VariableDataList[index];
            }
        }

        public override IVariableData this[string elementName]
        {
            get
            {
                // The element name is ignored; every name maps to the single scalar value.
                return VariableInstanceParent.VariableDataList.FirstOrDefault();
            }
        }
    }
}
