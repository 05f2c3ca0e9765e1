using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using System;

namespace SimCentral.Server.LibraryManagement.Shared
{
	using System;

	using SimCentral.Server.LibraryManagement.Engineering;
	using SimCentral.Server.LibraryManagement.Managers;
	using SimCentral.Server.Shared;

	/// <summary>
	/// A class that provides helper methods for <see cref="ISimObject"/>.
	/// Please note that all methods are located in this class (instead of adding extension methods to ISimObject) in order 
	/// to maintain backwards compatibility with C++ code.
	/// </summary>
	public static class SimObjectHelperMethods
	{
		/// <summary>
		/// Finds a find a submodel/library type object from relative path.
		/// </summary>
		/// <typeparam name="T">The submodel/library type.</typeparam>
		/// <param name="simObject">The <see cref="ISimObject"/> that attributes to seek.</param>
		/// <param name="relativePath">The relative path of the submodel/library type.</param>
		/// <param name="topObject">The top object.</param>
		/// <returns>
		/// The <typeparamref name="T"/> or null if not found.
		/// </returns>
		/// <exception cref="ArgumentNullException">If the <paramref name="simObject"/> is null.</exception>
		public static T FindLibrarySimObjectTypeFromRelativePath<T>(this ISimObject simObject, string relativePath, ISimObject topObject = null)
			where T : class, ISimObject
		{
			// A null simObject throws, but an empty or null path only returns null.
			if (simObject == null)
			{
				throw new ArgumentNullException(nameof(simObject));
			}

			if (string.IsNullOrEmpty(relativePath))
			{
				return null;
			}

			// The token count picks the lookup form; any count other than 1, 2 or 3 finds nothing
			// and returns null.
			string[] pathTokens = relativePath.Split('.');
			ISimObject match = null;

			switch (pathTokens.Length)
			{
				// Which lookup runs depends on the namespace of simObject, not on the token.
				case 1:
					// process relative path with only <sub-model-name>
					if (simObject.KeyNamespace == NamespaceKey.KeyNamespace.LibraryNamespace)
					{
						// this is a model. find the sub-model
						topObject = topObject ?? simObject.TopObject;
						// Example: path "Pump" under top object "Plant" gives the key
						// Plant.Models.Pump.
						var submodelKey = new NameKey(NamespaceKey.KeyNamespace.LibraryNamespace, topObject.Name, "Models", pathTokens[0]);

						topObject.PrimaryKeyDictionary.TryGetValueFromName(submodelKey, out match);
					}
					else
					{
						// this is a library object that relative to a library
						var itemKey = new NameKey(NamespaceKey.KeyNamespace.RefrigLibraryNamespace, simObject.TopObject.Name, pathTokens[0]);
						// Here the library is named by the top object; if FetchLibrary returns
						// null, match stays null.
						LibManager.FetchLibrary(itemKey.OriginalLevels[0])?.PrimaryKeyDictionary.TryGetValueFromSubmodelName(itemKey, out match);
					}

					break;
				// The check for "models" ignores case, so a library named "Models" is always read
				// as the sub-model form.
				case 2:
					// process relative path with either
					// - <library-name>.<submodel-name> OR
					// - Models.<submodel-name>
					if (pathTokens[0].Equals("models", StringComparison.OrdinalIgnoreCase))
					{
						// this Models.<...>
						topObject = topObject ?? simObject.TopObject;
						// The first token is passed as written, so "models.X" keeps its lowercase
						// level in the key.
						var submodelKey = new NameKey(NamespaceKey.KeyNamespace.LibraryNamespace, topObject.Name, pathTokens[0], pathTokens[1]);

						topObject.PrimaryKeyDictionary.TryGetValueFromName(submodelKey, out match);
					}
					else
					{
						// this is a library object that relative to a library
						var itemKey = new NameKey(NamespaceKey.KeyNamespace.RefrigLibraryNamespace, pathTokens[0], pathTokens[1]);
						// Example: "Lib1.Water" fetches library "Lib1" and looks up "Water" in it.
						Library library = LibManager.FetchLibrary(itemKey.OriginalLevels[0]);

						if (library != null)
						{
							library.PrimaryKeyDictionary.TryGetValueFromSubmodelName(itemKey, out match);
						}
					}

					break;

				// The middle token is not checked to be "Models"; it is used as given.
				case 3:
					// process relative path with the full qualified name:
					// model/library-name.Models.<submodel-name>
					topObject = topObject ?? simObject.TopObject;
					// The first token is matched against the top object's name, not simObject's
					// own name.
					string modelName = topObject.Name;

					// first token must be the name of the simObject itself
					if (pathTokens[0].Equals(modelName, StringComparison.OrdinalIgnoreCase))
					{
						var submodelKey = new NameKey(NamespaceKey.KeyNamespace.LibraryNamespace, modelName, pathTokens[1], pathTokens[2]);

						topObject.PrimaryKeyDictionary.TryGetValueFromName(submodelKey, out match);
					}

					break;
			}

			// A match of another type than T also yields null.
			return match as T;
		}
	}
}
