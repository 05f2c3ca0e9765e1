/*
 * Coordinates the docking panes of one shared XamDockManager. Pane managers imported through MEF
 * are kept by metadata name, and simple panes imported as user controls are wrapped in content
 * panes and placed into split panes once imports are satisfied. Showing a typed pane either
 * reactivates an existing pane or builds its layout, adds its split pane and hooks its Closed
 * event and its sim object's CleanupCalled event. Closing a pane, deleting a sim object, or
 * removing panes by name or type all lead to RemovePane. RemovePane lets the manager drop the
 * pane, rebuilds the enclosing split pane from its remaining content panes, and detaches the
 * handlers kept in the two handler maps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Telemetry;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using static SimCentral.Client.Shared.Utilities.DefaultLayouts;
using SimCentral.Client.Shell.Properties;
using SimCentral.Client.ViewModel.ModelEditor;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// Exported with shared creation policy, so the container hands every importer the same
    /// instance and therefore the same handler maps and imported pane list.
    /// </summary>
    [Export(typeof(ISharedPaneManagerServices))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SharedPaneManagerService : ISharedPaneManagerServices, IPartImportsSatisfiedNotification
    {
        private readonly XamDockManager mainDockManager;
        private readonly IHelpUtilities helpUtilities;
        private readonly ITelemetryService telemetryService;
        /// <summary>
        /// Lambdas are stored per content pane because an event can only be unsubscribed with the
        /// same delegate instance that was added; an entry lives from SubscribePaneEvent until
        /// UnRegisterPaneEvents.
        /// </summary>
        private readonly Dictionary<ContentPane, EventHandler<PaneClosedEventArgs>> closedHandlers = new Dictionary<ContentPane, EventHandler<PaneClosedEventArgs>>();
        /// <summary>
        /// Holds the CleanupCalled handler only for panes whose sim object had a Sim when
        /// subscribed; detaching it needs the sim object it was attached to, so RemovePane resolves
        /// that object first.
        /// </summary>
        private readonly Dictionary<ContentPane, EventHandler> cleanupHandlers = new Dictionary<ContentPane, EventHandler>();

        /// <summary>
        /// Keyed by each imported pane manager's metadata Name; GetPane and the broadcast methods
        /// read it, and the key "PropertyInspector" is looked up directly when relocating document
        /// panes.
        /// </summary>
        public IDictionary<string, IBasePane> Panes { get; private set; }

        /// <summary>
        /// Content panes built in OnImportsSatisfied, kept so they can be hidden together when no
        /// simulation is active.
        /// </summary>
        private readonly List<ContentPane> importedPanes = new List<ContentPane>();

        [ImportingConstructor]
        public SharedPaneManagerService(XamDockManager docManager, IClientDataModel clientDataModel,
            [ImportMany] IEnumerable<Lazy<IBasePane, IBasePaneMetadata>> basePanes, IHelpUtilities helpUtilities,
            [Import(AllowDefault = true)] ITelemetryService telemetryService)
        {
            this.mainDockManager = docManager;
            this.helpUtilities = helpUtilities;
            this.telemetryService = telemetryService;
            // The service stays subscribed for its lifetime, so it reacts whenever the active
            // simulation is cleared.
            clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;
            // Reading Value creates every pane manager at construction; ToDictionary throws
            // ArgumentException if two managers share a metadata Name.
            this.Panes = basePanes.ToDictionary(d => d.Metadata.Name, d => d.Value);
        }

        public XamDockManager GetMainViewDocManager()
        {
            return this.mainDockManager;
        }

        public void SettingLastActivatedLayout(string layoutFilePath)
        {
            foreach (var pane in this.Panes.Values)
            {
                pane.SettingLastActivatedLayout(layoutFilePath);
            }
        }


        public void UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(string layoutFilePath)
        {
            foreach (var pane in this.Panes.Values)
            {
                pane.UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(layoutFilePath);
            }
        }

        public void ClearWindowPanesOnDelete(ISimulation sim)
        {
            // Each manager is paired with an array of its content panes whose sim object belongs
            // to the deleted simulation, matched by ObjectId; panes whose sim object has no Sim
            // are skipped. ToArray fixes each list before any of its panes is removed.
            var paneInformation =
                this.Panes.Values.Select(_ =>
                    (Pane: _, PaneList: _.GetAllPanes().Where(contentPane =>
                    {
                        var obj = _.GetSimObjectFromPane(contentPane);
                        return obj.Sim != null && obj.Sim.ObjectId == sim.ObjectId;
                    }).ToArray()));

            foreach (var (pane, paneCollection) in paneInformation)
            {
                // CleanupBeforeRemove runs for every pane manager, even one with no matching
                // panes, and before its panes are removed; the null sim object passed next makes
                // RemovePane resolve each pane's own sim object.
                pane.CleanupBeforeRemove(sim);
                this.RemovePaneFromPaneCollection(paneCollection, pane, null);
            }
        }

        public void SaveDockManagerSettings(string layoutFilePath)
        {
            this.SaveLayout(layoutFilePath);
        }

        private void SaveLayout(string layoutFilePath)
        {
            // GetDirectoryName gives an empty or null result for a bare file name or a root path,
            // so a directory is only created when the path actually names one.
            var dirName = Path.GetDirectoryName(layoutFilePath);
            if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            // FileMode.Create truncates an existing layout file, so each save fully replaces the
            // previous one; the stream is disposed even if SaveLayout throws.
            using (Stream stream = new FileStream(layoutFilePath, FileMode.Create))
            {
                this.mainDockManager.SaveLayout(stream);
            }
        }


        public void ShowPane(string paneType, ISimObject selectedSimObject, bool switchViewFlag = false,
            IDictionary<string, string> extendedData = null)
        {
            // The help type is served by the help utilities instead of a pane manager, so it needs
            // no entry in Panes.
            if (paneType == "ModelHelp")
            {
                this.helpUtilities.DisplayHelp(selectedSimObject);
                return;
            }

            var pane = this.GetPane(paneType);
            // When the manager reports that it activated an existing pane, the method stops here,
            // so no second layout, split pane or handler is created.
            if (pane.ActivatePane(selectedSimObject, switchViewFlag, extendedData))
                return;

            // Order matters: the split pane enters the dock manager before the events are hooked
            // and before OpenPane fills the content pane; a split pane whose name is already
            // present is not added again.
            var paneLayout = pane.CreatePane(selectedSimObject, switchViewFlag);
            this.AddPaneIntoDocManager(paneLayout.SplitPaneView);
            this.SubscribePaneEvent(pane, selectedSimObject, paneLayout.ContentPaneView);
            pane.OpenPane(paneLayout.ContentPaneView, selectedSimObject, switchViewFlag, extendedData);
        }

        internal void SubscribePaneEvent(IBasePane pane, ISimObject selectedSimObject, ContentPane contentPaneView)
        {
            // The closed handler and cleanup handler are kept per content pane so each pane's own
            // delegates can be unsubscribed later.
            EventHandler<PaneClosedEventArgs> contentPaneViewOnClosed = (_, args) => { this.ContentPaneClosedEvent(pane, args); };
            this.closedHandlers[contentPaneView] = contentPaneViewOnClosed;
            contentPaneView.Closed += contentPaneViewOnClosed;
            // The CleanupCalled hook is added only when the pane's sim object carries a Sim; other
            // panes are watched through Closed alone.
            if ((pane.GetSimObjectFromPane(contentPaneView)).Sim != null)
            {
                // The handler captures the pane manager so that CleanupCalled routes back to it.
                EventHandler selectedSimObjectOnCleanupCalled = (sender, _) => { this.CleanupCalledHandler(sender, pane); };
                this.cleanupHandlers[contentPaneView] = selectedSimObjectOnCleanupCalled;
                selectedSimObject.CleanupCalled += selectedSimObjectOnCleanupCalled;
            }
        }

        private void CleanupCalledHandler(object sender, IBasePane pane)
        {
            // The sender of CleanupCalled is the sim object the handler was attached to in
            // SubscribePaneEvent.
            var selectedSimObject = (ISimObject)sender;
            this.ClearPaneContentOnDeleteModel(selectedSimObject, pane);
        }

        public void ClearPaneContentOnDeleteModel(ISimObject simObject, IBasePane pane)
        {
            simObject.ThrowIfNullArgument(nameof(simObject));

            // Panes are collected before CleanupBeforeRemove runs, and the sim object is passed on
            // so RemovePane can detach the CleanupCalled handler from it.
            var paneCollection = pane.GetPanesForSimObject(simObject);
            pane.CleanupBeforeRemove(simObject);

            foreach (var contentPane in paneCollection)
            {
                this.RemovePane(pane, contentPane, simObject);
            }
        }

        private void ContentPaneClosedEvent(IBasePane basePane, PaneClosedEventArgs e)
        {
            // The Closed args carry the closed content pane as OriginalSource; the null sim object
            // makes RemovePane look it up from the pane.
            var contentPane = e.OriginalSource as ContentPane;
            AssertUtilities.IsNotNull(contentPane);
            this.RemovePane(basePane, contentPane, null);
        }

        private void RemovePane(IBasePane basePane, ContentPane contentPane, ISimObject selectedSimObject)
        {
            // Callers that close panes by name, by type or through the UI pass null, so the sim
            // object is recovered from the pane; it is needed only to detach CleanupCalled.
            if (selectedSimObject == null)
            {
                selectedSimObject = basePane.GetSimObjectFromPane(contentPane);
            }

            // Steps run in this order: the manager drops the pane, the enclosing split pane is
            // recorded and rebuilt, the pane is closed or hidden, and finally both handlers are
            // detached and their map entries dropped.
            basePane.RemovePane(contentPane);

            if (this.CanRemovePaneFromDockManager(contentPane, basePane.GetLayoutHelper()))
            {
                this.RemovePaneFromDocManager(contentPane.Name, basePane.GetLayoutHelper());
            }

            basePane.CloseOrHidePane(contentPane);

            this.UnRegisterPaneEvents(contentPane, selectedSimObject);
        }

        /// <summary>
        /// Records the last active pane location in the layout helper as a side effect whenever the
        /// split pane is found; it returns false only when no top-level split pane carries the
        /// derived name.
        /// </summary>
        private bool CanRemovePaneFromDockManager(IFrameworkInputElement pane, IPersistenceLayoutHelper helper)
        {
            var removePaneFromDocManager = false;
            var splitPane = this.GetSplitPaneByName(pane.Name, helper.DefaultPanePrefix, helper.DefaultSplitPanePrefix);
            if (splitPane != null)
            {
                var layoutContext = helper.LayoutContext;
                var lastActivePaneLocation = layoutContext.PaneWindowLocation;
                helper.SaveLastActivePaneLocation(splitPane, pane.Name, lastActivePaneLocation);
                removePaneFromDocManager = true;
            }

            return removePaneFromDocManager;
        }

        private SplitPane GetSplitPaneByName(string name, string defaultPanePrefix, string defaultSplitPanePrefix)
        {
            //Gets the split pane which contains the active content pane to be closed.
            var splitPaneName = name.Replace(defaultPanePrefix, defaultSplitPanePrefix);
            // String.Replace changes every occurrence of the pane prefix; for example, with
            // prefixes "Content" and "Split", a pane named "Content3" maps to "Split3". Only
            // top-level dock manager panes are searched, so nested split panes are never returned.
            return this.mainDockManager.Panes.FirstOrDefault(pane => pane.Name == splitPaneName);
        }

        protected internal void RemovePaneFromDocManager(string name, IPersistenceLayoutHelper layoutHelper)
        {
            // The split pane must exist, since its size is read without a null check; RemovePane
            // ensures this by calling CanRemovePaneFromDockManager first.
            var splitPane = this.GetSplitPaneByName(name, layoutHelper.DefaultPanePrefix,
                layoutHelper.DefaultSplitPanePrefix);

            // ActualHeight and ActualWidth are zero when the split pane has not been laid out; the
            // default floating size is used then, so rebuilt floating panes are not zero-sized.
            var paneHeight = splitPane.ActualHeight > 0.0
                ? splitPane.ActualHeight
                : DefaultLayout.DefaultFloatingSize.Height;
            var paneWidth = splitPane.ActualWidth > 0.0
                ? splitPane.ActualWidth
                : DefaultLayout.DefaultFloatingSize.Width;
            // The floating location is read before the split pane is removed and may be null when
            // none was set; size and location are handed to every rebuilt pane.
            var paneLocation = XamDockManager.GetFloatingLocation(splitPane);

            //Remove the split pane and its content panes, then re-add the remaining content panes.
            this.mainDockManager.Panes.Remove(splitPane);
            // GetContentPanes clears each nested tab group and split pane, and splitPane.Panes is
            // cleared next, so every surviving content pane has no parent before it is added
            // elsewhere, as a WPF element can belong to only one parent.
            var filteredPanes = GetContentPanes(name, splitPane);

            splitPane.Panes.Clear();
            // For example, a split pane holding A, the closed B, and a tab group with C ends with
            // A and C each placed in an existing split pane of their derived name or in a new
            // floating one at the captured size and location.
            foreach (var cPane in filteredPanes)
            {
                this.AddContentPaneToSplitPane(layoutHelper, cPane, splitPane, paneWidth, paneHeight, paneLocation);
            }
        }

        private static IEnumerable<ContentPane> GetContentPanes(string name, SplitPane splitPane)
        {
            // Collection order is direct content panes, then those in tab groups, then those in
            // nested split panes, depth-first; the pane called name is dropped at every level, and
            // children of any other type are ignored.
            var tabPanes = splitPane.Panes.OfType<TabGroupPane>();
            var splitPanes = splitPane.Panes.OfType<SplitPane>();
            var filteredPanes = splitPane.Panes.OfType<ContentPane>()
                .Where(item => item.Name != name)
                .ToList();
            filteredPanes.AddRange(GetTabGroupContentPanes(name, tabPanes));
            filteredPanes.AddRange(GetSplitContentPanes(name, splitPanes));
            return filteredPanes;
        }

        private static IEnumerable<ContentPane> GetTabGroupContentPanes(string name, IEnumerable<TabGroupPane> tabGroupPanes)
        {
            var contentInTabPane = new List<ContentPane>();
            foreach (var tabPane in tabGroupPanes)
            {
                // ToList materializes the matches before Items.Clear detaches all items, including
                // the closing one, from the tab group.
                contentInTabPane.AddRange(tabPane.Items.OfType<ContentPane>()
                    .Where(item => item.Name != name).ToList());
                tabPane.Items.Clear();
            }
            return contentInTabPane;
        }
        private static IEnumerable<ContentPane> GetSplitContentPanes(string name, IEnumerable<SplitPane> splitPanes)
        {
            var contentInSplitPane = new List<ContentPane>();
            foreach (var split in splitPanes)
            {
                // Recursion collects a nested split pane's content before clearing it, so panes
                // several levels deep are reached; it stops at split panes with no nested split
                // panes.
                contentInSplitPane.AddRange(GetContentPanes(name, split));
                split.Panes.Clear();
            }
            return contentInSplitPane;
        }

        private void AddContentPaneToSplitPane(IPersistenceLayoutHelper layoutHelper, ContentPane cPane, SplitPane splitPane, double paneWidth, double paneHeight, Point? paneLocation)
        {
            var helper = this.GetLayoutHelperByPaneType(cPane, layoutHelper);
            // The split pane just removed from the dock manager can no longer match here, so the
            // pane lands either in another existing split pane of its derived name or in a new
            // floating one.
            var pane = this.GetSplitPaneByName(cPane.Name, helper.DefaultPanePrefix, helper.DefaultSplitPanePrefix);
            if (pane != null)
            {
                pane.Panes.Add(cPane);
                return;
            }
            this.AddSplitPaneIfNotExist(cPane, splitPane, paneWidth, paneHeight, paneLocation);
        }

        /// <summary>The layout helper of the pane manager holding the pane, else the given one.</summary>
        private IPersistenceLayoutHelper GetLayoutHelperByPaneType(ContentPane cPane, IPersistenceLayoutHelper layoutHelper)
        {
            // FirstOrDefault takes the first manager, in dictionary order, that reports holding
            // the pane.
            return this.Panes.Values.FirstOrDefault(pane => pane.HasPane(cPane))?.GetLayoutHelper() ?? layoutHelper;
        }

        private void AddSplitPaneIfNotExist(ContentPane cPane, SplitPane splitPane, double paneWidth, double paneHeight, Point? paneLocation)
        {
            var mainSplitPane = new SplitPane();
            // A non-null Tag is cast to the simple-pane metadata, and the cast throws for any
            // other Tag type; such panes get their declared size, initial location and automation
            // id, while others get the measured size and a dockable floating location.
            if (cPane.Tag != null)
            {
                var exportMetaData = (IExportSimplePaneMetadata)cPane.Tag;
                XamDockManager.SetFloatingSize(mainSplitPane, new Size(exportMetaData.DefaultWidth, exportMetaData.DefaultHeight));
                XamDockManager.SetInitialLocation(mainSplitPane, exportMetaData.InitialPaneLocation);
                AutomationProperties.SetAutomationId(mainSplitPane, exportMetaData.Name);
            }
            else
            {
                XamDockManager.SetFloatingSize(mainSplitPane, new Size(paneWidth, paneHeight));
                XamDockManager.SetInitialLocation(mainSplitPane, InitialPaneLocation.DockableFloating);
            }
            // The captured floating location is applied in both branches and may be null.
            XamDockManager.SetFloatingLocation(mainSplitPane, paneLocation);
            mainSplitPane.Panes.Add(cPane);
            this.mainDockManager.Panes.Add(mainSplitPane);
        }

        private void UnRegisterPaneEvents(ContentPane contentPane, ISimObject selectedSimObject)
        {
            // Only when the sim object is known is the CleanupCalled handler detached and its
            // entry dropped; with null, that entry stays in the map.
            if (selectedSimObject != null)
            {
                if (this.cleanupHandlers.TryGetValue(contentPane, out var cleanupHandler))
                    selectedSimObject.CleanupCalled -= cleanupHandler;
                this.cleanupHandlers.Remove(contentPane);
            }

            // The Closed handler is detached whenever one was recorded, so the pane keeps no
            // delegate pointing back to this service.
            if (this.closedHandlers.TryGetValue(contentPane, out var closedHandler))
            {
                contentPane.Closed -= closedHandler;
                this.closedHandlers.Remove(contentPane);
            }
        }

        public void InitializeFloatingPane(string paneType, DependencyObject containerPane)
        {
            var layoutContext = this.GetPane(paneType).GetLayoutHelper().LayoutContext;

            // Only panes whose layout context has no location yet or is FloatingOnly are
            // positioned here; any other location returns unchanged.
            if (layoutContext.PaneWindowLocation != null &&
                layoutContext.PaneWindowLocation != PaneLocation.FloatingOnly)
                return;

            PaneManagerUtilities.SetPaneLocationIntoDocManager(containerPane, layoutContext);

            // The context is advanced only after this pane has been placed, so the current layout
            // applies to this pane.
            layoutContext.SetNextPaneLayout();
        }

        public void RemovePanesForDeletedSimObject(string paneType, ISimObject simObject)
        {
            simObject.ThrowIfNullArgument(nameof(simObject));

            var pane = this.GetPane(paneType);

            //See if any panes in this Pane Manager are associated with this object
            var paneCollection = pane.GetPanesForSimObject(simObject);

            // As in ClearPaneContentOnDeleteModel, the panes are gathered before
            // CleanupBeforeRemove, and the sim object is passed through so its CleanupCalled
            // handlers are detached.
            pane.CleanupBeforeRemove(simObject);

            //Remove all these panes
            this.RemovePaneFromPaneCollection(paneCollection, pane, simObject);
        }

        private void RemovePaneFromPaneCollection(IReadOnlyCollection<ContentPane> paneCollection, IBasePane pane, ISimObject simObject)
        {
            // Each pane goes through RemovePane, so the dock layout and the handler maps stay in
            // step with the manager.
            foreach (var contentPane in paneCollection)
            {
                this.RemovePane(pane, contentPane, simObject);
            }
        }

        public void RemovePanesByName(string paneType, string name)
        {
            var pane = this.GetPane(paneType);

            //See if any panes in this Pane Manager have this name
            var panes = pane.GetPanesByName(name);

            //Remove all these panes
            this.RemovePaneFromPaneCollection(panes, pane, null);
        }

        public void RemoveAllPanes(string paneType)
        {
            var pane = this.GetPane(paneType);

            //Get all panes of this Pane Manager
            var panes = pane.GetAllPanes();

            //Remove all these panes
            this.RemovePaneFromPaneCollection(panes, pane, null);
        }

        private void AddPaneIntoDocManager(SplitPane floatingPane)
        {
            // Split panes are matched by Name, so a pane type whose split pane is already docked
            // is not added a second time.
            if (this.mainDockManager.Panes.All(pane => pane.Name != floatingPane.Name))
                this.mainDockManager.Panes.Add(floatingPane);
        }

        public IBasePane GetPane(string paneType)
        {
            // Returns null for an unknown type; callers such as ShowPane and
            // InitializeFloatingPane call into the result directly, so the type must be
            // registered.
            return this.Panes.TryGetValue(paneType, out var pane) ? pane : null;
        }

        public void UpdateContentPaneLocationInDocManager(ContentPane contentPane)
        {
            // Only panes in the document area are moved. A pane directly inside a split pane is
            // lifted into a new dockable floating split pane. Any other parent is handled by the
            // tab group extension with the PropertyInspector manager's layout helper, so that key
            // must be in Panes.
            if (contentPane.PaneLocation != PaneLocation.Document)
                return;

            if (!this.ChangeContentPaneParentLocationFromSplitPane(contentPane))
                contentPane.ChangeParentLocationFromTabGroupPane(this.mainDockManager, this.Panes["PropertyInspector"].GetLayoutHelper());
        }

        private bool ChangeContentPaneParentLocationFromSplitPane(FrameworkElement contentPane)
        {
            // Returns false without changes when the parent is not a split pane, which hands the
            // pane to the tab group path.
            if (!(contentPane.Parent is SplitPane splitPane))
                return false;

            // The pane is removed from its old split pane before being added to the new one, as a
            // WPF element can have only one parent; the emptied old split pane stays in place.
            splitPane.Panes.Remove(contentPane);
            var newFloatingPane = new SplitPane();
            XamDockManager.SetInitialLocation(newFloatingPane, InitialPaneLocation.DockableFloating);
            newFloatingPane.Panes.Add(contentPane);
            this.mainDockManager.Panes.Add(newFloatingPane);
            return true;
        }

        public void SetNextPaneLayout(string paneType)
        {
            var layoutContext = this.GetPane(paneType).GetLayoutHelper().LayoutContext;
            // The context may be null here, unlike InitializeFloatingPane, where it is used
            // directly.
            layoutContext?.SetNextPaneLayout();
        }

        public void ActivatePane(string splitPaneName, string contentPaneName)
        {
            //Get split pane which has the active pane.
            var splitPane = this.mainDockManager.Panes.FirstOrDefault(t => t.Name == splitPaneName);

            //Gets the content pane from the split pane.
            var contentPane = (ContentPane)splitPane?.Panes.FirstOrDefault(
                t => t.Name.Equals(contentPaneName, StringComparison.Ordinal));

            //Active the content pane
            contentPane?.Activate();
        }

        /// <summary>
        /// Filled by MEF from parts exported under the "ExportSimplePane" contract before
        /// OnImportsSatisfied runs.
        /// </summary>
        [ImportMany("ExportSimplePane")]
        public IEnumerable<Lazy<UserControl, IExportSimplePaneMetadata>> SimplePanes { get; set; }

        public ISimplePaneViewModel ShowPane(string name)
        {
            // Unlike the typed ShowPane, this searches the existing dock layout by name and
            // creates nothing; it returns null when no pane matches or its content's DataContext
            // is not an ISimplePaneViewModel.
            var pane = PaneManagerUtilities.FindPane<ContentPane>(this.mainDockManager.Panes, d => d.Name == name);

            if (pane != null)
            {
                pane.Visibility = Visibility.Visible;
                pane.Activate();
                // The telemetry import allows a default, so the service may be null and is only
                // called when present.
                telemetryService?.TrackView(name + ".show");
                return (pane.Content as Control)?.DataContext as ISimplePaneViewModel;
            }

            return null;
        }

        public void OnImportsSatisfied()
        {
            // Panes are processed in import order. A pane with a ParentSplitPane is added to a
            // split pane found by name in the dock manager at that moment, so that parent must
            // already be there.
            foreach (var simplePane in this.SimplePanes)
            {
                // add new docking pane in the pane Manager container.
                var contentPane = this.CreateContentPane(simplePane);

                SetupPaneClosingEvent(contentPane);

                this.importedPanes.Add(contentPane);

                if (simplePane.Metadata.ParentSplitPane.IsNullOrEmpty())
                {
                    this.CreateAndAddSplitPaneToDockManager(simplePane, contentPane);
                }
                else
                {
                    this.AddCanvasPane(simplePane, contentPane);
                }
            }
        }

        private void AddCanvasPane(Lazy<UserControl, IExportSimplePaneMetadata> simplePane, ContentPane contentPane)
        {
            // The parent is matched by ordinal name and must exist, because its Panes collection
            // is used without a null check.
            var parentPaneName = simplePane.Metadata.ParentSplitPane;
            var parentPane = this.FindSplitPane(parentPaneName);
            parentPane.Panes.Add(contentPane);
        }

        private SplitPane FindSplitPane(string parentSplitPaneName)
        {
            return PaneManagerUtilities.FindSplitPane(this.mainDockManager.Panes,
                d => d.Name.Equals(parentSplitPaneName, StringComparison.Ordinal));
        }

        private static void SetupPaneClosingEvent(ContentPane contentPane)
        {
            // On Closing, the view model's PaneClosing command runs with a null parameter. Content
            // that is not a ContentControl makes the cast throw, and a DataContext that is not an
            // ISimplePaneViewModel is skipped. This handler is never removed.
            contentPane.Closing += (sender, _) =>
                (((ContentControl)((ContentPane)sender).Content).DataContext as ISimplePaneViewModel)?.PaneClosing
                    .Execute(null);
        }

        private void CreateAndAddSplitPaneToDockManager(Lazy<UserControl, IExportSimplePaneMetadata> simplePane, ContentPane contentPane)
        {
            var splitPane = new SplitPane();

            // FloatingOnly always gets location and size. DockableFloating gets a location, gets a
            // size only when both defaults are positive, and may dock. Any other location sets
            // docked Width and Height separately, each only when positive, so a zero keeps the
            // automatic size.
            if (simplePane.Metadata.InitialPaneLocation == InitialPaneLocation.FloatingOnly)
            {
                this.SetFloatingLocation(simplePane, splitPane);
                this.SetFloatingSize(simplePane, splitPane);
            }
            else if (simplePane.Metadata.InitialPaneLocation == InitialPaneLocation.DockableFloating)
            {
                this.SetFloatingLocation(simplePane, splitPane);

                if (simplePane.Metadata.DefaultWidth > 0 && simplePane.Metadata.DefaultHeight > 0)
                {
                    this.SetFloatingSize(simplePane, splitPane);
                }

                contentPane.AllowDockingFloating = true;
            }
            else
            {
                if (simplePane.Metadata.DefaultWidth > 0)
                    splitPane.Width = simplePane.Metadata.DefaultWidth;
                if (simplePane.Metadata.DefaultHeight > 0)
                    splitPane.Height = simplePane.Metadata.DefaultHeight;
            }

            // The automation id and initial location are set in every case before the content pane
            // is added and the split pane enters the dock manager.
            AutomationProperties.SetAutomationId(splitPane, simplePane.Metadata.Name);
            this.SetInitialLocation(simplePane, splitPane);

            splitPane.Panes.Add(contentPane);

            this.mainDockManager.Panes.Add(splitPane);
        }

        private void ClientDataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to no active simulation has an effect; the value is reread from
            // ServerFactory rather than from the sender, and a newly set simulation leaves
            // imported panes as they are.
            if (e.PropertyName == "ActiveSimulation")
            {
                if (ServerFactory.ClientDataModel.ActiveSimulation == null)
                    this.HideAllImportedPanes();
            }
        }

        public void HidePane(string name)
        {
            // Nothing happens, and nothing is tracked, when no pane has the name or it is already
            // hidden. Collapsed keeps the pane in the layout, so ShowPane by name can make it
            // visible again.
            if (!this.IsPaneVisible(name, out var pane) || pane == null)
                return;

            this.telemetryService?.TrackView(name + ".hide");
            pane.Visibility = Visibility.Collapsed;
        }

        private bool IsPaneVisible(string name, out ContentPane pane)
        {
            // The out pane is set whenever a pane with that name exists, even when it is hidden.
            pane = PaneManagerUtilities.FindPane<ContentPane>(this.mainDockManager.Panes, d => d.Name == name);
            return pane != null && pane.Visibility == Visibility.Visible;
        }

        public bool IsPaneVisible(string name)
        {
            return this.IsPaneVisible(name, out _);
        }

        public void HideAllImportedPanes()
        {
            foreach (ContentPane contentPane in this.ImportPanesPartOfLayout())
            {
                contentPane.Visibility = Visibility.Collapsed;
            }
        }

        private IEnumerable<ContentPane> ImportPanesPartOfLayout()
        {
            // Every imported pane's Tag must hold its simple-pane metadata, because the direct
            // cast throws otherwise; panes flagged NotPartOfLayout are left visible when all are
            // hidden.
            return this.importedPanes.Where(d => !((IExportSimplePaneMetadata)d.Tag).NotPartOfLayout);
        }
    }
}
