using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.Table.View;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Client.SimEditor.View.Automation;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.View.Converters;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using ScrollChanged = Syncfusion.UI.Xaml.Diagram.ScrollChanged;
using Connector = Syncfusion.UI.Xaml.Diagram.Connector;
using ContextMenu = System.Windows.Controls.ContextMenu;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MenuItem = System.Windows.Controls.MenuItem;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using Selector = Syncfusion.UI.Xaml.Diagram.Selector;
using Size = System.Windows.Size;
using Style = System.Windows.Style;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Brush = System.Windows.Media.Brush;

namespace SimCentral.Client.SimEditor.View
{
    public class SimCanvas : SfDiagram, ISimCanvas
    {
        private const double DefaultPortWidth = 12d;
        private const double DefaultPortHeight = 12d;

        public Rect ViewPort { get; private set; }
        public Rect ContentBounds { get; private set; }
        public double ZoomLevel { get; private set; }
        public double HorizontalOffset { get; private set; }
        public double VerticalOffset { get; private set; }

        private static readonly JObjectToStringConverter JObjectToStringConverter = new JObjectToStringConverter();
        private readonly Stack<UiaNode> recycleNode;
        private readonly Stack<VariableRefNode> recycleVarRefNode;
        private readonly Stack<FlowsheetEqnNode> recycleFlowsheetEqnNode;
        private readonly Stack<TrendRefNode> recycleTrendRefNode;
        private readonly Stack<ProfileRefNode> recycleProfileRefNode;
        private readonly Stack<UiaConnector> recycleConnector;
        private readonly Stack<UiaNodePort> recyclePort;
        private readonly Stack<UiaDockPort> recycleDockPort;
        private readonly Stack<UiaShapeNode> recycleShapes;
        private readonly Stack<ContextMenu> recyleMenu;
        private readonly Stack<MenuItem> recyleMenuItem;
        private readonly Stack<UiaDynamicPort> recycleDynamicPort;
        private readonly Stack<UiaConnectorPort> recycleConnectorPort;
        private readonly Stack<TableNode> recycleTables;
        private readonly Stack<HeatCurveNode> recycleHeatCurves;
        private readonly Stack<PhaseEnvelopeNode> recyclePhaseEnvelopes;
        private readonly Stack<BVLEDiagramNode> recycleBvleDiagrams;
        private readonly Stack<FlowsheetNode> recycleFlowsheetNodes;
        private readonly Stack<TernaryPhaseDiagramNode> recycleTernaryDiagramNodes;
        private readonly Stack<UiaAnnotationEditor> recycleAnnotationEditor;

        public SimCanvas()
        {
            recycleNode = new Stack<UiaNode>();
            recycleVarRefNode = new Stack<VariableRefNode>();
            recycleFlowsheetEqnNode = new Stack<FlowsheetEqnNode>();
            recycleTrendRefNode = new Stack<TrendRefNode>();
            recycleProfileRefNode = new Stack<ProfileRefNode>();
            recycleConnector = new Stack<UiaConnector>();
            recyclePort = new Stack<UiaNodePort>();
            recycleDockPort = new Stack<UiaDockPort>();
            recycleShapes = new Stack<UiaShapeNode>();
            recyleMenu = new Stack<ContextMenu>();
            recyleMenuItem = new Stack<MenuItem>();
            recycleDynamicPort = new Stack<UiaDynamicPort>();
            recycleConnectorPort = new Stack<UiaConnectorPort>();
            recycleTables = new Stack<TableNode>();
            recycleHeatCurves = new Stack<HeatCurveNode>();
            recyclePhaseEnvelopes = new Stack<PhaseEnvelopeNode>();
            recycleBvleDiagrams = new Stack<BVLEDiagramNode>();
            recycleFlowsheetNodes = new Stack<FlowsheetNode>();
            recycleTernaryDiagramNodes = new Stack<TernaryPhaseDiagramNode>();
            recycleAnnotationEditor = new Stack<UiaAnnotationEditor>();

            // This is where you can set diagram's setting either in XAML or in code.
            OutlineSettings = new SimOutlineDiagramSettings();
            // Clone preview with a 300 refresh span and no preview constraints.
            PreviewSettings = new PreviewSettings
            {
                PreviewMode = PreviewMode.Clone,
                ConnectorRefreshingSpan = 300,
                Constraints = PreviewConstraints.None
            };
            PortHoverEffect = PortHoverEffect.All;
        }

        /// <summary>
        /// SelectAndFocus then brings an item into view
        /// </summary>
        /// <param name="selection"></param>
        public void SelectAndFocus(IGroupable selection)
        {
            // explicitly enabling selection. NOTE: if selecting a collection and a single item. the collection will take precedence!
            selection.IsSelected = true;

            // SF officially bring into center code is used once SFDiagram is loaded
            if (!IsLoaded)
            {
                // The handler removes itself after the first run. A later SelectAndFocus before
                // load subscribes again, and OnSimCanvasLoaded then centers the diagram's current
                // selection, not this argument.
                Loaded += OnSimCanvasLoaded;
                return;
            }

            // Items without info are brought into center using their offsets.
            var groupableInfo = selection.Info;
            // Items with Info use the diagram's bounds; the rest fall back to their offset or the
            // connector's start point.
            if (groupableInfo != null)
            {
                // INode, IConnector are all both IGroupable
                BringItemIntoView(selection);
            }
            else
            {
                BringItemIntoViewUsingOffset(selection);
            }
        }

        public void SetDiagramsGraphicalData(ScrollChanged sc)
        {
            ViewPort = sc.ViewPort;
            ContentBounds = sc.ContentBounds;
            // ViewPort and ContentBounds are always stored, but zoom and offsets change only once
            // the diagram has loaded, so before load they keep their earlier values.
            if (!IsLoaded)
            {
                return;
            }
            ZoomLevel = sc.CurrentZoom;
            HorizontalOffset = ViewPort.X;
            VerticalOffset = ViewPort.Y;
        }

        /// <summary>
        /// Brings a node or connector into view using its offset or start point.
        /// </summary>
        private void BringItemIntoViewUsingOffset(IGroupable selection)
        {
            // The view is centered on a node's offset and unit size. A connector is centered on a
            // fixed 12 x 12 box at its start point, so a long connector shows only its source end.
            var graphInfo = (IGraphInfo)Info;

            //Treats Selected Object like a node, but dont have to be the instance of a node.
            if (selection is INode node)
            {
                graphInfo.BringIntoCenter(new Rect(new Point(node.OffsetX, node.OffsetY), new Size(node.UnitWidth, node.UnitHeight)));
            }
            else if (selection is ISimConnectorViewModel connector)
            {
                // The graphical object is looked up under the key "ParentCanvas", and the cast throws
                // if it is not an IConnectorGraphicalObject.
                var connectorGraphicalObj = (IConnectorGraphicalObject)connector.Connector.GetGraphicalObject("ParentCanvas");
                graphInfo.BringIntoCenter(new Rect(connectorGraphicalObj.StartPointPositionX, connectorGraphicalObj.StartPointPositionY, DefaultPortWidth, DefaultPortHeight));
            }
        }

        /// <summary>
        /// BringItemIntoView
        /// </summary>
        /// <param name="selection"></param>
        internal void BringItemIntoView(object selection)
        {
            var graphInfo = (IGraphInfo)Info;
            // A connector is shown as a 12 x 12 box at its source point. A node uses its Info
            // bounds, and the cast throws if Info is not IGroupableInfo.
            switch (selection)
            {
                case IConnector connector:
                    {
                        graphInfo.BringIntoCenter(
                            new Rect(
                                new Point(connector.SourcePoint.X, connector.SourcePoint.Y),
                                new Size(DefaultPortWidth, DefaultPortHeight)));
                        break;
                    }
                case INode node:
                    {
                        graphInfo.BringIntoCenter(((IGroupableInfo)node.Info).Bounds);
                        break;
                    }
            }

            // When the search tab is visible and the selected item results are in the non-selected workspace tab we will trigger the search to
            // see the appropriate results.
            SetFocusOnSearchPluginView(((IBaseViewModel)selection)?.GraphicalObject?.OwnerFlowsheetId);
        }

        private void SetFocusOnSearchPluginView(string flowsheetId)
        {
            // Get the search plugin from view model
            var diagramVm = (ISimulationEditorDiagramViewModel)DataContext;
            // First throws if the plugin list has no SearchPluginViewModel. Only a null
            // DataContext yields null here.
            var searchPlugin = (SearchPluginViewModel)diagramVm?.Plugins.First(p => p is SearchPluginViewModel);

            // Checking for search plugin is visible and if the selected item results are in the non-selected workspace tab we will trigger the search to see the appropriate results
            // Take note if the LastSearchedFlowsheetId is null it still will trigger search again(This is because in existing code it is a requirement).
            if (searchPlugin?.ShowSearch == true && !string.Equals(searchPlugin.SearchPluginContext?.LastSearchedFlowsheetId, flowsheetId, StringComparison.OrdinalIgnoreCase))
            {
                searchPlugin.ActivateSearch();
            }
        }

        private void OnSimCanvasLoaded(object sender, RoutedEventArgs e)
        {
            // try to bring first item into view at load time (e.g. goto)
            if (SelectedItems is SelectorViewModel group)
            {
                // no need to resolve which one first - bring into view will work for either
                var selection = ((IEnumerable<object>)group.Nodes).FirstOrDefault() ?? ((IEnumerable<object>)group.Connectors).FirstOrDefault();
                BringItemIntoView(selection);
            }
            // always unsubscribe when completed
            Loaded -= OnSimCanvasLoaded;
        }

        /// <summary>
        /// Forces the <see cref="SimCanvas"/> to take focus so that focus does not jump to an unloaded tab.
        /// </summary>
        public void FocusDiagram()
        {
            Focus();
        }

        // We make sure not keep creating new ones every time.
        protected override ContextMenu GetContextMenuForItemOverride()
        {
            // Pooled menus are reused first. A new menu is made only when the pool is empty.
            if (!recyleMenu.Any())
            {
                return new ContextMenu();
            }

            return recyleMenu.Pop();
        }

        // We make sure not keep creating new ones every time. We use BasedOn style.
        protected override MenuItem GetMenuItemForItemsOverride()
        {
            if (recyleMenuItem.Any())
            {
                return recyleMenuItem.Pop();
            }

            // New items get the SimEditorMenuItem style; FindResource throws if that key cannot be
            // resolved.
            var menuItem = new MenuItem { Style = (Style)FindResource("SimEditorMenuItem") };
            return menuItem;
        }

        // you don't want this ContextMenu to be used because we are recycling them.
        protected override void CacheContextMenuforItemOverride(ContextMenu view)
        {
            // when context menu shown, all children will be added to the visual tree.
            // We should remove them to make them reusable for the next ContextMenu.
            OverrideMenuItem(view.Items);

            // Contains is a linear scan of the stack, but it keeps the same menu from being pushed
            // twice and later handed to two owners at once.
            if (!recyleMenu.Contains(view))
            {
                recyleMenu.Push(view);
            }
        }

        /// <summary>
        /// Recursively empties a menu tree so each MenuItem leaves its parent before it is reused.
        /// Children are handled before their parent, so a nested item is never pooled while still
        /// attached.
        /// </summary>
        private void OverrideMenuItem(IList items)
        {
            // The foreach casts every entry to MenuItem, so a non-MenuItem entry such as a
            // Separator in a recycled menu would throw InvalidCastException here.
            foreach (MenuItem menuItem in items)
            {
                OverrideMenuItem(menuItem.Items);
                CacheMenuItemforItemsOverride(menuItem);
                ClearMenuItemForItemOverride(menuItem);
            }
            // Clearing the collection detaches the items from this menu; without it a popped
            // MenuItem would still have a logical parent and could not be added to another menu.
            items.Clear();
        }

        // you don't want this MenuItem to be used because we are recycling them.
        protected override void CacheMenuItemforItemsOverride(MenuItem view)
        {
            // A null item or one already pooled is skipped, so nested and top-level passes do not
            // push the same item twice.
            if (view == null || recyleMenuItem.Contains(view))
            {
                return;
            }

            recyleMenuItem.Push(view);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SimCanvasAutomationPeer(this);
        }

        protected override Selector GetSelectorForItemOverride(object item)
        {
            // A new selector is made for each call; selectors are not pooled.
            var selector = new CustomNodeSelector();
            return selector;
        }

        /// <summary>
        /// Override for NodeView Generation from ViewModel.
        /// We make sure not to recreate new NodeView element every time, instead recycle/reuse them.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override Node GetNodeForItemOverride(object item)
        {
            Node view;
            switch (item)
            {
                case SimVarRefViewModel _:
                    view = GetRecycleOrNewItem(recycleVarRefNode);
                    break;
                case SimFlowsheetEquationViewModel _:
                    view = GetRecycleOrNewItem(recycleFlowsheetEqnNode);
                    break;
                case SimProfileViewModel _:
                    view = GetRecycleOrNewItem(recycleProfileRefNode);
                    break;
                case SimTrendViewModel _:
                    view = GetRecycleOrNewItem(recycleTrendRefNode);
                    break;
                case SimShapeViewModel _:
                    view = GetRecycleOrNewItem(recycleShapes);
                    break;
                case SimTableViewModel _:
                    view = GetRecycleOrNewItem(recycleTables);
                    break;
                case SimHeatCurveViewModel _:
                    view = GetRecycleOrNewItem(recycleHeatCurves);
                    break;
                case SimPhaseEnvelopeViewModel _:
                    view = GetRecycleOrNewItem(recyclePhaseEnvelopes);
                    break;
                case SimBVLEDiagramViewModel _:
                    view = GetRecycleOrNewItem(recycleBvleDiagrams);
                    break;
                case SimGraphicalFlowsheetViewModel _:
                    view = GetRecycleOrNewItem(recycleFlowsheetNodes);
                    break;
                case SimTernaryPhaseDiagramViewModel _:
                    view = GetRecycleOrNewItem(recycleTernaryDiagramNodes);
                    break;
                default:
                    view = GetRecycleOrNewItem(recycleNode);
                    break;
            }

            return view;
        }

        protected override PortBase GetPortForItemOverride(object item)
        {
            // You should not return default NodePort prototype itself.
            if (item is INodePort)
            {
                NodePort view = null;
                if (item is SimDynamicPortViewModel)
                {
                    view = GetRecycleOrNewItem(recycleDynamicPort);
                }
                else if (item is SimPortViewModel)
                {
                    view = GetRecycleOrNewItem(recyclePort);
                }

                return view;
            }

            //If data is the type of IConnectorPort, return a connector port.
            if (item is IConnectorPort)
            {
                ConnectorPort port = null;
                if (item is SimConnectorPortViewModel)
                {
                    port = GetRecycleOrNewItem(recycleConnectorPort);
                }

                return port;
            }

            return null;
        }

        protected override ConnectorBase GetConnectorBaseForItemOverride(object item)
        {
            //If data is the type of IDockPort, return DockPort.
            if (!(item is IDockPort))
            {
                return null;
            }

            DockPort view = null;
            if (item is SimMultiPortViewModel)
            {
                view = GetRecycleOrNewItem(recycleDockPort);
            }

            return view;
        }

        /// <summary>
        /// Override for NodeView Cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="view"></param>
        protected override void CacheNodeforItemsOverride(object item, Node view)
        {
            // The cases must mirror GetNodeForItemOverride exactly. A view is cast to the type its
            // item produced, so a mismatch throws InvalidCastException, and anything unmatched
            // must be a UiaNode.
            switch (item)
            {
                case SimVarRefViewModel _:
                    CacheObjectForRecyling(recycleVarRefNode, (VariableRefNode)view);
                    break;
                case SimFlowsheetEquationViewModel _:
                    CacheObjectForRecyling(recycleFlowsheetEqnNode, (FlowsheetEqnNode)view);
                    break;
                case SimProfileViewModel _:
                    CacheObjectForRecyling(recycleProfileRefNode, (ProfileRefNode)view);
                    break;
                case SimTrendViewModel _:
                    CacheObjectForRecyling(recycleTrendRefNode, (TrendRefNode)view);
                    break;
                case SimShapeViewModel _:
                    CacheObjectForRecyling(recycleShapes, (UiaShapeNode)view);
                    break;
                case SimTableViewModel _:
                    CacheObjectForRecyling(recycleTables, (TableNode)view);
                    break;
                case SimHeatCurveViewModel _:
                    CacheObjectForRecyling(recycleHeatCurves, (HeatCurveNode)view);
                    break;
                case SimPhaseEnvelopeViewModel _:
                    CacheObjectForRecyling(recyclePhaseEnvelopes, (PhaseEnvelopeNode)view);
                    break;
                case SimBVLEDiagramViewModel _:
                    CacheObjectForRecyling(recycleBvleDiagrams, (BVLEDiagramNode)view);
                    break;
                case SimGraphicalFlowsheetViewModel _:
                    CacheObjectForRecyling(recycleFlowsheetNodes, (FlowsheetNode)view);
                    break;
                case SimTernaryPhaseDiagramViewModel _:
                    CacheObjectForRecyling(recycleTernaryDiagramNodes, (TernaryPhaseDiagramNode)view);
                    break;
                default:
                    CacheObjectForRecyling(recycleNode, (UiaNode)view);
                    break;
            }
        }

        /// <summary>
        /// Ports are pooled by view type, not item type. A port view of any other type is simply
        /// not kept.
        /// </summary>
        protected override void CachePortforItemsOverride(object item, PortBase view)
        {
            if (view is UiaNodePort port)
            {
                CacheObjectForRecyling(recyclePort, port);
            }
            else if (view is UiaDynamicPort dynamicPort)
            {
                CacheObjectForRecyling(recycleDynamicPort, dynamicPort);
            }
            else if (view is UiaConnectorPort connectorPort)
            {
                CacheObjectForRecyling(recycleConnectorPort, connectorPort);
            }
        }

        protected override void CacheConnectorBaseforItemsOverride(object item, ConnectorBase view)
        {
            if (view is UiaDockPort uiaDockPort)
            {
                CacheObjectForRecyling(recycleDockPort, uiaDockPort);
            }
        }

        /// <summary>
        /// Override for ConnectorView Generation from ViewModel.
        /// We make sure not to recreate new ConnectorView element every time, instead recycle/reuse them.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override Connector GetConnectorForItemOverride(object item)
        {
            // We don't want to recycle connector template(placebo i.e, default connector) created by SF,
            // whenever we need to create SimConnector on drop, then move it to recycling bin, which allows us to connect 
            // from one port to another when actual graph object (SimConnector or LangConnector) creation fails.
            if (!(item is SimConnectorViewModel))
            {
                return new UiaConnector();
            }

            var result = GetRecycleOrNewItem(recycleConnector);

            return result;
        }

        /// <summary>
        /// Override for ConnectorView Cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="view"></param>
        protected override void CacheConnectorforItemsOverride(object item, Connector view)
        {
            // The hard cast throws InvalidCastException if the diagram hands back a Connector that
            // is not a UiaConnector.
            CacheObjectForRecyling(recycleConnector, (UiaConnector)view);
        }

        protected override AnnotationEditor GetAnnotationEditorForItemOverride(object item)
        {
            if (!(item is IAnnotation))
            {
                return null;
            }

            var view = GetRecycleOrNewItem(recycleAnnotationEditor);
            return view;
        }

        protected override void CacheAnnotationEditorforItemsOverride(object item, AnnotationEditor view)
        {
            // Same duplicate guard as CacheObjectForRecyling. The cast throws if the editor is not
            // a UiaAnnotationEditor.
            if (view == null || recycleAnnotationEditor.Contains(view))
            {
                return;
            }

            recycleAnnotationEditor.Push((UiaAnnotationEditor)view);
        }

        protected override object CloneDiagramElements(object dragitem)
        {
            // The dragged item is used as is, without a copy, so a drop works on the same object
            // that was dragged.
            return dragitem;
        }

        /// <summary>
        /// Micro-UX - Overridden to prevent "panning" because Syncfusion's default behavior
        /// is to set last action to ActiveTool.Pan if the source is not a PortBase or a
        /// connector - any PortBase is a shape/node it seems and non or IDockPort that's
        /// usually a canvas (diagram background) or a node label (TextElement). This causes
        /// the problem of port-to-port connections being misinterpreted as panning intentions
        /// if the mouse is moved too fast between two ports (microseconds apart) as current
        /// position would be over canvas or node (PortBase) and not over a port.
        /// </summary>
        protected override void SetTool(SetToolArgs args)
        {
            // Only a port source under an active tool other than zoom/pan is turned into Connect.
            // The bitmask test requires every ZoomPan bit, so a tool that has just one of those
            // bits still gets forced to Connect.
            if (args.Source is IPort && Tool != Tool.None && (Tool & Tool.ZoomPan) != Tool.ZoomPan)
            {
                // if source is a port and a mouse up action occurs over a node, port or even canvas
                // and there's an active tool that's not zoom/pan (like selection), force
                // it to be a connection action (but do not lose the active tool)
                args.Action = ActiveTool.Connect;
                return;
            }

            // otherwise if source is not  a port follow diagram's default behavior
            base.SetTool(args);
        }

        /// <summary>
        /// From Syncfusion:
        /// Recycling all the SimExplorer Views which loads the Visual Templates based on UIASchema name.
        /// SimExplorerView generates/caches the automation node based on bound value.
        /// </summary>
        private static void AttachAutomationBinding(FrameworkElement view)
        {
            view.SetBinding(AutomationProperties.AutomationIdProperty, new Binding(nameof(IBaseUiaObject.AutomationId)));
            view.SetBinding(AutomationProperties.NameProperty, new Binding(nameof(IBaseUiaObject.AutomationId)));
            view.SetBinding(AutomationProperties.ItemStatusProperty, new Binding(nameof(IBaseUiaObject.ItemStatus)) { Converter = JObjectToStringConverter });
        }

        /// <summary>
        /// Pooled elements are returned as they are. Automation bindings are attached only when an
        /// element is first created, because a popped element keeps the bindings it already has.
        /// </summary>
        private static T GetRecycleOrNewItem<T>(Stack<T> recycleCollection) where T : FrameworkElement, new()
        {
            T result;
            if (recycleCollection.Any())
            {
                result = recycleCollection.Pop();
            }
            else
            {
                result = new T();
                AttachAutomationBinding(result);
            }
            return result;
        }
        /// <summary>
        /// Shared pooling rule: null views are ignored, and a view already in the stack is not
        /// pushed again, so one Pop never returns an element that is still live elsewhere.
        /// </summary>
        private static void CacheObjectForRecyling<T>(Stack<T> recycleCollection, T @object)
        {
            if (@object == null || recycleCollection.Contains(@object))
            {
                return;
            }

            recycleCollection.Push(@object);
        }

        void ISimCanvas.Export() => Export();

        CommandBindingCollection ISimCanvas.CommandBindings => CommandBindings;
    }

    public class SimOutlineDiagramSettings : OutlineSettings
    {
        /// <summary>
        /// Items of these types produce no outline preview while dragged; every other type uses the
        /// base outline.
        /// </summary>
        public override System.Windows.Media.PathFigure GetPreview(object source)
        {
            // Specific shapes do not get an outline.
            bool returnNull = source is SimVarRefViewModel
                                || source is SimFlowsheetEquationViewModel
                                || source is SimTrendViewModel
                                || source is SimTextBoxViewModel
                                || source is SimShapeViewModel
                                || source is SimTableViewModel
                                || source is SimHeatCurveViewModel
                                || source is SimBVLEDiagramViewModel;
            return returnNull ? null : base.GetPreview(source);
        }
    }
}
