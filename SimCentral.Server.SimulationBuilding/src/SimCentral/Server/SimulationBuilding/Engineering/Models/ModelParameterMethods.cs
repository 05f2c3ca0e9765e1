using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Globalization;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models;

/// <summary>
/// Provides methods for <see cref="ModelBase"/> 
/// </summary>
/// <remarks>Note that most of the methods in here could alternatively be placed in the <see cref="ModelBase"/> methods, but it was decided to place them in a separate class here.</remarks>
public static class ModelParameterMethods
{
    /// <summary>
    /// If the model has an error because the fluid type does not exist in the library, this method will change the HasError to true.
    /// </summary>
    /// <param name="fluidTypeParameter">The Fluid Type parameter.</param>
    /// <returns>True if the data necessary for validation is available on the client.</returns>
    public static bool ValidateFluidTypeParameters(IParameterInstance fluidTypeParameter)
    {
        bool isValidationComplete = false;
        // An empty instance value is not checked and returns false; a null instance value throws
        // on ToString.
        if (!string.IsNullOrEmpty(fluidTypeParameter.InstanceValue.ToString()))
        {
            // if the fluid type doesn't exist
            var fluidType = ((ModelBase)fluidTypeParameter.Owner).FindFluidTypeInLibrary(fluidTypeParameter.InstanceValue.ToString());
            if (fluidType is null)
            {
                fluidTypeParameter.HasError = true;
                // For example parameter type "Fluid" with value "Water" gives "Fluid Water not
                // found".
                fluidTypeParameter.ParameterErrorMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1} not found", fluidTypeParameter.ParameterType, fluidTypeParameter.InstanceValue);
                isValidationComplete = true;
            }
            else if (fluidTypeParameter.HasError)
            {
                fluidTypeParameter.HasError = false;
                isValidationComplete = true;
            }
        }
        return isValidationComplete;
    }

    /// <summary>
    /// Check the fluid types of the model parameters.
    /// Potential:Sometimes the model validation doesn't trigger the client to get all the parameter ids, in this case, some of the Custom models has bad fluid types.
    /// </summary>
    /// <remarks>Note that most of the methods in here could alternatively be placed in the <see cref="ModelBase"/> methods, but it was decided to place them in a separate class here.</remarks>
    /// <param name="model">The model instance.</param>
    public static void ValidateModelFluidTypes(ModelBase model)
    {
        // Return values are ignored, so every fluid-type parameter is validated even after one
        // reports a change.
        foreach (var fluidTypeParameter in model.ParameterDictionary.Where(p => p.ParameterDataType == ParameterDataType.FluidType))
        {
            ValidateFluidTypeParameters(fluidTypeParameter);
        }
    }
}
