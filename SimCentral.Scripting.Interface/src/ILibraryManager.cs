/*
 * Asynchronous work on named libraries: importing and deleting them, loading and editing models
 * and parameters, and building fluids with components, interaction parameters and
 * temperature-dependent overrides. Most methods take an int timeOut defaulting to 0; others take
 * an object timeOut or an untyped apiOptions object, both defaulting to null. Results come back as
 * bool, string arrays or untyped objects.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface ILibraryManager : IAutomationManager
  {
    Task<bool> ImportLib(string libPath, string libName, int timeOut = 0);

    Task<bool> DeleteLib(string libName, int timeOut = 0);

    Task<object> GetLibraries();

    Task<string[]> GetLibraryError(string libName, int timeOut = 0);

    Task<bool> LoadModel(string libName, string modelName, int timeOut = 0);

    Task<bool> AddParameter(string libName, string modelName, string parameterName, string parameterType, string parameterValue, int timeOut = 0);

    /// <summary>
    /// Here timeOut is typed object and defaults to null, and it sits before the optional alias
    /// name and CAS number, so passing those positionally also needs a timeOut value unless named
    /// arguments are used.
    /// </summary>
    Task<object> AddComponent(string libName, string fluidName, string databankName, object componentName, object timeOut = null, object aliasComponentName = null, object casNumber = null);
    
    Task<bool> CreateFluid(string libName, string fluidName, int timeOut = 0);

    Task<bool> CreateEmptyFluid(string libName, int timeOut = 0);

    Task<bool> RenameFluid(string libName, string oldFluidName, string newFluidName, int timeOut = 0);

    Task<object> GetFluids(string libName);
    
    Task<object> UpdateFluidMethodData(string libName, string fluidName, string parameterName, string parameterValue, object apiOptions = null);

    Task<bool> UpdateFluidFromAssay(string libName, string fluidName, string assayName, string cutSetName, int timeOut = 0);

    /// <summary>
    /// Takes both an int timeOut and an apiOptions object; componentName and parameterValue are
    /// object, so the signature fixes no type for either.
    /// </summary>
    Task<object> UpdateComponentData(string libName, string fluidName, object componentName, string parameterName, object parameterValue, int timeOut = 0, object apiOptions = null);
    
    Task<bool> UpdateParameter(string libName, string modelName, string parameterName, string parameterValue, int timeOut = 0);
    
    Task<bool> ChangeModelType(string libName, string modelName, string subModelName, string modelType, int timeOut = 0);
    
    Task<bool> IsModelError(string libName, string modelName, int timeOut = 0);

    /// <summary>
    /// NBP, SPGR and MW are untyped objects, and apiOptions takes the place of a timeout argument.
    /// </summary>
    Task<object> UpdatePetroComponent(string libName, string fluidName, object componentName, object NBP, object SPGR, object MW, object apiOptions = null);

    Task<object> UpdateBIPParameter(string libName, string fluidName, string firstComponent, string secondComponent, object interactionParameterName, string methodName, object value, object apiOptions = null);

    /// <summary>
    /// The ternary and quaternary variants differ from the binary one only by extra component
    /// names; interactionParameterName and value stay untyped.
    /// </summary>
    Task<object> UpdateTernaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, object interactionParameterName, string methodName, object value, object apiOptions = null);

    Task<object> UpdateQuaternaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, string fourthComponent, object interactionParameterName, string methodName, object value, object apiOptions = null);

    Task<bool> ProcessBlend(string libName, string fluidName, string blendName = null, object timeOut = null);

    /// <summary>
    /// The read, clear and update override methods share one argument list of library, fluid,
    /// property, component and attributes; the update adds attributeValues, and all three take an
    /// object timeOut defaulting to null.
    /// </summary>
    Task<object[]> ReadTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut = null);

    Task<bool> ClearTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut = null);
    
    Task<bool> UpdateTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object[] attributeValues, object timeOut = null);

    Task<object> GetLib(string libName, int timeOut = 0);

    /// <summary>
    /// UpdateFluidMethodData for one parameter of the fluid (modelName), answered as one bool.
    /// </summary>
    Task<bool> UpdateFluidParameter(string libName, string modelName, string parameterName, string parameterValue, int timeOut = 0);
  }
}
