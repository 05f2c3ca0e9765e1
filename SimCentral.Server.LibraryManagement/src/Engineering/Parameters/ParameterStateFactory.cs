using System;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    /// Contains the static methods that create instances of the parameter state objects.
    /// </summary>
    public static class ParameterStateFactory
    {
        /// <summary>
        /// Returns a null parameter state.
        /// </summary>
        /// <returns>Instance of ParameterStateNull</returns>
        public static ILmParameterState NullStateFactory()
        {
            return new ParameterStateNull();
        }

        /// <summary>
        /// The state factory.
        /// Returns State object based on object type
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="state">The state.</param>
        /// <returns>
        /// Instance of ParameterState
        /// </returns>
        public static ILmParameterState StateFactory(IParameter parameter, ILmParameterState state)
        {
            // Each known state type is copied through its own copy constructor, bound to the new
            // parameter. Any state type not listed here, including the null state, yields a fresh
            // null state.
            if (state is ParameterStateEnumeration)
            {
                return new ParameterStateEnumeration(parameter, (ParameterStateEnumeration)state);
            }
            if (state is ParameterStateFluidType)
            {
                return new ParameterStateFluidType(parameter, (ParameterStateFluidType)state);
            }
            if (state is ParameterStateCurveType)
            {
                return new ParameterStateCurveType(parameter, (ParameterStateCurveType)state);
            }
            if (state is ParameterStateInteger)
            {
                return new ParameterStateInteger(parameter, (ParameterStateInteger)state);
            }
            if (state is ParameterStateReal)
            {
                return new ParameterStateReal(parameter, (ParameterStateReal)state);
            }
            if (state is ParameterStateString)
            {
                return new ParameterStateString((ParameterStateString)state);
            }
            if (state is ParameterStateModelType)
            {
                return new ParameterStateModelType(parameter, (ParameterStateModelType)state);
            }

            // else
            return new ParameterStateNull();
        }

        /// <summary>
        /// Rewrites a three-part reference so that its first part names the target's top object.
        /// For example, with top object "ModelB", "LibA.Fluid1.Water" becomes
        /// "ModelB.Fluid1.Water".
        /// </summary>
        public static String UpdateInstanceValue(IParameter parameter, ILmParameterState source)
        {
            var sourceParameter = source.InstanceValue as String;
            var values = sourceParameter?.Split('.');

            // A non-string instance value yields null. References with other than three parts are
            // returned unchanged, so a two-part library reference keeps its library name.
            if (values == null || values.Length != 3)
                return sourceParameter;

            return String.Join(".", parameter.TopObject.Name, values[1], values[2]);
        }

        /// <summary>
        /// The state factory.
        /// Returns State object based on parameter data type
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterDataType">Type of the parameter.</param>
        /// <returns>
        /// Instance of ParameterState
        /// </returns>
        public static ILmParameterState StateFactory(IParameter parameter, LmParameterDataType parameterDataType)
        {
            // Builds a fresh state with the type's defaults. Data types without a case get the
            // null state.
            switch (parameterDataType)
            {
                case LmParameterDataType.Enumeration:
                    return new ParameterStateEnumeration(parameter);
                case LmParameterDataType.FluidType:
                    return new ParameterStateFluidType(parameter);
                case LmParameterDataType.CurveType:
                    return new ParameterStateCurveType(parameter);
                case LmParameterDataType.Integer:
                    return new ParameterStateInteger(parameter);
                case LmParameterDataType.Real:
                    return new ParameterStateReal(parameter);
                case LmParameterDataType.StringType:
                    return new ParameterStateString();        //Passing the reference of parameter to this state object is of no use
                case LmParameterDataType.ModelType:
                    return new ParameterStateModelType(parameter);
                default:
                    return new ParameterStateNull();
            }
        }
    }
}
