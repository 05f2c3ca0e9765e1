using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Provides extension methods to manage elevated references and flowsheet ids of models.
    /// </summary>
    public static class ModelExtensionHelper
    {
        /// <summary>
        /// Uses the IDataExtension <c>GetExtension</c> method to get a dictionary
        /// of elevated references, creating and attaching it when missing.
        /// </summary>
        /// <param name="this">The model instance.</param>
        /// <returns>The elevated reference dictionary.</returns>
        public static SimObjectDictionary<IElevatedReference> GetElevatedReferenceContainer(this IModelInstance @this)
        {
            // The extension is keyed by its type, so a model holds at most one elevated reference
            // dictionary that this lookup can find.
            var dictionary = @this.GetExtension<SimObjectDictionary<IElevatedReference>>();
            
            if (dictionary == null)
            {
                dictionary = new SimObjectDictionary<IElevatedReference>();
                // Attaching it before returning means later calls get the same instance, and items
                // added by the caller persist on the model.
                @this.AddExtension(dictionary);
            }

            return dictionary;
        }

        /// <summary>
        /// Checks that the dictionary exists and is not empty.
        /// </summary>
        /// <param name="this">The model instance.</param>
        /// <returns>True if the model holds any elevated reference; false otherwise.</returns>
        public static bool HasAnyElevatedReference(this IModelInstance @this)
        {
            // This only reads, so unlike GetElevatedReferenceContainer it never attaches an empty
            // dictionary as a side effect.
            var dictionary = @this.GetExtension<SimObjectDictionary<IElevatedReference>>();

            return (dictionary != null && dictionary.Any());
        }
        
        /// <summary>
        /// Clears elevated references current held. This function allows to remove any elevated reference extension
        /// during a submodel's compilation.
        /// </summary>
        /// <param name="this">The model instance.</param>
        /// <remarks>We need to remove not just the <see cref="SimObjectDictionary{T}"/>, but also its elements.</remarks>
        public static void ClearElevatedReferences(this IModelInstance @this)
        {
            var dictionary = @this.GetExtension<SimObjectDictionary<IElevatedReference>>();

            // A missing or empty dictionary leaves the model untouched; the extension itself is
            // never detached, only emptied.
            if (dictionary != null && dictionary.Any())
            {
                // Two phases: stop tracking all dictionary's children, and clear the dictionary.
                foreach (var reference in dictionary)
                {
                    // Each reference is also held in its primary key dictionary. Removing it there
                    // first keeps a cleared reference from still being found by key.
                    reference.PrimaryKeyDictionary.RemoveItem(reference);
                }
                // Clearing must come after the loop, because clearing first would leave nothing to
                // unregister.
                dictionary.Clear();
            }            
        }

        /// <summary>
        /// Gets a model's top-most graphical canvas id
        /// </summary>
        /// <param name="this">The model instance.</param>
        /// <returns>The id for the top-most flowsheet in a nested model hierarchy, provided the model
        /// has a "ParentCanvas" graphical object. Null otherwise.</returns>
        public static string GetFlowsheetId(this IModelInstance @this)
        {
            var result = default(string);

            // Strings may be null here when the model has no "ParentCanvas" object, so TryGetValue
            // is skipped and the result stays null.
            var strings = @this.GetGraphicalStrings("ParentCanvas");
            strings?.TryGetValue("OwnerFlowsheetId", out result);

            return result;
        }

        /// <summary>
        /// Gets a graphical object's top-most graphical canvas id
        /// </summary>
        /// <param name="this">The graphical object.</param>
        /// <returns>The id for the top-most flowsheet in a nested model hierarchy, provided the graphical
        /// object is embedded in a flowsheet or model with a "ParentCanvas" graphical object. Null otherwise.</returns>
        public static string GetFlowsheetId(this ICanvasGraphicalObject @this)
        {
            // A missing key leaves result null, which matches the model overload's return when
            // there is no flowsheet id.
            _ = @this.StringsDictionary.TryGetValue("OwnerFlowsheetId", out var result);

            return result;
        }
    }
}
