using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shell.SimManager.ViewModel;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.View;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.Shell.SimManager.View
{
    /// <summary>
    /// Interaction logic for SimManagerView.xaml
    /// </summary>
    public partial class SimManagerView : ISimManagerView
    {

        object ISimManagerView.DataContext {
            get { return this.DataContext; }
            set { this.DataContext = value;}
        }
        static SimManagerView()
        {
            // A class-level binding applies to every instance, so one static registration covers
            // all panels without per-instance wiring.
            CommandManager.RegisterClassCommandBinding(typeof(SimManagerView),
                new CommandBinding(ApplicationCommands.Help, HelpExecuted, CanExecuteHelp));
        }

        /// <summary>
        /// Help is enabled only when the selected tree item wraps an ISimObject; null selections
        /// and non-sim items disable it.
        /// </summary>
        private static void CanExecuteHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            var me = (SimManagerView)sender;
            var hdd = me.SimulationTreeView.SelectedItem as ISimulationManagerSelectedItem;
            e.CanExecute = hdd?.GetBindedObject() as ISimObject != null;
        }
        
        /// <summary>
        /// CanExecuteHelp guarantees m is non-null here under normal command routing, so LaunchHelp
        /// receives the selected object.
        /// </summary>
        private static void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var me = (SimManagerView)sender;
            var hdd = me.SimulationTreeView.SelectedItem as ISimulationManagerSelectedItem;
            var m = hdd?.GetBindedObject() as ISimObject;

            ServiceProvider.GetService<IHelpService>(ServiceProvider.Instance).LaunchHelp(m);
        }

        public SimManagerView()
        {
            // Construction is logged before anything else so a failure in InitializeComponent
            // still leaves a trace.
            DiagnosticUtilities.LogConstruction(GetType());

            InitializeComponent();
            // The view model is a shared MEF part, so every view instance registers with the same
            // view model and the last one registered wins.
            var viewModel = ServiceProvider.GetService<SimManagerViewModel>(ServiceProvider.Instance);
            // Notify the View Model that this is it.
            viewModel.RegisterView(this);
            this.DataContext = viewModel;

            // These class handlers are global for all TreeViewItem and TextBox instances in the
            // application, and are added again on each construction of this view.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), Mouse.MouseDownEvent, new MouseButtonEventHandler(OnTreeViewItemMouseDown));
            EventManager.RegisterClassHandler(typeof(TextBox), Mouse.MouseDownEvent, new MouseButtonEventHandler(OnTextBoxMouseDown));
        }

        /// <summary>
        /// Set the IsSelected property on ItemHeaderTemplate when the Mouse Right Button is Pressed.
        /// </summary>
        /// <param name="sender">TreeViewItem</param>
        /// <param name="e">MouseEventArgs</param>
        public static void OnTreeViewItemMouseDown(object sender, MouseEventArgs e)
        {
            // Right-click selects the item first so context menus and commands act on the item
            // under the mouse; marking it handled stops parent items from reselecting themselves.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (sender is TreeViewItem tvi)
                {
                    tvi.IsSelected = true;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Set the IsSelected property on ItemHeaderTemplate when the Mouse Right Button is Pressed.
        /// </summary>
        /// <param name="sender">TextBox</param>
        /// <param name="e">MouseEventArgs</param>
        public static void OnTextBoxMouseDown(object sender, MouseEventArgs e)
        {
            // A right-click inside an editable name box selects the owning tree item; the event is
            // handled only when the sender really is a TextBox.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (sender is TextBox tb)
                {
                    var treeViewItem = tb.GetAncestorByType<TreeViewItem>();
                    if (treeViewItem != null)
                        treeViewItem.IsSelected = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handle Numpad Minus/Plus keys of the TextBoxDefineName control .
        /// </summary>
        /// <param name="sender">TreeView</param>
        /// <param name="e">KeyEventArgs</param>
        private void OnSimulationTreeViewPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only key presses inside an editable name box are rewritten; tree navigation keys
            // pass through untouched.
            if (!(e.OriginalSource is TextBox textBox)) return;

            if (e.Key != Key.Subtract && e.Key != Key.Add) return;

            // Numpad minus and plus would otherwise collapse or expand the tree item, so they are
            // typed as signs instead, replacing any selection, and the caret is moved to the end.
            textBox.SelectedText = e.Key == Key.Subtract ? "-" : "+";
            textBox.CaretIndex = textBox.Text.Length;
            textBox.SelectionLength = 0;
            e.Handled = true;
        }


        /// <summary>
        /// Expanded bubbles from every nested item; handling it here stops ancestors from seeing it
        /// again.
        /// </summary>
        private void SimulationTreeViewOnExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = e.OriginalSource as TreeViewItem;
            if(treeViewItem != null)
            {
                // The Collapsed handler is detached before being attached, so repeated expand and
                // collapse cycles keep a single handler on the item.
                treeViewItem.Collapsed -= OnTreeViewItemCollapsed;
                treeViewItem.Collapsed += OnTreeViewItemCollapsed;

                UpdateTreeItemExpandState(treeViewItem, true);
                // While containers are still being generated, a wait cursor is shown and is
                // cleared by a one-shot handler once generation completes.
                if (treeViewItem.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                {
                    // hookup handler
                    EventHandler itemContainerGeneratorStatusChanged = CheckIfItemsGenerated(treeViewItem);

                    treeViewItem.ItemContainerGenerator.StatusChanged += itemContainerGeneratorStatusChanged;
                    SetCursorToWait(treeViewItem);

                    // Variable and parameter nodes start their browse monitor only when first
                    // expanded with ungenerated children.
                    if (treeViewItem.DataContext is VariableAndParameterBase variableAndParameterBase)
                        variableAndParameterBase.SetupIBrowseMonitor();
                }
            }
            e.Handled = true;
        }

        private static void OnTreeViewItemCollapsed(object sender, RoutedEventArgs arg) =>
            UpdateTreeItemExpandState((TreeViewItem) arg.OriginalSource, false);

        /// <summary>
        /// Only data contexts implementing ISimulationManagerTreeExpandable track expansion; any
        /// other type is ignored.
        /// </summary>
        private static void UpdateTreeItemExpandState(TreeViewItem treeViewItem, bool state)
        {
            switch (treeViewItem.DataContext)
            {
                case ISimulationManagerTreeExpandable expandableObject:
                    expandableObject.IsExpanded = state;
                    break;
            }
        }

        /// <summary>
        /// The wait cursor is shown only for simulation-level nodes, whose children are the costly
        /// ones to generate.
        /// </summary>
        private void SetCursorToWait(FrameworkElement treeViewItem)
        {
            if (treeViewItem.DataContext is SimulationViewModel)
                this.Cursor = Cursors.Wait;
        }

        /// <summary>
        /// The handler unsubscribes itself, so the closure needs the variable declared before it is
        /// assigned. The cursor reset is queued at DataBind priority so it runs after the generated
        /// containers are bound.
        /// </summary>
        private EventHandler CheckIfItemsGenerated(DispatcherObject treeViewItem)
        {
            EventHandler handler = null;
            handler = delegate(object sender1, EventArgs e1)
            {
                if (sender1 is ItemContainerGenerator generator && generator.Status == GeneratorStatus.ContainersGenerated)
                {
                    generator.StatusChanged -= handler;
                    treeViewItem.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                        new ThreadStart(delegate { this.Cursor = Cursors.Arrow; }));
                }
            };
            return handler;
        }

        /// <summary>
        /// Walks simulation, then owner category, then object, assuming the object sits exactly two
        /// levels below its simulation. If any step returns null, item is null and nothing is
        /// selected.
        /// </summary>
        public void BringIntoViewAndSelect(ISimObject canvasObject)
        {
            var simulation = GetTreeViewItem(SimulationTreeView, canvasObject.Sim);
            var catagory = GetTreeViewItem(simulation, canvasObject.Owner);
            var item = GetTreeViewItem(catagory, canvasObject);
            if (item != null)
                item.IsSelected = true;
        }

        /// <summary>
        /// Find the given data context item in the tree view and return a reference to its container.
        /// </summary>
        /// <param name="container">container reference to search for an exact match on data context.</param>
        /// <param name="canvasObject">sim object to search for in the tree.</param>
        /// <returns>Reference to container (probably of type TreeViewItem.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Item found in iterator must be identical")]
        private static TreeViewItem GetTreeViewItem(ItemsControl container, ISimObject canvasObject)
        {
            // Matching uses reference equality on the bound object, so an equal but distinct
            // instance is not found.
            bool isCanvasObject(object currentObject) =>
                currentObject is ISimulationManagerSelectedItem vm &&
                vm.GetBindedObject() == canvasObject;

            if (container != null)
            {
                if (isCanvasObject(container.DataContext))
                {
                    return container as TreeViewItem;
                }

                // wanted to toggle without expando in UI, but no easy way to catch it
                if (container is TreeViewItem item && !item.IsExpanded)
                {
                    container.SetValue(TreeViewItem.IsExpandedProperty, true);
                }

                // The templates are applied first so the ItemsPresenter exists before it is
                // searched for.
                container.ApplyTemplate();
                var itemsPresenter =
                    (ItemsPresenter)container.Template.FindName("ItemsHost", container);

                if (itemsPresenter != null)
                {
                    itemsPresenter.ApplyTemplate();

                }
                else
                {
                    // The Tree template has not named the ItemsPresenter,
                    // so walk the descendents and find the child.
                    itemsPresenter = container.FindVisualChild<ItemsPresenter>();
                    // If the presenter is not yet in the visual tree, a layout pass is forced once
                    // and the search is retried.
                    if (itemsPresenter == null)
                    {
                        container.UpdateLayout();

                        itemsPresenter = container.FindVisualChild<ItemsPresenter>();
                    }
                }

                var itemCollection = container.Items;

                var itemsCount = itemCollection.Count;
                int i;
                for (i = 0; i < itemsCount; i++)
                {
                    if (isCanvasObject(itemCollection[i]))
                    {
                        ((VirtualizingStackPanelExtended) VisualTreeHelper.GetChild(itemsPresenter, 0)).BringIntoView(i);
                        return (TreeViewItem)container.ItemContainerGenerator.ContainerFromIndex(i);
                    }
                }
            }

            // Reached when the container is null or no child matches at this level.
            return null;
        }
    }
}
