/*
 * Checks that parameters naming library types point at something that exists, flags each one and
 * records it as dirty work. ValidateModelChildTypes groups a model's parameters by data type and
 * runs the shared Validate loop for each group against the matching library interface.
 */
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public static class ModelParameterMethods
    {
        /// <summary>
        /// Returns true whenever the instance value is non-empty, whether or not the type was
        /// found, and InstanceSimObjectNotFound carries the lookup result. The parameter's owner
        /// must be an ILmModelBase.
        /// </summary>
        public static bool ValidateParametersOfGivenType<T>(this IParameter parameter) where T : class
        {
            var foundParameter = false;
            if (!string.IsNullOrEmpty(parameter.InstanceValue.ToString()))
            {
                if (((ILmModelBase)parameter.Owner).FindTypeInLibrary<T>(parameter.InstanceValue.ToString()) == null)
                {
                    // Parameter can not be found
                    parameter.InstanceSimObjectNotFound = true;
                    foundParameter = true;
                }
                else
                {
                    // parameter was found
                    parameter.InstanceSimObjectNotFound = false;
                    foundParameter = true;
                }
            }

            return foundParameter;
        }

        public static void ValidateModelChildTypes(ILmModelBase model, WorkInProgress work)
        {
            // Fluid strings are looked up as IFluidType, generic curves as ICurveType and
            // sim-object parameters as IModelType.
            var fluidStringParam = model.ParameterDictionary.Where(p => p.ParameterDataType == LmParameterDataType.FluidString);
            var curveParam = model.ParameterDictionary.Where(p => p.ParameterDataType == LmParameterDataType.GenericCurve);

            var simObjectParam = model.ParameterDictionary.Where(p => p.ParameterDataType == LmParameterDataType.SimObject);

            Validate<IFluidType>(work, fluidStringParam);
            Validate<ICurveType>(work, curveParam);
            Validate<IModelType>(work, simObjectParam);
        }

        private static void Validate<T>(WorkInProgress work, System.Collections.Generic.IEnumerable<IParameter> parameters) where T : class
        {
            foreach (var param in parameters)
            {
                if (ValidateParametersOfGivenType<T>(param))
                {
                    work.AddDirtyItem(param);
                }
            }
        }
    }
}
