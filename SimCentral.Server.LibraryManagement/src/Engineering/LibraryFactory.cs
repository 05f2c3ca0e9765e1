namespace SimCentral.Server.LibraryManagement.Engineering
{
    using System.Xml.Linq;

    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A factory class for the libraries of simulation objects
    /// </summary>
    public class LibraryFactory : ILibraryFactory
    {
        /// <summary>
        /// The lazily created single instance of this class.
        /// </summary>
        private static readonly System.Lazy<LibraryFactory> LazyInstance =
            new System.Lazy<LibraryFactory>(() => new LibraryFactory());

        /// <summary>
        /// Gets the single instance of this class.
        /// </summary>
        public static ILibraryFactory Instance
        {
            // The Lazy default mode is thread-safe, so concurrent first calls still build only one
            // factory.
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="LibraryFactory"/> class from being created.
        /// </summary>
        protected LibraryFactory()
        {
        }

        /// <summary>
        /// Creates the library from an <c>XElement</c> that contains the information
        /// about the simulation library.
        /// </summary>
        /// <param name="element">The XML elements.</param>
        /// <returns>A newly generated library object.</returns>
        public Library CreateLibraryFromXml(XElement element)
        {
            // LoadLibrary is virtual, so a derived factory can change how XML becomes a library
            // without changing this public entry point.
            return LoadLibrary(element);
        }

        /// <summary>
        /// Find a given library object based on the library name.
        /// </summary>
        /// <param name="topObject">The top object.</param>
        /// <param name="ownerModelType">Type of the owner model.</param>
        /// <returns>The found library object</returns>
        public Library FindLibrary(ISimObject topObject, NameKey ownerModelType)
        {
            // Null is returned when no owner type is given or when its namespace is not
            // Repository; callers must handle a null library.
            Library library = null;
            if (ownerModelType != null)
            {
                if (ownerModelType.keyNamespace == NamespaceKey.KeyNamespace.Repository)
                {
                    // Only the first name of the key is used to fetch the library.
                    library = LibManager.FetchLibrary(ownerModelType.FirstName);
                }
            }

            return library;
        }

        /// <summary>
        /// Loads the library.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The library</returns>
        protected virtual Library LoadLibrary(XElement element)
        {
            // A null first argument is passed; the library is built from the element alone.
            return Library.CreateRepositoryLibraryFromXml(null, element);
        }
    }
}
