using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// The model type a model's full model type names, as the connection models list it.
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>
        /// For "Lib:Process.Valve" gives "Process.Valve", the same field that
        /// <see cref="ExtractInformation.GetModelType(DataServices.Interfaces.ISimObject)"/> reads
        /// from an instance's model.
        /// </summary>
        public static string GetModelType(this string fullModelType)
        {
            return fullModelType.ExtractFields(ExtractInformation.Field.FullModelName);
        }
    }
}
