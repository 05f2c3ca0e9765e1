/*
 * View model behind one simulation editor canvas, standing for either the main flowsheet (no
 * graphical flowsheet given) or a graphical sub-flowsheet. The constructor only stores
 * dependencies. InitializeCanvas or Initialize must run before most members, because they create
 * the node and connector collections, bind the diagram control, and wire commands, level of
 * detail, plugins and change handlers in that order. Change notifications from preferences and the
 * flowsheets are looked up in static mappings computed once for the type. Viewport zoom changes
 * toggle reduced detail on every registered object. Dispose unwinds these steps and nulls the
 * collections.
 */
#region using

using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Service;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using IGroup = Syncfusion.UI.Xaml.Diagram.IGroup;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace SimCentral.Client.SimEditor.ViewModel
{
	public class SimEditorViewModel : NotificationObjectMapper, ISimulationEditorDiagramViewModel, ISimulationEditorViewModel, IEditorUndoRedo, IDisposable, ISimulationEditorLevelOfDetail, ISupportLevelOfDetail
	{
		/// <summary>
		/// Static and shared by every instance. Its event accessors discard subscribers, so a
		/// binding to it never receives a change notification.
		/// </summary>
		public static readonly ObservableCollection<IAnnotation> EmptyAnnotations = new EmptyObservableCollection<IAnnotation>();

		/// <summary>
		/// Computed once for the type and read by GenericPropertyChanged to decide which properties
		/// to re-raise for an incoming change name.
		/// </summary>
		private static readonly Dictionary<string, List<string>> PropertiesMapping = GetPropertiesMapping<SimEditorViewModel>();
		/// <summary>
		/// Companion map from a change name to the methods to invoke; SetBackgroundColor carries
		/// the DependsOn attribute naming the changes it reacts to.
		/// </summary>
		private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = GetMethodsMapping<SimEditorViewModel>();
		private readonly IMessageBus messageBus;
		private INavigationService navigationService;

		/// <summary>
		/// Created in InitializeLevelOfDetails, so registering before Initialize hits a null set.
		/// Being a HashSet, a duplicate registration is ignored.
		/// </summary>
		private HashSet<ISupportLevelOfDetail> objectSupportingDetails;
		private readonly IUserPreferences preferences;
		/// <summary>
		/// Assigned in InitializeDiagram; every member that touches it needs Initialize to have run
		/// first.
		/// </summary>
		private ISimCanvas diagramControl;

		private bool areDetailsReduce;

		private string backgroundColor;

		// flowsheet details
		private ICanvasEditor canvasTemplate;

		private bool isSelected;

		public IReadOnlyList<ISimEditorPlugin> Plugins { get; private set; }
		public IFlowsheet Flowsheet { get; private set; }
		public IGraphicalFlowsheet GraphicalFlowsheet { get; private set; }

		/// <summary>
		/// The new object is brought to the current detail level at once, so an object registered
		/// while zoomed out starts out reduced too.
		/// </summary>
		public void RegisterLevelOfDetailObject(ISupportLevelOfDetail model)
		{
			objectSupportingDetails.Add(model);
			model.ReduceDetails(AreDetailsReduce);
		}

		public void UnregisterLevelOfDetailObject(ISupportLevelOfDetail model)
		{
			objectSupportingDetails.Remove(model);
		}

		public IDictionary ResourceDictionary { get; private set; }

		public ICommand UndoCommand { get; private set; }

		public ICommand RedoCommand { get; private set; }

		/// <summary>
		/// The main flowsheet view model exposes Flowsheet and a sub-flowsheet exposes its
		/// graphical flowsheet; Name reads and renames through this object.
		/// </summary>
		public ISimObject SimObject
		{
			get { return IsMainFlowsheetViewModel ? (ISimObject)Flowsheet : GraphicalFlowsheet; }
		}

		public ICanvasEditor CanvasTemplate
		{
			get { return canvasTemplate; }
			set
			{
				if (!ReferenceEquals(canvasTemplate, value))
				{
					canvasTemplate = value;
					OnPropertyChanged(nameof(CanvasTemplate));
				}
			}
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected != value)
				{
					isSelected = value;


					// Selection is mirrored into the flowsheet's IsActive flag before listeners
					// are notified.
					Flowsheet.IsActive = value;

					OnPropertyChanged(nameof(IsSelected));

					// The event is published only on becoming selected, not on deselection. For
					// the main flowsheet it carries a null GraphicalFlowsheet.
					if (isSelected)
					{
						messageBus.Publish(new FlowsheetChangedEvent() { GraphicalFlowsheet = GraphicalFlowsheet });
					}
				}
			}
		}

		public bool IsMainFlowsheetViewModel { get { return GraphicalFlowsheet == null; } }

		public bool HasSimObject(ISimObject simObject)
		{
			// Only nodes are searched; connectors are not considered.
			return Nodes.OfType<IBaseViewModel>().Any(a => Equals(a.SimObject, simObject));
		}

		public string UniqueId { get; set; }

		[DependsOn(nameof(Name))]
		public string Name
		{
			get
			{
				return SimObject.Name;
			}
			set
			{
				// The name is not changed locally: a Rename request with UniqueId goes to the
				// server, and the getter keeps returning SimObject.Name.
				if (Name != value)
				{
					SimObject?.UpdateValueOnServer("Rename", value, UniqueId);
				}
			}
		}

		public SimEditorViewModel(IFlowsheet flowsheet,
															IGraphicalFlowsheet graphicalFlowsheet,
															IEnumerable<ISimEditorPlugin> plugins,
															IDictionary resourceDictionary,
															IClientDataModel dataModel,
															IMessageBus messageBus,
															INavigationService navigationService)
		{
			// graphicalFlowsheet and navigationService are not checked, because a null graphical
			// flowsheet marks the main flowsheet.
			flowsheet.ThrowIfNullArgument(nameof(flowsheet));
			plugins.ThrowIfNullArgument(nameof(plugins));
			resourceDictionary.ThrowIfNullArgument(nameof(resourceDictionary));
			dataModel.ThrowIfNullArgument(nameof(dataModel));
			messageBus.ThrowIfNullArgument(nameof(messageBus));

			Flowsheet = flowsheet;
			GraphicalFlowsheet = graphicalFlowsheet;
			ResourceDictionary = resourceDictionary;
			preferences = dataModel.Preferences;

			// Plugins implementing ISimEditorPluginOrder sort by Order ascending, and the rest
			// fall to int.MaxValue and go last. OrderBy is stable, so ties keep input order:
			// orders 5, none, 1 give 1, 5, none.
			Plugins = plugins.OrderBy(a => (a as ISimEditorPluginOrder)?.Order ?? int.MaxValue).ToList();

			this.messageBus = messageBus;
			this.navigationService = navigationService;
		}

		public void InitializeCanvas(ISimEditorView canvas)
		{
			canvas.ThrowIfNullArgument(nameof(canvas));
			Initialize(canvas.Canvas);
			// CanvasTemplate is set only after Initialize has completed without throwing.
			CanvasTemplate = canvas;
		}

		public void Initialize(ISimCanvas diagram)
		{
			diagram.ThrowIfNullArgument(nameof(diagram));
			// The order matters. The diagram must be stored before SetupCommands and
			// InitializeLevelOfDetails use diagramControl. The level-of-detail set exists before
			// plugins run, so a plugin can register during its Initialize. Change handlers attach
			// last.
			InitializeNodesAndConnectors();
			InitializeDiagram(diagram);
			SetupCommands();
			InitializeLevelOfDetails();
			InitializePlugins();
			InitializePropertyChanged();
		}

		public void CreateFlowsheetViewModel(IGraphicalFlowsheet graphicalFlowsheet)
		{
			navigationService.CreateFlowsheetViewModel(graphicalFlowsheet.Sim, graphicalFlowsheet);
		}

		private void InitializeNodesAndConnectors()
		{
			// nodes that are currently on the flowsheet
			Nodes = new ObservableRangeCollection<INode>();
			// connectors that are currently on the flowsheet
			Connectors = new ObservableRangeCollection<IConnector>();
			
			Groups = new ObservableCollection<IGroup>();


			// View-Models for the flowsheets so that we can display them in a tab/diagram order
			FlowsheetViewModels = new ObservableCollection<ISimulationEditorViewModel>();
			OpenedFlowsheetViewModels = new ObservableCollection<ISimulationEditorViewModel>();
		}

		private void InitializePropertyChanged()
		{
			// The weak-event manager keeps the source from holding this view model alive. An empty
			// property name subscribes to all properties; DisposePropertyChanged removes the
			// handlers with the same arguments.
			PropertyChangedEventManager.AddHandler(preferences, GenericPropertyChanged, string.Empty);
			PropertyChangedEventManager.AddHandler(Flowsheet, GenericPropertyChanged, string.Empty);

			if (GraphicalFlowsheet != null)
			{
				PropertyChangedEventManager.AddHandler(GraphicalFlowsheet, GenericPropertyChanged, string.Empty);
			}


		}

		public void RemoveFlowSheetTab(INode node)
		{

			// Only graphical flowsheet nodes raise a close event; any other node is ignored.
			if (node is SimGraphicalFlowsheetViewModel flowsheet)
			{
				messageBus.Publish(new CloseFlowsheetEvent() { Flowsheet = flowsheet.GraphicalFlowsheet });
			}
		}

		private void InitializeLevelOfDetails()
		{
			// The view model registers itself, so crossing the zoom threshold also reaches its own
			// ReduceDetails, which switches the diagram constraints.
			objectSupportingDetails = new HashSet<ISupportLevelOfDetail> { this };
			AreDetailsReduce = false;
			diagramControl.Info.ViewPortChangedEvent += ZoomFactorChanged;
		}

		private void InitializeDiagram(ISimCanvas diagram)
		{
			diagramControl = diagram;
			diagramControl.PageSettings.OffPageMinMargin = new Thickness(20);
		}

		private void InitializePlugins()
		{
			foreach (var plugin in Plugins)
			{
				plugin.Initialize(diagramControl, this);
			}
		}

		private void GenericPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Mapped properties are re-raised first, then mapped methods run, for a change from
			// any of the three observed sources.
			MappedPropertyChanged(PropertiesMapping, e);
			MappedMethodInvoke(MethodsMapping, e);
		}

		private void ZoomFactorChanged(object sender, ChangeEventArgs<object, ScrollChanged> args)
		{
			// Scroll data and the outline render interval apply only when the control is a
			// SimCanvas. The threshold check below runs for any canvas.
			SimCanvas simDiagram = diagramControl as SimCanvas;
			if (simDiagram != null)
			{
				simDiagram.SetDiagramsGraphicalData(args.NewValue);
				if (AreDetailsReduce)
				{
					SimOutlineDiagramSettings outlineSettings = diagramControl.OutlineSettings as SimOutlineDiagramSettings;
					if (outlineSettings != null)
					{
						// While details are reduced, the outline render interval is pinned to 100
						// ms; it is reassigned only when it differs.
						if (outlineSettings.RenderInterval.TotalMilliseconds != 100)
						{
							outlineSettings.RenderInterval = new TimeSpan(0, 0, 0, 0, 100);
						}
					}
				}
			}

			ZoomFactorChanged(args.NewValue.CurrentZoom);
		}

		internal void ZoomFactorChanged(double zoomLevel)
		{
			// Worked case: zoom 0.5 with AreDetailsReduce false makes reduceRequired true, so
			// every supporter, this one included, gets ReduceDetails(true) and AreDetailsReduce
			// becomes true. A later 0.6 matches and does nothing; exactly 0.7 counts as full
			// detail.
			bool reduceRequired = zoomLevel < 0.7;
			if (reduceRequired != AreDetailsReduce)
			{
				foreach (ISupportLevelOfDetail detailsSupporter in objectSupportingDetails)
				{
					detailsSupporter.ReduceDetails(reduceRequired);
				}
			}
		}

		private void SetupCommands()
		{
			RemoveDefaultCommands();
			// The command parameter is ignored; executing it disposes this whole view model.
			RemoveHandlersOnSimCloseCommand = new DelegateCommand(_ =>
			{
				Dispose();
			});

			// CanExecute reads availability from the sim each time it is queried. Execution is
			// async, and ConfigureAwait(false) lets the continuation run off the calling context.
			UndoCommand = new DelegateCommand(async () => await UndoRedo(true).ConfigureAwait(false), () => Flowsheet.Sim.IsUndoAvailable);
			RedoCommand = new DelegateCommand(async () => await UndoRedo(false).ConfigureAwait(false), () => Flowsheet.Sim.IsRedoAvailable);
		}

		/// <summary>
		/// Gets the nodes that are part of the editor
		/// </summary>
		public ObservableRangeCollection<INode> Nodes { get; private set; }

		/// <summary>
		/// Gets the connectors that are part of the editor
		/// </summary>
		public ObservableRangeCollection<IConnector> Connectors { get; private set; }


		public ObservableCollection<IGroup> Groups { get; private set; }

		/// <summary>
		/// Gets the flowsheet viewmodels
		/// </summary>
		public ObservableCollection<ISimulationEditorViewModel> FlowsheetViewModels { get; private set; }


		public ObservableCollection<ISimulationEditorViewModel> OpenedFlowsheetViewModels { get; private set; }


		/// <summary>
		/// The plugin is matched by simple type name, without namespace. First throws
		/// InvalidOperationException when nothing matches, unlike GetPlugin, which returns null.
		/// </summary>
		public object this[string pluginName] => Plugins.First(a => a.GetType().Name == pluginName);

		/// <summary>
		/// Tries to find a plugin of the specified type
		/// </summary>
		/// <typeparam name="T">the specified plugin type</typeparam>
		/// <returns>null if no plugin is found, otherwise the specified plugin</returns>
		public T GetPlugin<T>() where T : class
		{
			return Plugins.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Tries to find all plugins of the specified types
		/// </summary>
		/// <typeparam name="T">the specified plugin type</typeparam>
		/// <returns>a sequence of zero, one or more plugins</returns>
		public IEnumerable<T> GetPlugins<T>() where T : class
		{
			return Plugins.OfType<T>();
		}
		public ICommand RemoveHandlersOnSimCloseCommand { get; private set; }

		public bool AreDetailsReduce
		{
			get { return areDetailsReduce; }
			set
			{
				// Change notification is raised on every assignment, even when the value is
				// unchanged.
				areDetailsReduce = value;
				OnPropertyChanged(nameof(AreDetailsReduce));
			}
		}

		public string BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				backgroundColor = value;
				OnPropertyChanged(nameof(BackgroundColor));
			}
		}

		[DependsOn(nameof(Flowsheet.CanvasBackgroundColor), nameof(preferences.BackgroundColor))]
		public void SetBackgroundColor()
		{
			string flowsheetColor = Flowsheet.CanvasBackgroundColor;
			string preferenceColor = preferences?.BackgroundColor;

			// The flowsheet's own colour wins when non-empty; otherwise the preference applies. A
			// flowsheet colour of "" with a preference of "#FFFFFF" gives "#FFFFFF".
			BackgroundColor = string.IsNullOrEmpty(flowsheetColor) ? preferenceColor : flowsheetColor;
			SetDiagramControlPageBackground();
		}

		public void ChangeBackgroundColor(string appliedSelectedColor)
		{
			// Only a server update is requested here; BackgroundColor itself is not assigned.
			Flowsheet.UpdateValueOnServer(nameof(Flowsheet.CanvasBackgroundColor), appliedSelectedColor);
		}

		public bool IsCtrlKeyPressed()
		{
			return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
		}

		public bool IsShiftKeyPressed()
		{
			return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
		}

		private void SetDiagramControlPageBackground()
		{
			// With no colour, the current page background is left untouched.
			if (string.IsNullOrEmpty(BackgroundColor))
			{
				// No user preferences or background color defined
				return;
			}

			BrushConverter c = new BrushConverter();
			SolidColorBrush foreground = (SolidColorBrush)c.ConvertFromString(BackgroundColor);
			// Freezing makes the brush immutable, letting WPF share it without tracking changes.
			if (foreground != null && foreground.CanFreeze)
			{
				foreground.Freeze();
			}
			diagramControl.PageSettings.PageBackground = foreground;
		}

		public void SimulationChanged()
		{
			foreach (var plugin in Plugins.OfType<IPluginSimEditorEvent>())
			{
				plugin.SimulationChanged();
			}
		}

		public IEnumerable<IBaseViewModel> GetSelectedConnectors()
		{
			// Selected items that are not IBaseViewModel are silently dropped.
			return diagramControl.SelectedItems.Connectors.Cast<object>().OfType<IBaseViewModel>();
		}

		public IEnumerable<IBaseViewModel> GetSelectedNodes()
		{
			return diagramControl.SelectedItems.Nodes.Cast<object>().OfType<IBaseViewModel>();
		}

		public IEnumerable<IBaseViewModel> GetSelectedItems()
		{
			return GetSelectedNodes().Concat(GetSelectedConnectors());
		}

		public void ReduceDetails(bool reduceRequired)
		{
			AreDetailsReduce = reduceRequired;
			// Reduced detail turns bridging off and disables shadows. Full detail re-enables
			// shadows, but restores bridging only when the user preference asks for it.
			if (AreDetailsReduce)
			{
				diagramControl.Constraints &= ~GraphConstraints.Bridging;
				diagramControl.Constraints |= GraphConstraints.DisableShadow;
			}
			else
			{
				if (preferences.IsBridgingChecked)
				{
					diagramControl.Constraints |= GraphConstraints.Bridging;
				}
				diagramControl.Constraints &= ~GraphConstraints.DisableShadow;
			}
		}

		private void RemoveDefaultCommands()
		{
			// The filter matches only a modifier of exactly Control, so Ctrl+Shift gestures are
			// kept. Matching built-in commands are removed so the diagram control no longer
			// handles those keys.
			var defaultCommands =
				diagramControl.CommandManager.Commands.Where(
					cmd =>
					{
						var gesture = cmd.Gesture;
						return gesture?.KeyModifiers == ModifierKeys.Control &&
						       (gesture.Key == Key.C ||
						        gesture.Key == Key.D ||
						        gesture.Key == Key.D1 ||
						        gesture.Key == Key.D2 ||
						        gesture.Key == Key.D3 ||
						        gesture.Key == Key.D5 ||
						        gesture.Key == Key.D6 ||
						        gesture.Key == Key.D8 ||
						        gesture.Key == Key.D9 ||
						        gesture.Key == Key.G ||
						        gesture.Key == Key.H ||
						        gesture.Key == Key.J ||
						        gesture.Key == Key.V ||
						        gesture.Key == Key.X);
					});

			// ToList materialises the lazy query first, since removing from the collection while
			// it is being enumerated would throw.
			foreach (var cmd in defaultCommands.ToList())
			{
				diagramControl.CommandManager.Commands.Remove(cmd);
			}
		}
		private void ClearCommands()
		{
			UndoCommand = null;
			RedoCommand = null;
			RemoveHandlersOnSimCloseCommand = null;
		}

		#region Disposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached first, so no notification reaches a half torn-down object.
				// Plugins are disposed before nodes and connectors are cleaned up.
				DisposePropertyChanged();
				DisposeLevelOfDetails();
				DisposePlugins();
				DisposeNodesAndConnectors();
				ClearCommands();
				ResourceDictionary = null;
				Flowsheet = null;
				navigationService = null;
			}
		}



		private void DisposeLevelOfDetails()
		{
			objectSupportingDetails.Clear();
			diagramControl.Info.ViewPortChangedEvent -= ZoomFactorChanged;
		}

		private void DisposeNodesAndConnectors()
		{
			// Copies are taken because the live collections are cleared and nulled before
			// PostCleanUp runs. Both passes handle connectors before nodes.
			List<INode> tempNodes = new List<INode>(Nodes);
			List<IConnector> tempConnectors = new List<IConnector>(Connectors);

			PreCleanUp(tempConnectors, tempNodes);

			Connectors.Clear();
			Connectors = null;

			Nodes.Clear();
			Nodes = null;

			PostCleanUp(tempConnectors, tempNodes);
		}

		private void DisposePropertyChanged()
		{
			PropertyChangedEventManager.RemoveHandler(preferences, GenericPropertyChanged, string.Empty);
			PropertyChangedEventManager.RemoveHandler(Flowsheet, GenericPropertyChanged, string.Empty);

			if (GraphicalFlowsheet != null)
			{
				PropertyChangedEventManager.RemoveHandler(GraphicalFlowsheet, GenericPropertyChanged, string.Empty);
			}
		}

		private void DisposePlugins()
		{
			// Plugins are disposed in the reverse of their initialisation order;
			// Enumerable.Reverse yields a reversed sequence without reordering the list.
			foreach (var plugin in Plugins.Reverse())
			{
				plugin.Dispose();
			}
			Plugins = null;
		}

		#endregion

		public void SelectAndFocus(ISimObject simObject)
		{
			ClearSelection();
			// Nodes are searched before connectors, matching either the sim object or the
			// graphical object. If nothing matches, the selection simply stays cleared.
			var item = Nodes.OfType<IBaseViewModel>().FirstOrDefault(a => Equals(a.SimObject, simObject) || Equals(a.GraphicalObject, simObject)) ??
								 Connectors.OfType<IBaseViewModel>().FirstOrDefault(a => Equals(a.SimObject, simObject) || Equals(a.GraphicalObject, simObject));

			IGroupable groupable = item as IGroupable;
			if (groupable != null)
			{
				diagramControl.SelectAndFocus(groupable);
			}
		}

		private void ClearSelection()
		{
			var selectedItems = GetSelectedItems().ToList();
			// The foreach casts each item to IGroupable, so a selected view model that does not
			// implement it throws InvalidCastException.
			foreach (IGroupable item in selectedItems)
			{
				item.IsSelected = false;
			}
		}

		private static void PostCleanUp(IEnumerable<IConnector> tempConnectors, IEnumerable<INode> tempNodes)
		{
			foreach (IBaseViewModel item in tempConnectors.OfType<IBaseViewModel>())
			{
				item.PostCleanUp();
			}

			foreach (IBaseViewModel item in tempNodes.OfType<IBaseViewModel>())
			{
				item.PostCleanUp();
			}
		}

		private static void PreCleanUp(IEnumerable<IConnector> tempConnectors, IEnumerable<INode> tempNodes)
		{
			foreach (IBaseViewModel item in tempConnectors.OfType<IBaseViewModel>())
			{
				item.CleanUp();
			}

			foreach (IBaseViewModel item in tempNodes.OfType<IBaseViewModel>())
			{
				item.CleanUp();

			}
		}

		/// <summary>
		/// Handles all ISimulationUndoRedo methods that use a server
		/// </summary>
		/// <param name="isUndoNotRedo">should we undo or redo</param>
		private async Task UndoRedo(bool isUndoNotRedo)
		{
			// Pending writes are flushed before the undo or redo, so the server acts on state that
			// includes them. This requires an IServerMonitoring plugin to be present.
			await GetPlugin<IServerMonitoring>().Writer.Flush();

			await Flowsheet.Sim.UndoRedoSimulation(isUndoNotRedo);
		}

		public class EmptyObservableCollection<T> : ObservableCollection<T> where T : class
		{
			/// <summary>
			/// The empty accessors drop every subscription. Items can still be added, but no
			/// observer is ever told.
			/// </summary>
			public override event NotifyCollectionChangedEventHandler CollectionChanged
			{
				add { }
				remove { }
			}

			protected override event PropertyChangedEventHandler PropertyChanged
			{
				add { }
				remove { }
			}
		}
	}
}
