using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// Base for the forms a variable instance takes; the factory picks the concrete one from the
    /// dimension string.
    /// </summary>
    public abstract class VariableInstanceState : IVariableInstanceState
    {
        #region Fields
        private readonly IVariableInstance variableInstanceParent;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the VariableState class.
        /// </summary>
        protected VariableInstanceState(IVariableInstance varInstanceParent)
        {
            this.variableInstanceParent = varInstanceParent;
        }
        #endregion

        #region Properties

        public IVariableInstance VariableInstancePrimaryParent
        {
            get
            {
                return VariableInstanceParent;
            }
        }

        public IVariableInstance VariableInstanceParent
        {
            get
            {
                return variableInstanceParent;
            }
        }

        /// <summary>
        /// Gets or sets the dimension.
        /// </summary>
        public abstract string Dimension { get; set; }

        /// <summary>
        /// Gets type of the variable implementing state.
        /// </summary>
        public abstract ArraySupportVectorType VariableVectorType { get; }

        /// <summary>
        /// Gets the array element by a component name.
        /// </summary>
        /// <value>Null for variable instance types other than VarStateListBase,
        /// IVarElement for VarStateListBase virtual class</value>
        /// <param name="elementName">Name of the array element.</param>
        public virtual IVariableData this[string elementName]
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the Variable Data list associated.
        /// </summary>
        /// <value>Variable Data for this variable instance, based on its vector type.</value>
        public abstract List<IVariableData> VariableDataList { get; }

        /// <summary>
        /// Gets the Array Size.
        /// </summary>
        /// <value>Integer data; var data for this variable instance, based on its vector type.
        /// -1 for scalar and comp list, count of var data for other types</value>
        public abstract int ArraySize { get; }

        /// <summary>
        /// Gets the component set this variable instance works with.
        /// </summary>
        /// <value>Null stands for Scalar and Streams</value>
        public virtual ComponentSetType ComponentSet
        {
            get
            {
                return ComponentSetType.None;
            }
        }

        /// <summary>
        /// Gets or sets FluidType information in this variable instance, Component, Steam, Brine, Natrual Gas.
        /// </summary>
        public abstract IFluidType CurrentFluidType { get; set; }
        #endregion

        #region Public methods

        public abstract IVariableData this[int index] { get; }

        public virtual void Dispose()
        {
            // Don't clear Internal State
        }

        // This method is empty for all variable states which arent of type VariableInstanceStreamList
        public virtual void Unregister()
        {
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Creates the specified IVariableInstance object and related state objects
        /// </summary>
        /// <param name="variableInstance">variable instance</param>
        /// <param name="dimension">dimension for variable instance</param>
        /// <param name="retainValues">Specify if old values from current state should be retained. true for restore session</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Consider this for a later change, leads to additional risk during this CR.")]
        public static IVariableInstanceState Factory(IVariableInstance variableInstance, string dimension, bool retainValues = false)
        {
            // Null or empty dimension means a scalar, or the current state when values are
            // retained.
            if (string.IsNullOrEmpty(dimension))
            {
                return VariableState(variableInstance, retainValues);
            }

            int compSetIndex = 0;
            // A component-set name found after position 0 yields a component list; one at position
            // 0 stops the search and, if no stream list matches, gives a null state.
            foreach (string compSet in DimensionConstants.ComponentSets)
            {
                compSetIndex = dimension.IndexOf(compSet, StringComparison.OrdinalIgnoreCase);
                // If the compset is a dimension but type of Array is unknown, we create a compSet variable data because the substitution might return an array.
                if (compSetIndex > 0)
                {
                    return new VariableInstanceCompList(variableInstance, dimension, retainValues);
                }
                else if (compSetIndex == 0)
                {
                    break;
                }
            }

            // Stream-list dimensions are matched case-sensitively here, while the port name is
            // later cut at a case-insensitive match.
            if (dimension.Contains(".StreamList"))
            {
                // On restore the existing state, with its port subscription and elements, is
                // reused instead of being rebuilt.
                return retainValues ? variableInstance.VariableState.VarInstanceInternalState : new VariableInstanceStreamList(variableInstance, dimension);
            }
            else if (compSetIndex == 0)
            {
                return new VariableInstanceNull(variableInstance);
            }
            // A declared dimension expression takes precedence over parsing the dimension string
            // as an integer.
            if (variableInstance.Declaration != null && !string.IsNullOrEmpty(variableInstance.Declaration.Dimension))
            {
                return DimensionEvaluateAndValidate(variableInstance);
            }

            if (int.TryParse(dimension, out int dimensionIntValue))
            {
                return ValidateIntegerDimensionAndGetInternalState(variableInstance, dimensionIntValue);
            }
            
            // Any dimension not recognised above falls back to a scalar.
            return new VariableInstanceScalar(variableInstance);
        }

        private static IVariableInstanceState VariableState(IVariableInstance variableInstance, bool retainValues)
        {
            return RetainedVariableState(variableInstance, retainValues);
        }

        private static IVariableInstanceState RetainedVariableState(IVariableInstance variableInstance, bool retainValues)
        {
            return retainValues ? variableInstance.VariableState.VarInstanceInternalState : new VariableInstanceScalar(variableInstance);
        }

        private static IVariableInstanceState DimensionEvaluateAndValidate(IVariableInstance variableInstance)
        {
            // The cast assumes the owner is a ModelBase; any other owner throws
            // InvalidCastException.
            ModelBase owner = (ModelBase)((ISimObject)variableInstance).Owner;
            ParameterDictionary integerParameters = owner.GetIntegerParameters();

            int arraySize = 0;
            // Regardless of Substitution expression or a simple dimension, the dimension should be of the type Expression.
            if (variableInstance.Declaration.DimensionExpressionCompiledCode != null && string.IsNullOrEmpty(variableInstance.Declaration.DimensionError))
            {
                // The expression is evaluated only when compiled without error; otherwise the size
                // stays 0.
                arraySize = variableInstance.Declaration.DimensionExpressionCompiledCode(integerParameters);
            }

            // User can enter negative sizes inadvertently, array size cannot be negative. default to 0 until user fixes expression.
            arraySize = arraySize < 0 ? 0 : arraySize;
            return ValidateIntegerDimensionAndGetInternalState(variableInstance, arraySize);
        }

        /// <summary>
        /// An existing integer array is resized in place so its elements survive; scalar data is
        /// cleared first because a scalar element cannot become an array element.
        /// </summary>
        private static IVariableInstanceState ValidateIntegerDimensionAndGetInternalState(IVariableInstance variableInstance, int dimensionIntValue)
        {
            if (variableInstance.VariableDataList.Count > 0)
            {
                switch (variableInstance.VariableVectorType)
                {
                    case ArraySupportVectorType.Scalar:
                        variableInstance.VariableState.ClearVarData();
                        break;
                    case ArraySupportVectorType.ScalarVector:
                        // Assumes the internal state of a ScalarVector instance is always a
                        // VariableInstanceInteger.
                        VariableInstanceInteger varInstanceInteger = (VariableInstanceInteger)variableInstance.VariableState.VarInstanceInternalState;
                        varInstanceInteger.ChangeArraySize(dimensionIntValue);
                        return varInstanceInteger;
                }
            }

            return new VariableInstanceInteger(variableInstance, dimensionIntValue);
        }

        /// <summary>
        /// Implemented by derived classes to perform validation and resizing or recreate the variable array
        /// when the evaluated dimension is an integer
        /// </summary>
        public virtual void ValidateAndResizeArray()
        {
        }

        #endregion
    }
}
