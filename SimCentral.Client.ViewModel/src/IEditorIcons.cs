namespace SimCentral.Client.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.ModelEditor;

    /// <summary>
    /// The icon editor of a model, port or fluid editor: the type's icons (the one shown is
    /// <see cref="IconKey"/>), the icon node of the editor's diagram, and the connection ports on
    /// it, whose places the port rows show and the user's moves send to the server.
    /// </summary>
    public interface IEditorIcons
    {
        /// <summary>Raised when the editor's view has given the icon node.</summary>
        event EventHandler IconLoaded;

        /// <summary>The icon shown (the server's key: "Default" or the conditional icon's name).</summary>
        string IconKey { get; set; }

        ObservableCollection<ModelEditorIconViewModel> IconsViewModels { get; }

        /// <summary>The icon picture of the type, as the editor shows it.</summary>
        GraphicalItemViewModel IconViewModel { get; }

        bool HasNode();

        /// <summary>The icon node's offset, size or render offset by name (OffsetX, OffsetY, Width, Height, RenderTransformOffsetX/Y).</summary>
        double GetNodeOffset(string name);

        object AddConnectionPort(IPortDeclaration port);

        void RemoveConnectionPort(object port);

        void ClearPorts();

        void UpdatePortScaleFactor(ModelEditorModelViewModel port);

        void AddIconsData(IEnumerable<ModelEditorModelViewModel> ports);

        void UpdateSelectedIcon(IList<IxvotoViewModelBase> selectedItems, IEnumerable<ModelEditorModelViewModel> ports);

        void SendPortPositionToServer(ModelEditorModelViewModel port);

        void UpdateMultiPortCoordinatesInServer(ModelEditorModelViewModel port);

        void UpdateMultiPortVisibility(IPortDeclaration port);

        void UpdatePortDeclarationConnectionAndDefaultCoordinates(PortDeclaration port, string connections, ModelEditorModelViewModel portViewModel);

        void CleanUp();
    }
}
