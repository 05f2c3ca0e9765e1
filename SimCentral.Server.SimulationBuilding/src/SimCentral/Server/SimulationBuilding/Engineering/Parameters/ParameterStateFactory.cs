namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.Logging;
    using LibraryManagementInterfaces = SimCentral.Server.LibraryManagement.Interfaces;
    using LibraryManagementParameters = SimCentral.Server.LibraryManagement.Engineering.Parameters;
    using SimulationBuildingInterfaces = SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Abstract factory for creating the proper <see cref="SimulationBuildingInterfaces.IParameterState"/> object.
    /// </summary>
    public static class ParameterStateFactory
    {
        /// <summary>
        /// Creates a null state and returns it.
        /// </summary>  
        /// <returns>The <see cref="SimulationBuildingInterfaces.IParameterState"/> state with a null value.</returns>
        public static SimulationBuildingInterfaces.IParameterState NullStateFactory()
        {
            return new ParameterStateNull();
        }

        /// <summary>
        /// Gets a <see cref="SimulationBuildingInterfaces.IParameterState"/> state object.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="state">The parameter state.</param>
        /// <param name="dimension">A value indicating whether the parameter is an array or not.</param>
        public static void StateFactory(Parameter parameter, SimulationBuildingInterfaces.IParameterState state, string dimension)
        {
            // Real is passed only as a fallback. Because state is non-null, the instance state
            // takes precedence and decides the kind.
            CreateNewState(parameter, SimulationBuildingInterfaces.ParameterDataType.Real, state, null, dimension);
        }

        /// <summary>
        /// Creates a new state based upon an existing state.
        /// NOTE: do NOT InstanceValue = iParameterState.InstanceValue; this will update parameter's value; this will not retrigger eqns!
        /// </summary>
        /// <param name="parameter">The new owner parameter.</param>
        /// <param name="state">An existing parameter state.</param>
        /// <returns>The parameter state.</returns>
        public static SimulationBuildingInterfaces.IParameterState CreateNewStateFromInstanceState(Parameter parameter, SimulationBuildingInterfaces.IParameterState state)
        {
            // The checks run in order and the first match wins. Any state not listed, including a
            // null state, yields a fresh ParameterStateNull.
            if (state is ParameterStateEnumeration typed1)
            {
                return new ParameterStateEnumeration(parameter, typed1);
            }

            if (state is ParameterStateFluidType typed2)
            {
                // Fluid-type and curve-type states need the parameter as IParameterInstance, and
                // the cast throws if it is not one.
                return new ParameterStateFluidType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed2);
            }

            if (state is ParameterStateCurveType typed3)
            {
                return new ParameterStateCurveType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed3);
            }

            if (state is ParameterStateInteger typed4)
            {
                return new ParameterStateInteger(parameter, typed4);
            }                

            if (state is ParameterStateReal typed5)
            {
                return new ParameterStateReal(parameter, typed5);
            }

            if (state is ParameterStateString typed6)
            {
                return new ParameterStateString(parameter, typed6);
            }

            if (state is ParameterStateModelType typed7)
            {
                return new ParameterStateModelType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed7);
            }

            // An unmatched state type always degrades to a null state instead of failing.
            return new ParameterStateNull();
        }

        /// <summary>
        /// Gets a <see cref="SimulationBuildingInterfaces.IParameterState"/> state object.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="state">The parameter state.</param>
        /// <param name="dimension">A value indicating whether the parameter is an array or not.</param>
        public static void StateFactory(Parameter parameter, LibraryManagementInterfaces.ILmParameterState state, string dimension)
        {
            // Real is again only a fallback, because the template state decides the kind.
            CreateNewState(parameter, SimulationBuildingInterfaces.ParameterDataType.Real, null, state, dimension);
        }

        /// <summary>
        /// Creates a new state based upon an existing state.
        /// NOTE: this method should only be used to create instance states from the library type states.
        /// </summary>
        /// <param name="parameter">The new owner parameter.</param>
        /// <param name="state">An existing parameter template state.</param>
        /// <returns>The parameter state.</returns>
        public static SimulationBuildingInterfaces.IParameterState CreateNewStateFromTemplateState(Parameter parameter, LibraryManagementInterfaces.ILmParameterState state)
        {
            // This maps library state types to their simulation-building counterparts. The first
            // match wins, and anything unmatched becomes a null state.
            if (state is LibraryManagementParameters.ParameterStateEnumeration typed1)
            {
                return new ParameterStateEnumeration(parameter, typed1);
            }

            if (state is LibraryManagementParameters.ParameterStateFluidType typed2)
            {
                return new ParameterStateFluidType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed2);
            }

            if (state is LibraryManagementParameters.ParameterStateCurveType typed3)
            {
                return new ParameterStateCurveType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed3);
            }

            if (state is LibraryManagementParameters.ParameterStateInteger typed4)
            {
                return new ParameterStateInteger(parameter, typed4);
            }

            if (state is LibraryManagementParameters.ParameterStateReal typed5)
            {
                return new ParameterStateReal(parameter, typed5);
            }

            if (state is LibraryManagementParameters.ParameterStateString typed6)
            {
                return new ParameterStateString(parameter, typed6);
            }

            if (state is LibraryManagementParameters.ParameterStateModelType typed7)
            {
                return new ParameterStateModelType((SimulationBuildingInterfaces.IParameterInstance)parameter, typed7);
            }

            return new ParameterStateNull();
        }

        /// <summary>
        /// Gets a <see cref="SimulationBuildingInterfaces.IParameterState"/> state object.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> of parameter state.</param>
        /// <param name="dimension">A value indicating whether the parameter is an array or not.</param>
        public static void StateFactory(Parameter parameter, SimulationBuildingInterfaces.ParameterDataType parameterDataType, string dimension)
        {
            // With no source state or template, the data type alone selects the kind.
            CreateNewState(parameter, parameterDataType, null, null, dimension);
        }

        /// <summary>
        /// Creates a new state based upon dimension and adds the proper array support.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> of parameter state.</param>
        /// <param name="parameterState">Optional param <see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate">Optional param <see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        /// <param name="dimension">The dimension to utilize in creating the new parameter array.</param>
        private static void CreateNewState(
            Parameter parameter, 
            SimulationBuildingInterfaces.ParameterDataType parameterDataType, 
            SimulationBuildingInterfaces.IParameterState parameterState, 
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate, 
            string dimension)
        {
            // A null or empty dimension means a scalar, which is always exactly one element.
            if (string.IsNullOrEmpty(dimension))
            {
                var state = CreateNewStateInternal(parameter, parameterDataType, parameterState, parameterStateTemplate);

                // The list is cleared before adding, so a scalar never keeps old array elements.
                parameter.ArrayElements.Clear();
                parameter.ArrayElements.Add(state);
                parameter.VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.NotApplicable;
            }
            else
            {
                int position = -1;

                for (var componentSetIndex = 0; componentSetIndex < LibraryManagementInterfaces.DimensionConstants.ComponentSets.Length; componentSetIndex++)
                {
                    // A match must be at index greater than 0. A dimension that starts with the
                    // set name is not treated as a component dimension.
                    if (dimension.IndexOf(LibraryManagementInterfaces.DimensionConstants.ComponentSets[componentSetIndex], StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        position = componentSetIndex;
                        break;
                    }
                }

                // The stream test also needs a position greater than 0. Component sets are tested
                // first and take precedence over a StreamList match.
                var positionOfStreamList = dimension.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
                if (position >= 0)
                {
                    parameter.VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.Component;
                    ChangeArraySizeBasedOnComponent(parameter, parameterDataType, parameterState, parameterStateTemplate, position);
                }
                else if (positionOfStreamList > 0)
                {
                    parameter.VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.Stream;
                    // Stream and integer arrays are not sized by a fluid, so any current fluid
                    // type is dropped.
                    parameter.CurrentFluidType = null;
                    ChangeArraySizeBasedOnStreamList(parameter, parameterDataType, parameterState, parameterStateTemplate);
                }
                else
                {
                    // Any dimension that names neither a component set nor a StreamList is sized
                    // as an integer count.
                    parameter.VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.Integer;
                    parameter.CurrentFluidType = null;
                    ChangeArraySizeBasedOnInteger(parameter, parameterDataType, parameterState, parameterStateTemplate);
                }
            }
        }

        /// <summary>
        /// Changes the size of the array state and fill with the null state.
        /// </summary>        
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> of parameter state.</param>
        /// <param name="parameterState">Optional param <see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate">Optional param <see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        /// <returns>The <see cref="SimulationBuildingInterfaces.IParameterState"/> result.</returns>
        public static SimulationBuildingInterfaces.IParameterState CreateNewStateInternal(
            Parameter parameter,
            SimulationBuildingInterfaces.ParameterDataType parameterDataType,
            SimulationBuildingInterfaces.IParameterState parameterState,
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate)
        {
            // Precedence is an existing instance state first, then a library template, then a
            // fresh state of the requested data type.
            SimulationBuildingInterfaces.IParameterState returnState;

            // If it's created from an existing state, create from that one.
            if (parameterState != null)
            {
                returnState = CreateNewStateFromInstanceState(parameter, parameterState);
            }
            else if (parameterStateTemplate != null)
            {
                returnState = CreateNewStateFromTemplateState(parameter, parameterStateTemplate);
            }
            else
            {
                returnState = CreateNewStateFromDataType(parameter, parameterDataType);
            }

            return returnState;
        }

        /// <summary>
        /// Changes the size of the array state and fill with the null state.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> of parameter state.</param>
        /// <param name="parameterState"><see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate"><see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        /// <param name="size">The new size of <see cref="Parameter.ArrayElements"/></param>
        private static void ChangeArraySize(
            Parameter parameter,
            SimulationBuildingInterfaces.ParameterDataType parameterDataType,
            SimulationBuildingInterfaces.IParameterState parameterState,
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate,
            int size)
        {
            // A lone element that is a null state, or that was built for another vector type (such
            // as a scalar), is discarded so it is not reused as element 0 of the new array.
            if (parameter.ArrayElements.Count == 1)
            {
                if (parameter.ArrayElements[0] is ParameterStateNull || parameter.VectorType != ((ArrayItemSupport)parameter.ArrayElements[0]).VectorType)
                {
                    parameter.ArrayElements.Clear();
                }
            }

            // A size of zero or less never leaves the list empty: it holds exactly one null state.
            if (size <= 0)
            {
                parameter.ArrayElements.Clear();
                parameter.ArrayElements.Add(NullStateFactory());
                return;
            }
            else
            {
                // When the count already matches, existing elements and their values are kept as
                // they are.
                if (parameter.ArrayElements.Count == size)
                {
                    return;
                }

                // Current array elements is greater than the size, drop off the end.
                if (parameter.ArrayElements.Count > size)
                {
                    // Shrinking keeps the leading elements and drops the tail. For example, going
                    // from 5 to 3 removes indexes 3 and 4.
                    parameter.ArrayElements.RemoveRange(size, parameter.ArrayElements.Count - size);
                }
                else
                {
                    // Current array elements is smaller than the new size, only add new items.
                    for (int parameterArrayItemIndex = parameter.ArrayElements.Count; parameterArrayItemIndex < size; parameterArrayItemIndex++)
                    {
                        // Each new element is built from the same source or template, so all added
                        // elements start with identical values.
                        var newState = CreateNewStateInternal(parameter, parameterDataType, parameterState, parameterStateTemplate);
                        ((ArrayItemSupport)newState).Index = parameterArrayItemIndex;
                        ((ArrayItemSupport)newState).ComponentName = (parameterArrayItemIndex + 1).ToString(CultureInfo.InvariantCulture);
                        ((ArrayItemSupport)newState).VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.Integer;

                        if (newState.SolverParameter != null)
                        {
                            // The solver variable is renamed after ComponentName is set, so that
                            // its name includes the element.
                            newState.SolverParameter.Name = newState.FlattenName;
                        }

                        parameter.ArrayElements.Add(newState);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new state based upon a dimension and adds the proper array support.
        /// </summary>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> specifier.</param>
        /// <param name="parameter">The owner parameter.</param>
        /// <returns>The parameter state.</returns>
        public static SimulationBuildingInterfaces.IParameterState CreateNewStateFromDataType(Parameter parameter, SimulationBuildingInterfaces.ParameterDataType parameterDataType)
        {
            switch (parameterDataType)
            {
                // Each data type maps to one state class, and an unlisted type yields a null
                // state.
                case SimulationBuildingInterfaces.ParameterDataType.Enumeration:
                    return new ParameterStateEnumeration(parameter);
                case SimulationBuildingInterfaces.ParameterDataType.FluidType:
                    return new ParameterStateFluidType((SimulationBuildingInterfaces.IParameterInstance)parameter);
                case SimulationBuildingInterfaces.ParameterDataType.CurveType:
                    return new ParameterStateCurveType((SimulationBuildingInterfaces.IParameterInstance)parameter);
                case SimulationBuildingInterfaces.ParameterDataType.Integer:
                    return new ParameterStateInteger(parameter);
                case SimulationBuildingInterfaces.ParameterDataType.Real:
                    return new ParameterStateReal(parameter);
                case SimulationBuildingInterfaces.ParameterDataType.String:
                    return new ParameterStateString(parameter);
                case SimulationBuildingInterfaces.ParameterDataType.ModelType:
                    return new ParameterStateModelType((SimulationBuildingInterfaces.IParameterInstance)parameter);
                default:
                    return new ParameterStateNull();
            }
        }

        /// <summary>
        /// Changes the size of a parameter array based on the StreamList elements.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType"><see cref="SimulationBuildingInterfaces.ParameterDataType"/> of parameter state.</param>
        /// <param name="parameterState">Optional param <see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate">Optional param  <see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        private static void ChangeArraySizeBasedOnStreamList(
            Parameter parameter,
            SimulationBuildingInterfaces.ParameterDataType parameterDataType,
            SimulationBuildingInterfaces.IParameterState parameterState = null,
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate = null)
        {
            // Stream-list sizing is delegated entirely to the parameter.
            parameter.SetupDimensionStreamListSupport(parameterDataType, parameterState, parameterStateTemplate);
        }

        /// <summary>
        /// Changes the size of a parameter array based on the fluid component name elements.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType">The Type of State being set.</param>
        /// <param name="parameterState">Optional param <see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate">Optional param <see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        /// <param name="position">The position to use when setting fluid component name.</param>
        private static void ChangeArraySizeBasedOnComponent(
            Parameter parameter,
            SimulationBuildingInterfaces.ParameterDataType parameterDataType,
            SimulationBuildingInterfaces.IParameterState parameterState = null,
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate = null,
            int position = 0)
        {
            // Without a fluid type a component dimension has no size, so the array becomes one
            // null state.
            if (!parameter.SetupCurrentFluidType())
            {
                // Fluid type is missing.  Fall back to coding this as a 
                //  null state as the real parameter dimension has no meaning:
                parameter.ArrayElements.Clear();
                parameter.ArrayElements.Add(new ParameterStateNull());

                return; // **** EARLY EXIT RIGHT HERE *******
            }

            var childFluidType = parameter.CurrentFluidType;
            if (childFluidType != null && childFluidType.FluidComponentDictionary != null)
            {
                var counter = 0;
                // The components depend on the matched component-set position.
                var fluidComponents = FluidComponentsHelper.GetFluidComponents(position, childFluidType);

                // The sequence is counted once and then enumerated again below.
                var countOfFluidComponents = fluidComponents.Count();
                // The array is resized to the component count first, so the loop below can index
                // every position.
                ChangeArraySize(parameter, parameterDataType, parameterState, parameterStateTemplate, countOfFluidComponents);

                // Every element is relabelled in order, including retained ones. A kept element
                // keeps its value but takes the name of whichever component is now at its
                // position.
                foreach (LibraryManagementInterfaces.IFluidComponent fluidComponent in fluidComponents)
                {
                    var newState = parameter.ArrayElements[counter];
                    ((ArrayItemSupport)newState).Index = counter;
                    ((ArrayItemSupport)newState).ComponentName = fluidComponent.Name;
                    ((ArrayItemSupport)newState).VectorType = SimulationBuildingInterfaces.ArraySupportVectorType.Component;

                    if (newState.SolverParameter != null)
                    {
                        // The solver variable is renamed after ComponentName changes, so it
                        // follows the component name.
                        newState.SolverParameter.Name = parameter.ArrayElements[counter].FlattenName;
                    }

                    counter++;
                }
            }
            else
            {
                // A fluid type without a component dictionary is handled like a missing fluid: one
                // null state.
                parameter.ArrayElements.Clear();
                parameter.ArrayElements.Add(new ParameterStateNull());
            }
        }

        /// <summary>
        /// Changes the size of a parameter array based on an integer designation within parameter dimension.
        /// </summary>
        /// <param name="parameter">The owner parameter.</param>
        /// <param name="parameterDataType">The Type of State being set.</param>
        /// <param name="parameterState">Optional param <see cref="SimulationBuildingInterfaces.IParameterState"/> parameterState to create from.</param>
        /// <param name="parameterStateTemplate">Optional param <see cref="LibraryManagementInterfaces.ILmParameterState"/> parameterStateTemplate to create from.</param>
        private static void ChangeArraySizeBasedOnInteger(
            Parameter parameter,
            SimulationBuildingInterfaces.ParameterDataType parameterDataType,
            SimulationBuildingInterfaces.IParameterState parameterState = null,
            LibraryManagementInterfaces.ILmParameterState parameterStateTemplate = null)
        {
            // The model's integer parameters are fetched even when they are not needed, and feed
            // the compiled dimension expression.
            Parser.ParameterDictionary parameterDictionary = ((Models.ModelBase)parameter.Owner).GetIntegerParameters();
            int result = 0;

            // Can't be in the template library
            if (parameter.Template == null)
            {
                // Without a template, the dimension text must be a literal integer. For example,
                // "4" gives 4, while text that does not parse gives 0.
                if (!int.TryParse(parameter.Dimension, out result))
                {
                    result = 0;
                }
            }
            else
            {
                var templateArraySupport = (LibraryManagementInterfaces.ILmArraySupport)parameter.Template;
                // A compiled expression is used only when no dimension error is recorded.
                // Otherwise the size stays 0.
                if (templateArraySupport.DimensionExpressionCompiledCode != null && string.IsNullOrEmpty(templateArraySupport.DimensionError))
                {
                    result = templateArraySupport.DimensionExpressionCompiledCode(parameterDictionary);
                }
            }

            // Negative results are clamped to 0, which ChangeArraySize turns into a single null
            // state. For example, an expression yielding -2 gives one null element.
            result = result < 0 ? 0 : result;

            ChangeArraySize(parameter, parameterDataType, parameterState, parameterStateTemplate, result);
        }
    }
}
