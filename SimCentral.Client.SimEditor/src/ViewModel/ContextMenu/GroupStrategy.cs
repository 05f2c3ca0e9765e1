/*
 * Adds a "Group" context item to the connectors-and-nodes menu and the multi-selected-nodes menu.
 * Clicking it collects the selected nodes, connectors and groups from the canvas
 * SelectorViewModel, keeping only items that are not already inside a group. When more than one
 * item is collected, a new Syncfusion Group holding them is added to the editor's Groups.
 * Initialize must supply both the canvas and the editor, since the command reads from both.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SimCentralFeature("GroupStrategy")]
    public class GroupStrategy : IMenuStrategy
    {
        private ISimulationEditorDiagramViewModel editor;
        private ISimCanvas canvas;
        private IMenuItem menuItems;

        public double MenuOrder
        {
            get
            {
                return 650;
            }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType != MenuType.ConnectorsAndNodes && menuType != MenuType.MultiSelectedNodes)
            {
                return null;
            }

            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            // The command can always execute; whether a group is actually created is decided
            // inside ConvertSelectionToGroup.
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, "Group", new DelegateCommand(ConvertSelectionToGroup, () => true));
            return new List<IMenuItem> { menuItems };

        }

        public void Initialize(ISimCanvas simCanvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
            canvas = simCanvas;
        }

        public void Dispose()
        {
            editor = null;
        }

        /// <summary>
        /// Converts the selected top-level nodes, connectors and groups into a single group.
        /// </summary>
        private void ConvertSelectionToGroup()
        {
            var newNodes = new System.Collections.ObjectModel.ObservableCollection<INode>();
            var newConnectors = new System.Collections.ObjectModel.ObservableCollection<IConnector>();
            var newGroups = new System.Collections.ObjectModel.ObservableCollection<IGroup>();
            // If SelectedItems is not a SelectorViewModel, all three collections stay empty and
            // the count check below creates nothing.
            if (canvas.SelectedItems is SelectorViewModel selector)
            {
                foreach (var node in (System.Collections.IEnumerable)selector.Nodes)
                {

                    // Items that already have a ParentGroup are skipped, so only top-level
                    // selections become members of the new group; the same rule applies to
                    // connectors and groups below.
                    if (((INode)node)?.ParentGroup == null) newNodes.Add((INode)node);
                }
                foreach (IConnector connector in (System.Collections.IEnumerable)selector.Connectors)
                {
                    if (connector.ParentGroup == null)
                    {
                        newConnectors.Add(connector);
                    }
                }
                foreach (IGroup group in (System.Collections.IEnumerable)selector.Groups)
                {
                    if (group.ParentGroup == null)
                    {
                        newGroups.Add(group);
                    }
                }
            }

            // Grouping needs at least two members: for example, two nodes and one connector give 3
            // and create a group, while a single node gives 1 and does nothing.
            var count = newNodes.Count + newConnectors.Count + newGroups.Count;
            if (count > 1)
            {
                var newGroup = new Group()
                {
                    Nodes = newNodes,
                    Connectors = newConnectors,
                    Groups = newGroups
                };
                // Adding the group to editor.Groups is what places it on the diagram.
                editor.Groups.Add(newGroup);
            }
        }
    }
}
