namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Ixvoto.Utilities.DependencyContainer;

    using SimCentral.Client.DataServices.DataModel;

    /// <summary>
    /// The Library interface
    /// </summary>
    /// <remarks>Each IModelLibrary object contains a flowsheet library.</remarks>
    public interface ILibrary : ISimObject, IDataExtension
    {
        /// <summary>
        /// Setting this flag asks for the library's contents to be cleared.
        /// </summary>
        bool Clear { get; set; }

        SimObjectCollection<ICurveType> CurveTypes { get; }
        SimObjectCollection<IFluidType> FluidTypes { get; }
        SimObjectCollection<IModel> Models { get; }
        SimObjectCollection<ICutSetType> CutSetTypes { get; }
        SimObjectCollection<IAssayType> AssayTypes { get; }

        /// <summary>
        /// Marks a library that is tied to another library rather than standing alone.
        /// </summary>
        bool IsAssociatedLibrary { get; set; }
        string StatusMsg { get; set; }
        IModesForModelDragDropWarning ModelDragDropWarningModes { get; }

        /// <summary>
        /// Pastes a model from copied text into this library.
        /// </summary>
        void PasteModel(string textType, string itemType);

        /// <summary>
        /// Creates a new library item of the given type on the server; the strings argument is
        /// optional.
        /// </summary>
        Task CreateItemType (string itemType, Dictionary<string, string> strings = null);

        /// <summary>
        /// Removes the given object from the library and from the server.
        /// </summary>
        void DeleteLibraryItem(ISimObject obj);

        /// <summary>
        /// Looks up a model in this library by its name.
        /// </summary>
        IModel FindModel(string modelName);

        /// <summary>
        /// Removes the library from the library manager
        /// and unregisters from the entity server.
        /// </summary>
        void ClearAndUnregister();
    }
}
