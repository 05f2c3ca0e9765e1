using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines the ViewModel represting the main Simulation Editor for Syncfusion.
    /// </summary>
    public interface ISimulationEditorDiagramViewModel : ISimulationEditorViewModel, IEditorUndoRedo, IDisposable, ISimulationEditorLevelOfDetail
    {
        /// <summary>
        /// Gets the Nodes currently in the diagram.
        /// </summary>
        ObservableRangeCollection<Syncfusion.UI.Xaml.Diagram.INode> Nodes { get; }

        /// <summary>
        /// Gets the Connectors currently in the diagram.
        /// </summary>
        ObservableRangeCollection<Syncfusion.UI.Xaml.Diagram.IConnector> Connectors { get; }

        /// <summary>
        /// Gets the groups, the settings to manage the node grouping.
        /// </summary>
        ObservableCollection<Syncfusion.UI.Xaml.Diagram.IGroup> Groups { get; }

        /// <summary>
        /// Gets the resource dictionary, classes that contain the templates for the nodes and connectors.
        /// </summary>
        IDictionary ResourceDictionary { get; }

        /// <summary>
        /// Retrieves the currently selected Connectors.
        /// </summary>
        /// <returns>Selected Connectors.</returns>
        IEnumerable<IBaseViewModel> GetSelectedConnectors();

        /// <summary>
        /// Retrieves the currently selected Nodes.
        /// </summary>
        /// <returns>Selected Nodes.</returns>
        IEnumerable<IBaseViewModel> GetSelectedNodes();

        /// <summary>
        /// Retrieves the currently selected items.
        /// </summary>
        /// <returns>Selected items.</returns>
        IEnumerable<IBaseViewModel> GetSelectedItems();

        /// <summary>
        /// Gets the plugins attached to the editor.
        /// </summary>
        IReadOnlyList<ISimEditorPlugin> Plugins { get; }

        /// <summary>
        /// Gets or sets the unique identifier of the editor.
        /// </summary>
        string UniqueId { get; set; }

        /// <summary>
        /// Change the diagram's background color.
        /// </summary>
        /// <param name="appliedSelectedColor">New background color.</param>
        void ChangeBackgroundColor(string appliedSelectedColor);

        /// <summary>
        /// Returns a bool value indcating whether the Ctrl key is pressed or not
        /// </summary>
        /// <returns>True if the Ctrl key is pressed; False otherwise</returns>
        bool IsCtrlKeyPressed();

        /// <summary>
        /// Returns a bool value indcating whether the Shift key is pressed or not
        /// </summary>
        /// <returns>True if the Shift key is pressed; False otherwise</returns>
        bool IsShiftKeyPressed();

        /// <summary>
        /// Creates a FlowsheetViewModel from the given graphical flowsheet.
        /// </summary>
        /// <param name="graphicalFlowsheet">Represents either a main flowsheet or contained flowsheet on a graphic unit.</param>
        void CreateFlowsheetViewModel(IGraphicalFlowsheet graphicalFlowsheet);

        /// <summary>
        /// Allows the SimulationEditor to remove the FlowSheet tab for the selected node
        /// </summary>
        /// <param name="node">The selected <see cref="Syncfusion.UI.Xaml.Diagram.INode"/></param>
        void RemoveFlowSheetTab(Syncfusion.UI.Xaml.Diagram.INode node);
    }
}
