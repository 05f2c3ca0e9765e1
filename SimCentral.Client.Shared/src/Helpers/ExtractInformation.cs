using System.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Helpers
{
    public static class ExtractInformation
    {
        public enum Field
        {
            LibraryName,
            FullModelName,

            // The type's own name, after its library's (for "Lib:Process.Valve", "Valve").
            ModelName,

            // The client's names for these fields.
            ClassName = ModelName,
            TemplateName = ModelName,
            Model = FullModelName,
            Name = LibraryName,
            // The table's names: the type with its library (the "Populate type" menu) and the type alone (a
            // model column's tooltip).
            Type = FullModelName,
            TypeOnly = ModelName
        }

        /// <summary>
        /// Extract the name field of fullModelType by delimiting the fullModelType, choosing it by index
        /// </summary>
        /// <param name="fullModelType"></param>
        /// <returns>String </returns>
        public static string ExtractFields(this string fullModelType, Field informationType)
        {
            string result = string.Empty;

            if (null == fullModelType)
            {
                return result;
            }

            // Only the first namespace delimiter counts. A key without one yields an empty string
            // for either field.
            var index = fullModelType.IndexOf(PrimaryKey.NamespaceDelimiter);
            if (index != -1)
            {
                var fullModelName = fullModelType.Substring(index + 1);

                if (Field.FullModelName == informationType)
                {
                    return fullModelName;
                }

                if (Field.ModelName == informationType)
                {
                    return fullModelName.Substring(fullModelName.IndexOf(PrimaryKey.PrimaryKeyDelimiterChar) + 1);
                }

                // LibraryName is the text after the namespace delimiter and before the first
                // primary-key delimiter.
                return fullModelName.Substring(0, fullModelName.IndexOf(PrimaryKey.PrimaryKeyDelimiterChar));
            }

            return result;
        }

        /// <summary>
        /// Gets the ModelType of the Model that owns this instance
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>The ModelType description of the Model that owns this instance.  If the Owner is not a Model or the Shortname of the Model is not available, "" is returned.</returns>
        public static string GetModelType(this ISimObject obj)
        {
            string modelType = string.Empty;

            if (obj.Owner is IModel owningModel)
            {
                // A null FullModelType falls back to the plain ModelType.
                modelType = owningModel.FullModelType != null
                    ? ExtractFields(owningModel.FullModelType, Field.FullModelName)
                    : owningModel.ModelType;
            }
            return modelType;
        }

        /// <summary>
        /// Returns the fully qualified model part from the primary key
        /// </summary>
        public static string GetCompleteModelPath(this ISimObject simObject)
        {
            var parts = simObject.PrimaryKeyInfo.OriginalKey.Split(PrimaryKey.PrimaryKeyDelimiterChar);
            // Skips one leading key part, or two when the owning model is itself owned by a model.
            var skipValue = 1;
            if (simObject.Owner is IModel owningModel && owningModel.Owner is IModel)
            {
                skipValue = 2;
            }
            var partsToJoin = parts.Skip(skipValue);
            // Example: parts p0..p4 in the nested case skip to p2..p4, take 5 - 3 = 2 and give
            // "p2.p3". Otherwise only the second part is returned.
            return skipValue == 2 ? string.Join(".", partsToJoin.Take(parts.Length - 3)) : partsToJoin.First();
        }
    }
}
