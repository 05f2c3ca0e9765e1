using System.Linq;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// The characters a model's name may hold: letters, digits and underscores.
    /// </summary>
    public static class ModelNameValidator
    {
        /// <summary>
        /// True when the name holds any other character.
        /// </summary>
        public static bool InvalidModelName(string modelName)
        {
            return modelName.Any(c => !char.IsLetterOrDigit(c) && c != '_');
        }
    }
}
