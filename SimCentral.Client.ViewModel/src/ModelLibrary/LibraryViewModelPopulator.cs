/*
 * Keeps the library's symbol palette group in step with the library's child collections. When one
 * of the collections raises an Add change, a palette item is created for each new container. The
 * container's PropertyChanged and CleanupCalled events are wired up at the same time. After that,
 * name, icon, description and SequenceId changes update the matching item, and cleanup removes the
 * item along with the container's open editor and plot panes. An item's position in the group is
 * its SequenceId minus one.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.ViewModel.Utilities;
using Syncfusion.Windows.Diagram;
namespace SimCentral.Client.ViewModel.ModelLibrary
{

    /// <summary>
    /// The responsibility of this class is to populate the library view model with the available graphical containers in the library.
    /// When the library view model is initialized this class can be used to set the collection of all graphical objects. It
    /// can also listen To changes to the collection and update accordingly.
    /// </summary>
    public class LibraryViewModelPopulator
    {
        private readonly LibraryViewModel libraryViewModel;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        public LibraryViewModelPopulator(LibraryViewModel libraryViewModel, ISharedPaneManagerServices sharedPaneManagerServices)
        {
            libraryViewModel.ThrowIfNullArgument(nameof(libraryViewModel));
            sharedPaneManagerServices.ThrowIfNullArgument(nameof(sharedPaneManagerServices));

            this.libraryViewModel = libraryViewModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;

            // Every collection reported by the type managers is watched, so containers of every
            // library child type reach the palette.
            foreach (var manager in Library.LibraryChildrenTypeManager)
            {
                manager.GetCollection(libraryViewModel.Library).CollectionChanged += GraphicalContainerCollectionChanged;
            }
        }

        /// <summary>
        /// Only Add actions are handled; removals reach the palette through the container's
        /// CleanupCalled event. Each new item must be an IGraphicalContainer, or the cast throws.
        /// </summary>
        private void GraphicalContainerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems.Cast<IGraphicalContainer>())
                {
                    AddGraphicalContainerType(item);
                }
            }
        }

        /// <summary>
        /// Handlers are detached before deletion so that a later property change or cleanup from
        /// the container no longer targets the removed item. Panes keyed "ModelEditor" and
        /// "TemperatureDependentPlot" for this object are then closed.
        /// </summary>
        public void RemoveGraphicalContainerItemType(IGraphicalContainer graphicalContainer)
        {
            graphicalContainer.PropertyChanged -= GraphicalPropertyChanged;
            graphicalContainer.CleanupCalled -= OnCleanupCalled;
            LibraryViewUtilities.DeleteLibraryItem(libraryViewModel.GetSymbolPalette(), graphicalContainer, libraryViewModel);
            libraryViewModel.SetLibraryVisibility();
            sharedPaneManagerServices.RemovePanesForDeletedSimObject("ModelEditor", graphicalContainer);
            sharedPaneManagerServices.RemovePanesForDeletedSimObject("TemperatureDependentPlot", graphicalContainer);
        }

        /// <summary>
        /// The new item is appended at the end of the group, whatever its SequenceId. Calling this
        /// twice for the same container subscribes the handlers twice and adds two items.
        /// </summary>
        public void AddGraphicalContainerType(IGraphicalContainer graphicalContainer)
        {
            AssertUtilities.IsTrue(LibraryViewUtilities.HaveSymbolPaletteGroup(libraryViewModel.GetSymbolPalette()));

            graphicalContainer.PropertyChanged += GraphicalPropertyChanged;
            graphicalContainer.CleanupCalled += OnCleanupCalled;

            var item = CreateGraphicalContainerPaletteItem(graphicalContainer);

            var symbolPaletteGroup = LibraryViewUtilities.GetSymbolPaletteGroup(libraryViewModel.GetSymbolPalette());

            symbolPaletteGroup.Items.Add(item);

            libraryViewModel.SetLibraryVisibility();
        }

        /// <summary>
        /// The sender is the container raising the event, and it is cast directly.
        /// </summary>
        private void OnCleanupCalled(object sender, System.EventArgs e)
        {
            RemoveGraphicalContainerItemType((IGraphicalContainer)sender);
        }

        /// <summary>
        /// The item type comes from EOType. Setting PlacementTarget places the context menu
        /// relative to this item. A double click opens the model editor pane unless another handler
        /// has already marked the event handled.
        /// </summary>
        private LibraryPaletteItem CreateGraphicalContainerPaletteItem(IGraphicalContainer graphicalContainer)
        {
            var item = LibraryViewModelMethods.GetLibraryPaletteItem(graphicalContainer, graphicalContainer.EOType);

            libraryViewModel.RegisterLibraryPaletteEvents(item);

            var contextMenu = libraryViewModel.ContextMenuManager.CreateContextMenu(libraryViewModel, graphicalContainer);
            item.ContextMenu = contextMenu;
            item.ContextMenu.PlacementTarget = item;

            item.ToolTip = graphicalContainer.Description;

            item.MouseDoubleClick += (_, arg) =>
            {
                if (!arg.Handled)
                {
                    sharedPaneManagerServices.ShowPane("ModelEditor", graphicalContainer, false, null);
                }
            };

            return item;
        }

        /// <summary>
        /// Each property change runs three steps in order: refresh the displayed fields, reorder
        /// the item if SequenceId changed, then recompute library visibility.
        /// </summary>
        private void GraphicalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            var container = sender as IGraphicalContainer;
            UpdateGraphicalProperties(container, propertyName);
            UpdateItemsOrderBasedOnSequenceId(container, propertyName);
            libraryViewModel.UpdateLibraryVisibility(e);
        }

        /// <summary>
        /// Example: a group has 4 items, and the item at index 0 receives SequenceId 3. This is
        /// accepted because 3 ≤ 4 and 0 + 1 ≠ 3. The item is removed, leaving 3 items, and is
        /// inserted at index 2. A SequenceId of 5 or 0 leaves the order unchanged.
        /// </summary>
        private void UpdateItemsOrderBasedOnSequenceId(ISimObject simObject, string propertyName)
        {
            if (propertyName != nameof(ISequencible.SequenceId))
            {
                return;
            }

            var symbolPaletteGroup = GetSymbolPaletteGroup();
            var item = GetCurrentPaletteItem(symbolPaletteGroup, simObject.PrimaryKey);
            var currentIndex = GetCurrentIndexOfSimobject(symbolPaletteGroup, item);
            var newSequenceId = simObject.SequenceId;

            if(IsValidSequenceId(symbolPaletteGroup, currentIndex, newSequenceId))
            {
                symbolPaletteGroup.Items.RemoveAt(currentIndex);
                symbolPaletteGroup.Items.Insert(newSequenceId - 1, item);
            }
        }

        private static bool IsValidSequenceId(SymbolPaletteGroup symbolPaletteGroup, int currentindex, int newSequenceId)
        {
            // Accepts 1 to Count and rejects the id the item already holds; Count is taken
            // before removal, so Count maps to the last position once the item is removed.
            return (newSequenceId > 0 && newSequenceId <= symbolPaletteGroup.Items.Count) && !(currentindex + 1 == newSequenceId);
        }

        private Syncfusion.Windows.Diagram.SymbolPaletteGroup GetSymbolPaletteGroup()
        {
            return LibraryViewUtilities.GetSymbolPaletteGroup(libraryViewModel.GetSymbolPalette());
        }

        private static int GetCurrentIndexOfSimobject(SymbolPaletteGroup symbolPaletteGroup, SymbolPaletteItem paletteItem)
        {
            return symbolPaletteGroup.Items.IndexOf(paletteItem);
        }

        /// <summary>
        /// Items that are not SymbolPaletteItems are skipped. For the rest, Tag must be an
        /// ISimObject, and the first item whose PrimaryKey string equals the given key is returned.
        /// </summary>
        private static SymbolPaletteItem GetCurrentPaletteItem(SymbolPaletteGroup symbolPaletteGroup, string primaryKey)
        {
            return symbolPaletteGroup.Items.OfType<SymbolPaletteItem>().FirstOrDefault(item =>
            ((ISimObject)item.Tag).PrimaryKey == primaryKey);
        }
        /// <summary>
        /// Update the sequenceId of the given container to Server
        /// </summary>
        public static void UpdateModelSequenceId(object item, int sequenceId)
        {
            (item as ISimObject)?.UpdateValueOnServer(nameof(ISequencible.SequenceId), sequenceId, null);
        }

        /// <summary>
        /// The asserts require the container, the library's tab item and a palette group to be
        /// present before any item is touched.
        /// </summary>
        private void UpdateGraphicalProperties(IGraphicalContainer container, string propertyName)
        {
            AssertUtilities.IsNotNull(container);
            AssertUtilities.IsNotNull(libraryViewModel.TabItem);

            var symbolPalette = libraryViewModel.GetSymbolPalette();

            AssertUtilities.IsTrue(LibraryViewUtilities.HaveSymbolPaletteGroup(symbolPalette));

            var symbolPaletteGroup = LibraryViewUtilities.GetSymbolPaletteGroup(symbolPalette);
            ProcessPaletteGroupItems(container, propertyName, symbolPaletteGroup);

        }

        /// <summary>
        /// Every item in the group is cast to LibraryPaletteItem, so an item of another type
        /// throws.
        /// </summary>
        private static void ProcessPaletteGroupItems(IGraphicalContainer container, string propertyName, Syncfusion.Windows.Diagram.SymbolPaletteGroup symbolPaletteGroup)
        {
            foreach (var item in symbolPaletteGroup.Items)
            {
                SetPaletteItemProperties(container, propertyName, (LibraryPaletteItem)item);
            }
        }

        private static void SetPaletteItemProperties(IGraphicalContainer container, string propertyName, LibraryPaletteItem item)
        {
            var paletteItem = item;

            // Matching here uses Equals on PrimaryKeyInfo, while reordering matches on the
            // PrimaryKey string.
            if (paletteItem.Tag is IGraphicalContainer palletItemContainer && Equals(container.PrimaryKeyInfo, palletItemContainer.PrimaryKeyInfo))
            {
                SetProperties(container, propertyName, paletteItem);
            }

        }

        /// <summary>
        /// A Name change updates both the displayed name and Uid. A CanvasIcons change rebuilds the
        /// content and refreshes the name. A Description change updates the tooltip. Other property
        /// names leave the item unchanged.
        /// </summary>
        private static void SetProperties(IGraphicalContainer container, string propertyName, LibraryPaletteItem paletteItem)
        {
            switch (propertyName)
            {
                case nameof(IContainerObject.Name):
                    paletteItem.ItemName = container.Name;
                    paletteItem.Uid = container.Name;
                    break;

                case nameof(IGraphicalContainer.CanvasIcons):
                    paletteItem.ItemName = container.Name;
                    paletteItem.SetPaletteItemContent(container);
                    break;
                case nameof(ISimObject.Description):
                    paletteItem.ToolTip = container.Description;
                    break;
            }

        }
    }
}
