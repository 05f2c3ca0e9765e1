/*
 * Attached WPF behaviour that lets SymbolPalette items be reordered by dragging inside their own
 * group. Setting IsReorderEnabled to true hooks each group's mouse-down and the palette's preview
 * drag events to one shared instance, so every palette uses the same drag state fields. Mouse-down
 * records the start point and the item container. Drag enter and drag over work out the insertion
 * index and show a dragged adorner and an insertion line. Drop moves the item and updates sequence
 * ids, while leave or a refused drop removes the adorners. Moves need the selected role's
 * CanEditLibrary, and Control suppresses them.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel.Helpers;
using SimCentral.Client.DataServices.DataModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SimCentral.Client.Shared.Utilities;
using Syncfusion.Windows.Diagram;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    public class SymbolPaletteDragDropHelper
    {
        #region Immutable static members

        /// <summary>
        /// Registered as "IsReorderEnabled"; XAML uses the registered name through
        /// Get/SetIsReorderEnabled, code uses Get/SetIsDragDropEnabled.
        /// </summary>
        public static readonly DependencyProperty IsReorderEnabledProperty = DependencyProperty.RegisterAttached("IsReorderEnabled",
                                                                                         typeof(bool),
                                                                                         typeof(SymbolPaletteDragDropHelper),
                                                                                         new UIPropertyMetadata(false, OnIsDragDropEnabledChanged));

        /// <summary>
        /// Template for the drag image, read from the source group; when it is null,
        /// ShowDraggedAdorner draws nothing.
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty = DependencyProperty.RegisterAttached("DragDropTemplate",
                                                                                                typeof(DataTemplate),
                                                                                                typeof(SymbolPaletteDragDropHelper),
                                                                                                new UIPropertyMetadata(null));

        /// <summary>
        /// Colour of the insertion line, read from the source group; it defaults to gray.
        /// </summary>
        public static readonly DependencyProperty InsertIndicatorBrushProperty = DependencyProperty.RegisterAttached("InsertIndicatorBrush",
                                                                                             typeof(Brush),
                                                                                             typeof(SymbolPaletteDragDropHelper),
                                                                                             new UIPropertyMetadata(Brushes.Gray));

        #endregion

        #region Private static members

        /// <summary>
        /// Shared instance that receives the events of every registered palette; the Instance
        /// property creates it on first use.
        /// </summary>
        private static SymbolPaletteDragDropHelper instance;

        #endregion

        #region Private members

        // The position of the mouse during the last mouse down event
        private Point initialMousePosition;

        // Flag that specifies if the mouse is over the source parent container
        private bool isMouseOverWithinParent;

        // The drag adorner (shows the dragged data while dragging)
        private DraggedAdorner draggedAdorner;

        // The insert adorner (shows the insert position for the dragged data)
        private InsertionAdorner insertionAdorner;

        // The source items control
        private ItemsControl sourceItemsControl;

        // The source item container
        private FrameworkElement sourceItemContainer;

        // The target items control
        private ItemsControl targetItemsControl;

        // The target item container
        private FrameworkElement targetItemContainer;

        // Flag that specifies whether the target items are laid out vertically
        private bool hasVerticalOrientation;

        // The insertion index
        private int insertionIndex;

        // Flag that specifies if the dragged item is over the upper half of the drop target container
        private bool isInFirstHalf;

        // Top window
        private Window topWindow;

        /// <summary>
        /// Supplies the selected role whose CanEditLibrary flag gates the cursor, the drop-target
        /// choice and the drop.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        #endregion

        // Constructor used by Composition to create the object
        [ImportingConstructor]
        public SymbolPaletteDragDropHelper(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #region Immutable static properties

        public static bool GetIsDragDropEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsReorderEnabledProperty);
        }

        public static void SetIsDragDropEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsReorderEnabledProperty, value);
        }

        public static bool GetIsReorderEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsReorderEnabledProperty);
        }

        public static void SetIsReorderEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsReorderEnabledProperty, value);
        }

        public static DataTemplate GetDragDropTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
        }

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DragDropTemplateProperty, value);
        }

        public static Brush GetInsertIndicatorBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(InsertIndicatorBrushProperty);
        }
        public static void SetInsertIndicatorBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(InsertIndicatorBrushProperty, value);
        }

        #endregion

        #region Private properties

        private Window TopWindow
        {
            get
            {
                // Resolved from the service container on first access and then cached; all mouse
                // positions are taken relative to this window, so the mouse-down point and the
                // drag points can be compared.
                return topWindow ?? (topWindow = DependencyContainer.ServiceProvider.GetService<Window>(DependencyContainer.ServiceProvider.Instance));
            }
        }

        private static SymbolPaletteDragDropHelper Instance
        {
            get
            {
                // Created lazily on first registration, resolving IClientDataModel itself from the
                // service container; no lock is taken.
                if (instance == null)
                {
                    instance = new SymbolPaletteDragDropHelper(DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance));
                }

                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Handles changes to the IsDragDropEnabled property.
        /// </summary>
        private static void OnIsDragDropEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Only SymbolPalette objects react; setting the property on any other element does
            // nothing.
            var palette = obj as SymbolPalette;

            if (palette != null)
            {
                // Equals compares the boxed value, so only true registers handlers; any other
                // value unregisters them.
                if (Equals(e.NewValue, true))
                {
                    palette.AllowDrop = true;
                    RegisterEvents(palette);
                }
                else
                {
                    palette.AllowDrop = true;
                    UnregisterEvents(palette);
                }
            }
        }

        /// <summary>
        /// Event handler for the <see cref="UIElement.PreviewMouseLeftButtonDown"/> event.
        /// </summary>
        private void OnSymbolPaletteGroupPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-down on a group records the group as the source, the start point in window
            // coordinates and the item container under the cursor, which is null when the click is
            // not on an item.
            sourceItemsControl = (ItemsControl)sender;
            var visual = (DependencyObject)e.OriginalSource;

            initialMousePosition = e.GetPosition(TopWindow);
            sourceItemContainer = sourceItemsControl.ContainerFromElement(visual) as FrameworkElement;
        }

        /// <summary>
        /// Event handler for the <see cref="UIElement.GiveFeedback" /> event.
        /// </summary>
        private void OnDraggedSymbolPaletteItemGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The default cursor is used while Control is held or the pointer is outside the
            // palette.
            if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) || !isMouseOverWithinParent)
            {
                e.UseDefaultCursors = true;
            }
            else if (!clientDataModel.SelectedRole.CanEditLibrary)
            {
                e.UseDefaultCursors = true;
            }
            else
            {
                e.UseDefaultCursors = false;
                // Hand cursor only for editors dragging inside the palette.
                Mouse.SetCursor(Cursors.Hand);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Event handler for the <see cref="UIElement.PreviewDragEnter" /> event.
        /// </summary>
        private void OnSymbolPalettePreviewDragEnter(object sender, DragEventArgs e)
        {
            // Entering the palette hooks GiveFeedback on the source container; ClearDragOperation
            // unhooks it again on leave or drop.
            isMouseOverWithinParent = true;
            RegisterDragEnterEvents();

            var draggedItem = GetDragObject(e);

            // Data that does not carry a DragObject is refused.
            if (draggedItem == null)
            {
                ValidateDragEffects(e);
                return;
            }

            // Minimum movement and item type are checked only for editors; for other roles
            // DecideDropTarget sets the effect back to None.
            if (clientDataModel.SelectedRole.CanEditLibrary)
            {
                // Ignore the drag if the movement is too small or the item cannot be dragged
                if (!DragDropUtilities.IsMovementBigEnough(initialMousePosition, e.GetPosition(TopWindow)) || !IsDragDropAllowed(draggedItem))
                {
                    ValidateDragEffects(e);
                    return;
                }
            }

            e.Effects = DragDropEffects.Move;

            // The target is the group that owns the dragged item, so a move never leaves that
            // group.
            targetItemsControl = GetTargetItemsControl(draggedItem);

            if (targetItemsControl == null)
            {
                ValidateDragEffects(e);
                return;
            }

            DecideDropTarget(e, draggedItem);
            CreateAdoners(e, draggedItem);
        }

        private static void ValidateDragEffects(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void RegisterDragEnterEvents()
        {
            if (sourceItemContainer != null)
            {
                sourceItemContainer.GiveFeedback += OnDraggedSymbolPaletteItemGiveFeedback;
            }
        }

        private void CreateAdoners(DragEventArgs e, object draggedItem)
        {
            // Position the dragged Adorner
            ShowDraggedAdorner(e.GetPosition(TopWindow), draggedItem);

            // Create the insertion adorner
            CreateInsertionAdorner();

            // Control held at entry hides the insertion line, matching PerformDrop, which does not
            // move the item while Control is down.
            if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) && insertionAdorner != null)
            {
                insertionAdorner.Opacity = 0;
            }
        }

        private static SymbolPaletteGroup GetTargetItemsControl(object draggedItem)
        {
            // Expects a SymbolPaletteItem whose Parent is a SymbolPaletteGroup; the direct casts
            // throw InvalidCastException for anything else.
            return (SymbolPaletteGroup)((SymbolPaletteItem)draggedItem).Parent;
        }

        /// <summary>
        /// Event handler for the <see cref="UIElement.PreviewDragOver" /> event.
        /// </summary>
        private void OnSymbolPalettePreviewDragOver(object sender, DragEventArgs e)
        {
            var draggedItem = GetDragObject(e);

            if (draggedItem == null)
            {
                ValidateDragEffects(e);
                return;
            }

            // Until the pointer has moved far enough from the mouse-down point, the target and
            // adorners stay as they were.
            if (draggedItem != null && DragDropUtilities.IsMovementBigEnough(initialMousePosition, e.GetPosition(TopWindow)))
            {
                // Recomputed on each move so that insertionIndex and isInFirstHalf follow the
                // pointer across items.
                DecideDropTarget(e, draggedItem);

                if (IsDragDropAllowed(draggedItem))
                {
                    // Update the position of the dragged adorner
                    ShowDraggedAdorner(e.GetPosition(TopWindow), draggedItem);

                    // Update the insert Adorner position
                    UpdateInsertionAdornerPosition();
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Event handler for the <see cref="UIElement.PreviewDrop" /> event.
        /// </summary>
        private void OnSymbolPalettePreviewDrop(object sender, DragEventArgs e)
        {
            var draggedItem = GetDragObject(e);

            if (draggedItem == null)
            {
                ValidateDragEffects(e);
                return;
            }

            // Drop is not allowed if dragging is not allowed
            if (!clientDataModel.SelectedRole.CanEditLibrary || !IsDragDropAllowed(draggedItem) || !DragDropUtilities.IsMovementBigEnough(initialMousePosition, e.GetPosition(TopWindow)))
            {
                ClearDragOperation();
                e.Handled = true;
                return;
            }

            PerformDrop(e);
        }

        /// <summary>
        /// Performs the actual drop.
        /// </summary>
        private void PerformDrop(DragEventArgs e)
        {
            // Clears the visuals and the feedback hook before the move, so they are also removed
            // when Control cancels the move below.
            ClearDragOperation();

            // While Control is held the item stays where it was.
            if (((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control) && (e.Effects & DragDropEffects.None) == 0)
            {
                PerformMoveEffect(GetDragObject(e));
                // Runs after PerformMoveEffect, so the sequence ids use the insertionIndex as
                // adjusted there.
                UpdateSequenceId(e);
                e.Handled = true;
            }
        }

        private void UpdateSequenceId(DragEventArgs e)
        {
            LibraryViewUtilities.UpdateSequenceId(GetDragObject(e), sourceItemsControl, insertionIndex);
        }
        private void OnSymbolPalettePreviewDragLeave(object sender, DragEventArgs e)
        {
            // GiveFeedback reads this flag to fall back to the default cursor once the pointer
            // leaves.
            isMouseOverWithinParent = false;

            var dragObject = GetDragObject(e);
            // Adorners are cleared only for palette items; other drag data leaves them in place.
            if (IsDragDropAllowed(dragObject))
            {
                ClearDragOperation();
            }

            e.Handled = true;
        }

        private static void UnregisterEvents(SymbolPalette palette)
        {
            foreach (var group in palette.SymbolGroups)
            {
                // Removes the same delegates that RegisterEvents added, since both take them from
                // the shared Instance.
                group.PreviewMouseLeftButtonDown -= Instance.OnSymbolPaletteGroupPreviewMouseLeftButtonDown;
            }
            palette.PreviewDrop -= Instance.OnSymbolPalettePreviewDrop;
            palette.PreviewDragEnter -= Instance.OnSymbolPalettePreviewDragEnter;
            palette.PreviewDragOver -= Instance.OnSymbolPalettePreviewDragOver;
            palette.PreviewDragLeave -= Instance.OnSymbolPalettePreviewDragLeave;
            palette.QueryContinueDrag -= Instance.OnSymbolPaletteQueryContinueDrag;
        }

        private static void RegisterEvents(SymbolPalette palette)
        {
            // Only the groups present when the property becomes true get a mouse-down handler.
            foreach (var group in palette.SymbolGroups)
            {
                group.PreviewMouseLeftButtonDown += Instance.OnSymbolPaletteGroupPreviewMouseLeftButtonDown;
            }
            palette.PreviewDrop += Instance.OnSymbolPalettePreviewDrop;
            palette.PreviewDragEnter += Instance.OnSymbolPalettePreviewDragEnter;
            palette.PreviewDragOver += Instance.OnSymbolPalettePreviewDragOver;
            palette.PreviewDragLeave += Instance.OnSymbolPalettePreviewDragLeave;
            palette.QueryContinueDrag += Instance.OnSymbolPaletteQueryContinueDrag;
        }

        private void OnSymbolPaletteQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Toggles opacity rather than removing the adorner, so pressing or releasing Control
            // mid-drag hides or shows the line without rebuilding it.
            if (insertionAdorner != null)
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
                {
                    insertionAdorner.Opacity = 0;
                }
                else if (e.KeyStates.HasFlag(DragDropKeyStates.LeftMouseButton))
                {
                    insertionAdorner.Opacity = 1;
                }
            }
        }

        private void PerformMoveEffect(object draggedItem)
        {
            // Remove item from source
            var sourceIndex = DragDropUtilities.RemoveItemFromItemsControl(sourceItemsControl, draggedItem);

            // Within one group, removing an item that sat before the insertion point moves the
            // later items up by one. For example, moving index 1 with insertionIndex 4 removes it
            // first and then inserts it at 3, just before the item that was at 4.
            if (sourceIndex != -1 && ReferenceEquals(sourceItemsControl, targetItemsControl))
            {
                if (sourceIndex < insertionIndex)
                {
                    insertionIndex--;
                }
            }

            // Insert the dragged item at the new position in the target
            DragDropUtilities.InsertItemInItemsControl(targetItemsControl, draggedItem, insertionIndex);
        }

        private static object GetDragObject(DragEventArgs e)
        {
            // Only data stored under the DragObject type is recognised; anything else gives null.
            var dragObject = e.Data.GetData(typeof(DragObject)) as DragObject;
            if (dragObject == null)
            {
                return null;
            }

            return dragObject.DragItem;
        }

        private void ClearDragOperation()
        {
            RemoveDraggedAdorner();
            RemoveInsertionAdorner();

            UnregisterDragEnterEvents();
        }

        private void UnregisterDragEnterEvents()
        {
            if (sourceItemContainer != null)
            {
                sourceItemContainer.GiveFeedback -= OnDraggedSymbolPaletteItemGiveFeedback; 
            }
        }

        /// <summary>
        /// Works out where the drop would land. Over an item, the index is that item's own index
        /// when the pointer is in its first half, or the next index otherwise. For example, the
        /// lower half of the item at index 2 in a vertical list gives 3.
        /// </summary>
        private void DecideDropTarget(DragEventArgs e, object draggedItem)
        {
            if (clientDataModel.SelectedRole.CanEditLibrary && IsDragDropAllowed(draggedItem) && targetItemsControl != null)
            {
                var itemsCount = targetItemsControl.Items.Count;

                if (itemsCount > 0)
                {
                    // Orientation is read from the first container and applied to the whole group.
                    hasVerticalOrientation = DragDropUtilities.HasVerticalOrientation(targetItemsControl.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement);
                    targetItemContainer = targetItemsControl.ContainerFromElement((DependencyObject)e.OriginalSource) as FrameworkElement;

                    if (targetItemContainer != null)
                    {
                        var positionRelativToItem = e.GetPosition(targetItemContainer);
                        isInFirstHalf = DragDropUtilities.IsInFirstHalf(targetItemContainer, positionRelativToItem, hasVerticalOrientation);
                        insertionIndex = targetItemsControl.ItemContainerGenerator.IndexFromContainer(targetItemContainer);

                        if (!isInFirstHalf)
                        {
                            insertionIndex++;
                        }
                    }
                    else
                    {
                        // Horizontal layout with no item under the pointer: the index comes from
                        // the pointer's row at the group's right edge and the dragged item's size.
                        // The line is attached after the item before that index.
                        if (!hasVerticalOrientation)
                        {
                            var item = draggedItem as FrameworkElement;
                            var positionRelativToItem = e.GetPosition(targetItemsControl);
                            var insertPosition = new Point(targetItemsControl.ActualWidth, positionRelativToItem.Y);

                            insertionIndex = DragDropUtilities.GetNewInsertIndex(insertPosition, new Size(item.ActualWidth, item.ActualHeight), itemsCount);
                            targetItemContainer = targetItemsControl.ItemContainerGenerator.ContainerFromIndex(insertionIndex - 1) as FrameworkElement;

                            isInFirstHalf = false;
                            ReloadInsertAdorner();
                        }
                        else
                        {
                            // Vertical layout with no item under the pointer: the drop goes to the
                            // end, after the last item.
                            targetItemContainer = targetItemsControl.ItemContainerGenerator.ContainerFromIndex(itemsCount - 1) as FrameworkElement;
                            isInFirstHalf = false;
                            insertionIndex = itemsCount;
                        }
                    }
                }
                else
                {
                    // Empty group: insert at 0 with no container to adorn.
                    targetItemContainer = null;
                    insertionIndex = 0;
                }
            }
            else
            {
                targetItemContainer = null;
                // -1 marks that no index is valid, and the drop effect is refused.
                insertionIndex = -1;
                e.Effects = DragDropEffects.None;
            }
        }

        private void ReloadInsertAdorner()
        {
            // Rebuilt only when the adorned container has changed, because an adorner is bound to
            // one element when it is created.
            if (insertionAdorner != null && insertionAdorner.AdornedElement != targetItemContainer)
            {
                RemoveInsertionAdorner();
                CreateInsertionAdorner();
            }
        }

        private static bool IsDragDropAllowed(object draggedItem)
        {
            // Only SymbolPaletteItem instances can be moved; null is refused.
            return draggedItem != null && draggedItem is SymbolPaletteItem;
        }

        private void ShowDraggedAdorner(Point currentPosition, object dragDropData)
        {
            // With no template on the source group no drag image is shown, but the move still
            // works.
            if (GetDragDropTemplate(sourceItemsControl) == null)
            {
                return;
            }

            // Created once per drag and only moved afterwards; RemoveDraggedAdorner resets it to
            // null, so the next drag builds a new one.
            if (draggedAdorner == null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(sourceItemsControl);
                draggedAdorner = new DraggedAdorner(dragDropData, GetDragDropTemplate(sourceItemsControl), sourceItemContainer, adornerLayer);
            }
            // Offset from the mouse-down point, both in TopWindow coordinates; for example, a
            // start of (100,50) and a current point of (130,40) give (30,-10).
            draggedAdorner.SetPosition(currentPosition.X - initialMousePosition.X, currentPosition.Y - initialMousePosition.Y);
        }

        private void RemoveDraggedAdorner()
        {
            if (draggedAdorner != null)
            {
                draggedAdorner.Detach();
                draggedAdorner = null;
            }
        }

        private void CreateInsertionAdorner()
        {
            // Nothing is shown when no target container was found, as for an empty group.
            if (targetItemContainer != null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(targetItemContainer);
                insertionAdorner = new InsertionAdorner(hasVerticalOrientation, isInFirstHalf, targetItemContainer, adornerLayer, sourceItemsControl != null ? GetInsertIndicatorBrush(sourceItemsControl) : Brushes.Gray);
            }
        }

        private void UpdateInsertionAdornerPosition()
        {
            if (insertionAdorner != null)
            {
                // Only the half flag changes here; the adorned container is replaced only through
                // ReloadInsertAdorner.
                insertionAdorner.IsInFirstHalf = isInFirstHalf;
                insertionAdorner.InvalidateVisual();
            }
        }

        private void RemoveInsertionAdorner()
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.Detach();
                insertionAdorner = null;
            }
        }
    }
}
