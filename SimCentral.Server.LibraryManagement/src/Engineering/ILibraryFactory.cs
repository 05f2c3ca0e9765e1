namespace SimCentral.Server.LibraryManagement.Engineering
{
	using SimCentral.Server.Shared;
	using System.Xml.Linq;

	/// <summary>
	/// Creates libraries from XML and finds an existing library under a root object; FindLibrary
	/// returns null when there is no match.
	/// </summary>
	public interface ILibraryFactory
	{
		#region Methods

		/// <summary>
		/// Creates the library from XML.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The created Library</returns>
		Library CreateLibraryFromXml(XElement element);

		/// <summary>
		/// Locates the library using "topObject" as the search root node.
		/// </summary>
		/// <param name="topObject">The root object to start the search from.</param>
		/// <param name="ownerModelType">The owner model type.</param>
		/// <returns>Matching library; null if not found.</returns>
		Library FindLibrary(ISimObject topObject, NameKey ownerModelType);

		#endregion Methods
	}
}
