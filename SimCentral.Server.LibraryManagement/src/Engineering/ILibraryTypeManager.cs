using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Each implementation handles one kind of library item; callers that create or duplicate items
    /// must track and store the returned object themselves, since the manager never adds it to the
    /// database.
    /// </summary>
    public interface ILibraryTypeManager
    {
        /// <summary>
        /// The name of the source library that this manager instance is responsible for.
        /// </summary>
        string UserFriendlyName { get; }

        /// <summary>
        /// Create a new item, example new component. The item is typically called
        /// with some fields already filled in, that the library manager now has to toss out since they're invalid.
        /// 
        /// The library manager does also not actually add the newly created item to the database,
        /// and tracking it must be taken care of in the calling method.
        /// </summary>
        /// <param name="library">The library that ownes this library item</param>
        /// <param name="newName">A name for this item</param>
        /// <returns>The new library item</returns>
        ISimObject Create(ILibrary library, string newName);

        /// <summary>
        /// Create a new item, example new component by copied values of the incoming object. We assume
        /// the library manager in this case can cast the incoming soure into a specific type,
        /// copy all the values over to the new object, but then change things like the ID and library parent
        /// to what's needed.
        /// </summary>
        /// <param name="library">The library that ownes this library item</param>
        /// <param name="source">The copy source</param>
        /// <returns>The new library item</returns>
        ISimObject Duplicate(ILibrary library, ISimObject source);

        /// <summary>
        /// The default name to use for new library items
        /// </summary>
        string DefaultName { get;  }

        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="itemMsg">Opaque wrapper around item to remove</param>
        /// <param name="library">The library that ownes this library item</param>
        /// <param name="item">The library item to remove.</param>
        void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item);

        /// <summary>
        /// Update a library item in memory. Do not perform any work, just keep the new item saved into memory
        /// </summary>
        /// <param name="work">A wrapper around the client and session, in case it's needed</param>
        /// <param name="itemMsg">The full item</param>
        /// <param name="library">The library that owns this library item</param>
        /// <param name="item">The library item to update</param>
        void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item);

        /// <summary>
        /// Update any library items within this manager from which the given item eminates from.
        /// I.e. user updates component AA and the multi-fluid contains it so the multi-fluid needs updating.
        /// 
        /// This updated reference may invoke additional calls to this method in e.g. complex manager classes.
        /// </summary>
        /// <param name="library">The parent library to the incoming child library item.</param>
        /// <param name="child">The child library item refering to a new revision number of this library type.</param> 
        /// <param name="reason">The reason for the propagation.</param>
        void UpdateReference(ILibrary library, ISimObject child, SimulationReferenceSupport.PropagationReason reason);

        /// <summary>
        /// Validate a library item before use, such as an instantiate or import or copy operation.
        /// </summary>
        /// <param name="itemMsg">The full item message from the client, for informational output only.</param>
        /// <param name="libraryItem">The library item object to validate.</param>
        /// <param name="isCopyNotInstantiate">
        /// true if validation for a copy operation, which may have fewer checks than an instantiate,
        /// and false if not. Current use is to allow a copy operation on a library item the proprietary data of
        /// which is not available in the current deployment, but which cannot be instantiated since it creates
        /// a simulation model with reference to unavailable proprietary data.
        /// </param>
        void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate);
    }


    /// <summary>
    /// Kind of values held by an array-valued item.
    /// </summary>
    public enum LmArraySupportVectorType
    {
        /// <summary>
        /// The internal vector value type is a scalar
        /// </summary>
        Scalar = 0,

        /// <summary>
        /// Meaning of Template is not given here; the underlying number is what gets stored, so
        /// existing values must not be renumbered.
        /// </summary>
        Template = 1,

        /// <summary>
        /// The grid is an integer index, and internal vector values correspond to positions on that
        /// grid.
        /// </summary>
        VectorBasedOnInteger = 2,   // Integer.

        /// <summary>
        /// The grid is a parameter, and internal vector values correspond to values on the grid 
        /// </summary>
        VectorBasedOnParameter = 3,

        /// <summary>
        /// The grid is a single component
        /// </summary>
        VectorBasedOnComponent = 4, // Single Component
    }
}
