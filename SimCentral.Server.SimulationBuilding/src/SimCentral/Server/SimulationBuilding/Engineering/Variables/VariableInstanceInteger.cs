/*
 * Keeps a variable's data list sized to an integer dimension, one entry per position. The
 * constructor records the dimension as text, resizes the list to it and flags the top object for
 * solve and analyze. ValidateAndResizeArray evaluates the declaration's compiled dimension
 * expression against the owning model's integer parameters, clamps the result at zero and passes
 * it to ChangeArraySize. A size of zero or less replaces the whole list with one placeholder entry
 * marked specified and set by user. A positive size removes that placeholder, then trims the tail
 * or appends Integer entries, and refreshes every entry's solver name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// specialized class behavior for integer variables
    /// </summary>
    public class VariableInstanceInteger : VariableInstanceState
    {
        /// <summary>
        /// Dimension text only; the setter stores any string and does not resize the list.
        /// </summary>
        private string dimension;

        public VariableInstanceInteger(IVariableInstance varInstanceParent, int dimension) : base(varInstanceParent)
        {
            // Invariant culture keeps the text independent of the current culture, so -3 always
            // becomes "-3".
            this.dimension = dimension.ToString(CultureInfo.InvariantCulture);
            ChangeArraySize(dimension);
            VariableInstanceParent.SetNeedsSolveAnalyzeForTopObject(true, true, true);
        }

        public override ArraySupportVectorType VariableVectorType => ArraySupportVectorType.Integer;

        /// <summary>
        /// Counts the placeholder entry too, so a dimension of 0 reports an ArraySize of 1.
        /// </summary>
        public override int ArraySize => VariableInstanceParent.VariableDataList.Count;

        public override string Dimension
        {
            get
            {
                return dimension;
            }

            set
            {
                dimension = value;
            }
        }

        public override List<IVariableData> VariableDataList
        {
            get
            {
                return VariableInstanceParent.VariableDataList;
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
            }
        }

        public override IVariableData this[int index]
        {
            get
            {
                // An out-of-range index returns null rather than throwing.
                if (index < 0 || index >= VariableInstanceParent.VariableDataList.Count)
                {
                    return null;
                }
                else
                {
                    return VariableInstanceParent.VariableDataList[index];
                }
            }
        }

        public override IVariableData this[string elementName]
        {
            get
            {
                // Case-insensitive match on component name; returns null when no entry matches.
                return VariableDataList.FirstOrDefault(vd => vd.ComponentName.Equals(elementName, StringComparison.OrdinalIgnoreCase));
            }
        }
        /// <summary>
        /// Example: with 5 entries and size 3, RemoveVarDataRange(3, 2) drops positions 3 and 4;
        /// with 2 entries and size 4, entries with index 2 and 3 are appended.
        /// </summary>
        public void ChangeArraySize(int size)
        {
            // Clears the list and adds one placeholder, then returns before the solver-name
            // refresh at the end.
            if (size <= 0)
            {
                // add a dummy varData
                AddDummyVarData();
                return;
            }
            else
            {
                // add the actual component count
                RemoveDummyVarData();

                // Set the array size based on the current list
                if (VariableInstanceParent.VariableDataList.Count == size)
                {
                    return;
                }

                if (VariableInstanceParent.VariableDataList.Count > size)
                {
                    // List changes go through the primary parent's VariableState rather than
                    // through the list directly.
                    VariableInstancePrimaryParent.VariableState.RemoveVarDataRange(size, VariableInstanceParent.VariableDataList.Count - size);
                }
                else
                {
                    for (int index = VariableInstanceParent.VariableDataList.Count; index < size; index++)
                    {
                        VariableData variable = new VariableData(VariableInstancePrimaryParent, index)
                        {
                            VarDataVectorType = ArraySupportVectorType.Integer
                        };
                        VariableInstancePrimaryParent.VariableState.AddVarData(variable);
                    }
                }
            }

            // Runs only after a real resize; both early returns skip it.
            this.VariableInstanceParent.VariableDataList.ForEach(var => var.UpdateSolverVariableName());
        }

        private void RemoveDummyVarData()
        {
            // if no component is set and the varData list has the dummy varData, remove it
            var dummyVarData = VariableInstanceParent.VariableDataList.FirstOrDefault(vd => string.IsNullOrEmpty(vd.ComponentName));

            if (dummyVarData != null)
            {
                VariableDataList.Remove(dummyVarData);
            }
        }

        private void AddDummyVarData()
        {
            // add the dummy varData used to pass on IsSpecified to the solver
            VariableInstanceParent.VariableDataList.Clear();
            VariableData dummyVarData = new VariableData(VariableInstancePrimaryParent)
            {
                IsSpecified = true,
                IsSetByUser = true,
            };

            VariableInstancePrimaryParent.VariableState.AddVarData(dummyVarData);
        }

        public override void ValidateAndResizeArray()
        {
            // With no declaration or empty dimension text, the list is left as it is; the owner
            // must be a ModelBase or the cast below throws.
            if (VariableInstanceParent.Declaration != null && !string.IsNullOrEmpty(VariableInstanceParent.Declaration.Dimension))
            {
                var intParams = ((ModelBase)VariableInstanceParent.Owner).GetIntegerParameters();

                int dimVal = 0;

                // With no compiled expression, or with a recorded dimension error, dimVal stays 0
                // and the list becomes the placeholder.
                if (VariableInstanceParent.Declaration.DimensionExpressionCompiledCode != null &&
                    string.IsNullOrEmpty(VariableInstanceParent.Declaration.DimensionError))
                {
                    dimVal = VariableInstanceParent.Declaration.DimensionExpressionCompiledCode(intParams);
                }

                // Example: an expression that yields -2 becomes 0, giving the single placeholder
                // entry.
                dimVal = dimVal < 0 ? 0 : dimVal;
                ChangeArraySize(dimVal);
            }
        }
    }
}
