/*
 * Manages a set of docked content panes for one kind of simulation object, from opening and
 * activation through removal, and keeps the dock manager's saved layout file in step with them.
 * Subclasses supply the view, its data context and the pane lookup; this base keeps OpenPanes, a
 * per-object PropertyChanged handler map and a layout helper whose LayoutContext records where the
 * last active pane lived. OpenPane adds the pane and may reload the saved layout before activating
 * it; RemovePane cleans up the data context, rewrites and saves the layout when the last active
 * pane was docked, then detaches handlers. The dock manager's ActivePaneChanged handler is
 * attached with the first open pane and detached when none remain.
 */
namespace SimCentral.Client.Shell.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;
    using DataServices.Interfaces;
    using Infragistics.Windows.DockManager;
    using IUIServices;
    using IUIServices.UILayout;
    using Properties;
    using Shared.Utilities;

    using Utilities = Ixvoto.Utilities.Utilities;

    public abstract partial class BasePane : IBasePane
    {
        /// <summary>
        /// Keyed by (TopObjectId, ObjectId) so UnRegisterPaneEvents can remove the exact delegate
        /// instance that SubscribeEvents attached.
        /// </summary>
        private readonly Dictionary<(long, long), PropertyChangedEventHandler> eventHandlerDictionary =
            new Dictionary<(long, long), PropertyChangedEventHandler>();

        protected readonly Collection<ContentPane> OpenPanes = new Collection<ContentPane>();

        protected readonly string LayoutPath = Path.Combine(
            Client.ViewModel.Utilities.ApplicationUtilities.SimCentralUserPreferenceFolderPath,
            Resources.DockLayoutFileName);

        protected internal ContentPane LastActiveDockedPane;
        protected XamDockManager MainViewDocManager;
        protected IPersistenceLayoutHelper LayoutHelper;
        protected IPersistenceLayout DefaultLayout;
        protected string DefaultPaneName;

        protected BasePane(XamDockManager dockManager)
        {
            Utilities.Extensions.ThrowIfNullArgument(dockManager, nameof(dockManager), string.Empty);

            this.MainViewDocManager = dockManager;
        }

        public abstract bool IsSimulationPane { get; }

        protected bool CanHide { get; set; }

        protected abstract IPaneLayoutView CreateView(ISimObject selectedModel);

        protected abstract void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag);

        public abstract ContentPane GetPane(
            ISimObject model,
            bool booleanFlag,
            IDictionary<string, string> extendedData = null);

        protected internal abstract void CleanupDataModel(ContentPane contentPane);

        /// <summary>
        /// Returns at once when no layout file exists yet. Otherwise the six preference flags are
        /// read before the dock manager loads the layout and written back afterwards, so they end
        /// with their pre-load values whatever the load does to them.
        /// </summary>
        protected internal void LoadLayout(IUserPreferences userPreferences)
        {
            if (!File.Exists(this.LayoutPath))
            {
                return;
            }

            bool isSimManagerChecked = userPreferences.IsSimulationManagerChecked;
            bool isKeywordViewChecked = userPreferences.IsKeywordViewChecked;
            bool isModelEditorChecked = userPreferences.IsModelEditorChecked;
            bool showSimManagerFilterView = userPreferences.ShowSimManagerFilterView;
            bool isLibraryViewEnabled = userPreferences.IsShowHideLibraryViewEnabled;
            bool isLogChecked = userPreferences.IsLogChecked;

            using (Stream stream = new FileStream(this.LayoutPath, FileMode.Open, FileAccess.Read))
            {
                this.MainViewDocManager.LoadLayout(stream);
            }

            userPreferences.IsSimulationManagerChecked = isSimManagerChecked;
            userPreferences.IsKeywordViewChecked = isKeywordViewChecked;
            userPreferences.IsModelEditorChecked = isModelEditorChecked;
            userPreferences.ShowSimManagerFilterView = showSimManagerFilterView;
            userPreferences.IsShowHideLibraryViewEnabled = isLibraryViewEnabled;
            userPreferences.IsLogChecked = isLogChecked;
        }

        /// <summary>
        /// Rewrites the saved layout XML in place, renaming both the content pane entry and its
        /// split pane entry. The split names come from swapping DefaultPanePrefix for
        /// DefaultSplitPanePrefix; with prefixes "Pane" and "Split", "Pane12" becomes "Split12". A
        /// name without the pane prefix is passed on unchanged.
        /// </summary>
        private void ReplaceAndRemovePaneNameLayout(string oldPaneName, string newPaneName)
        {
            if (!File.Exists(this.LayoutPath))
            {
                return;
            }

            var xDocument = XDocument.Load(this.LayoutPath);

            xDocument.ReplacePaneNameLayout(oldPaneName, newPaneName);

            var oldSplitPaneName = oldPaneName.Replace(
                this.LayoutHelper.DefaultPanePrefix,
                this.LayoutHelper.DefaultSplitPanePrefix);

            var newSplitPaneName = newPaneName.Replace(
                this.LayoutHelper.DefaultPanePrefix,
                this.LayoutHelper.DefaultSplitPanePrefix);

            xDocument.ReplaceSplitPaneNameLayout(oldSplitPaneName, newSplitPaneName);

            xDocument.Save(this.LayoutPath);
        }

        private void SaveLayout()
        {
            if (!Directory.Exists(Client.ViewModel.Utilities.ApplicationUtilities.SimCentralPreferenceFolderPath))
            {
                Directory.CreateDirectory(Client.ViewModel.Utilities.ApplicationUtilities.SimCentralPreferenceFolderPath);
            }

            // FileMode.Create truncates any existing layout file, so the file always holds only
            // the latest dock manager state.
            using (Stream stream = new FileStream(this.LayoutPath, FileMode.Create))
            {
                this.MainViewDocManager.SaveLayout(stream);
            }
        }

        /// <summary>
        /// Writes layout settings only when a context exists, its location is Floating and it has a
        /// LastActivatedTime; docked or never activated contexts leave the file untouched.
        /// </summary>
        public void SaveLastActivePaneLocation(string layoutFilePath)
        {
            if (this.LayoutHelper.LayoutContext == null)
            {
                return;
            }

            bool isFloatingWindow = this.LayoutHelper.LayoutContext.PaneWindowLocation.HasValue &&
                                    this.LayoutHelper.LayoutContext.PaneWindowLocation == PaneLocation.Floating;

            if (!isFloatingWindow || !this.LayoutHelper.LayoutContext.LastActivatedTime.HasValue)
            {
                return;
            }

            this.LayoutHelper.UpdateLayoutSettings(layoutFilePath);
        }

        public void SettingLastActivatedLayout(string layoutFilePath)
        {
            this.LayoutHelper.SettingLayout(layoutFilePath);
            // Falls back to DefaultLayout when SettingLayout leaves no context, so later code that
            // dereferences LayoutContext finds one.
            if (this.LayoutHelper.LayoutContext == null)
            {
                this.LayoutHelper.LayoutContext = this.DefaultLayout;
            }
        }

        private void AddPane(ContentPane contentPane)
        {
            // Names are compared case-insensitively, so a second pane whose name differs only in
            // case is not added.
            if (!this.OpenPanes.Any(pane => pane.Name.Equals(contentPane.Name, StringComparison.OrdinalIgnoreCase)))
            {
                this.OpenPanes.Add(contentPane);
            }
        }

        /// <summary>
        /// Runs only while the last active pane was docked. It marks the context as docked, clears
        /// LastActiveDockedPane, renames the context's last pane entry in the saved layout to
        /// paneName, then saves the dock manager's current layout over the file.
        /// </summary>
        private void UpdateDockLayoutSettings(string paneName)
        {
            if (this.LastActiveDockedPane == null)
            {
                return;
            }

            this.LayoutHelper.LayoutContext.IsLastActiveWindowDocked = true;
            this.LastActiveDockedPane = null;
            if (this.LayoutHelper.LayoutContext.LastPaneName != null)
            {
                this.ReplaceAndRemovePaneNameLayout(this.LayoutHelper.LayoutContext.LastPaneName, paneName);
            }

            this.SaveLayout();
        }

        public void CloseOrHidePane(ContentPane pane)
        {
            // A hideable pane is collapsed and stays in the dock manager; otherwise the Close
            // command removes it.
            if (this.CanHide)
            {
                pane.Visibility = Visibility.Collapsed;
                pane.CloseAction = PaneCloseAction.HidePane;
                return;
            }

            pane.CloseAction = PaneCloseAction.RemovePane;
            pane.ExecuteCommand(ContentPaneCommands.Close);
        }

        public IReadOnlyCollection<ContentPane> GetAllPanes()
        {
            // Returns a copy, so callers can iterate while panes are added or removed.
            IReadOnlyCollection<ContentPane> panes = this.OpenPanes.ToList();
            return panes;
        }

        public bool ActivatePane(
            ISimObject model,
            bool switchViewFlag = false,
            IDictionary<string, string> extendedData = null)
        {
            var pane = this.GetPane(model, switchViewFlag, extendedData);
            // False when GetPane finds no pane or Activate fails.
            return pane != null && pane.Activate();
        }

        public void OpenPane(
            ContentPane pane,
            ISimObject selectedModel,
            bool switchViewFlag = false,
            IDictionary<string, string> extendedData = null)
        {
            // The pane is registered first because GetPane implementations such as
            // CaseStudyPlotPane's search OpenPanes by name; activating before InitializePane would
            // find nothing.
            this.InitializePane(pane);
            this.ActivatePane(selectedModel, switchViewFlag, extendedData);
        }

        private void InitializePane(ContentPane pane)
        {
            // AddPane must precede AttachEvents, whose count check assumes the new pane is already
            // in OpenPanes.
            this.AddPane(pane);
            this.AttachEvents();
            this.SetPane(pane.Name);
            pane.MakeVisibleContainerPane();
        }

        /// <summary>
        /// A null object still detaches the dock manager handler once no panes remain open.
        /// </summary>
        private void UnRegisterPaneEvents(ISimObject simObject)
        {
            // Nothing is removed when the object is null or has no stored handler.
            if (simObject != null &&
                this.eventHandlerDictionary.TryGetValue((simObject.TopObjectId, simObject.ObjectId)
                    , out PropertyChangedEventHandler oldHandler))
            {
                simObject.PropertyChanged -= oldHandler;
                this.eventHandlerDictionary.Remove((simObject.TopObjectId, simObject.ObjectId));
            }

            // The shared active-pane handler is detached only once no panes remain open.
            if (this.OpenPanes.Count == 0)
            {
                this.MainViewDocManager.ActivePaneChanged -= this.MainViewDocManagerActivePaneChanged;
            }
        }

        /// <summary>
        /// Renames the last pane entry in the saved layout to this name, reloads the whole dock
        /// layout from that file, clears the docked flag on the current context and then replaces
        /// the context with DefaultLayout.
        /// </summary>
        protected void SetFirstOccurrenceOfPaneContext(string name)
        {
            if (this.LayoutHelper.LayoutContext.LastPaneName != null)
            {
                this.ReplaceAndRemovePaneNameLayout(this.LayoutHelper.LayoutContext.LastPaneName, name);
            }

            var layout = DataServices.DataModel.ServerFactory.ClientDataModel.Preferences;
            this.LoadLayout(layout);
            this.LayoutHelper.LayoutContext.IsLastActiveWindowDocked = false;
            this.LayoutHelper.LayoutContext = this.DefaultLayout;
        }

        protected void SetLayoutInstance()
        {
            // Any existing context on the helper instance is replaced by DefaultLayout.
            var layoutHelper = Client.View.Helpers.PersistenceLayoutHelper.Instance(this.DefaultPaneName);
            layoutHelper.LayoutContext = this.DefaultLayout;
            this.LayoutHelper = layoutHelper;
        }

        /// <summary>
        /// Creates the helper and its default context on first use, so callers always receive a
        /// helper with a non-null LayoutContext.
        /// </summary>
        public IPersistenceLayoutHelper GetLayoutHelper()
        {
            if (this.LayoutHelper == null)
            {
                this.SetLayoutInstance();
            }

            if (this.LayoutHelper.LayoutContext == null)
            {
                this.LayoutHelper.LayoutContext = this.DefaultLayout;
            }

            return this.LayoutHelper;
        }

        public void UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(string layoutFilePath)
        {
            List<string> availableWindowPanes;
            using (Stream stream = new FileStream(layoutFilePath, FileMode.Open, FileAccess.Read))
            {
                var xDocument = XDocument.Load(stream);
                // Collects the pane names the layout file holds for DefaultPaneName; the stream is
                // closed before panes are repositioned.
                availableWindowPanes = this.LayoutHelper.GetAvailablePanes(xDocument, this.DefaultPaneName);
            }

            this.UpdatePanesWhichDoesNotHaveLayoutInformation(availableWindowPanes);
        }

        private void UpdatePanesWhichDoesNotHaveLayoutInformation(IEnumerable<string> availableWindowPanes)
        {
            // Open panes whose names are absent from the layout file; with open panes "A", "B",
            // "C" and available "A", "C", only "B" gets a floating position.
            var panesWhichDoesNotHaveLayoutInformation =
                this.OpenPanes.Select(p => p.Name).ToList().Except(availableWindowPanes).ToArray();

            if (panesWhichDoesNotHaveLayoutInformation.Any())
            {
                this.SetFloatingWindowPosition(panesWhichDoesNotHaveLayoutInformation);
            }
        }

        private void SetFloatingWindowPosition(IEnumerable<string> panesWhichDoesNotHaveLayoutInformation)
        {
            foreach (var openPane in this.OpenPanes)
            {
                if (panesWhichDoesNotHaveLayoutInformation.Contains(openPane.Name))
                {
                    // Each such pane is moved out of its tab group before its new parent container
                    // is positioned.
                    openPane.ChangeParentLocationFromTabGroupPane(this.MainViewDocManager, this.LayoutHelper);
                    this.SetFloatingWindowPosition(openPane.Parent);
                }
            }
        }

        private void SetFloatingWindowPosition(DependencyObject containerPane)
        {
            // Returns when a context has a location other than Floating; a missing helper, context
            // or location falls through to floating placement.
            if ((this.LayoutHelper?.LayoutContext != null) &&
                this.LayoutHelper.LayoutContext.PaneWindowLocation.HasValue &&
                (this.LayoutHelper.LayoutContext.PaneWindowLocation != PaneLocation.Floating))
            {
                return;
            }

            if (this.LayoutHelper == null)
            {
                this.SetLayoutInstance();
            }

            if (this.LayoutHelper.LayoutContext == null)
            {
                this.LayoutHelper.LayoutContext = this.DefaultLayout;
            }

            // The context is advanced after each placement, so consecutive calls in the loop above
            // apply successive settings.
            containerPane.SetPaneLocationIntoDocManager(this.LayoutHelper.LayoutContext);
            this.LayoutHelper.LayoutContext.SetNextPaneLayout();
        }

        private void SetPane(string name)
        {
            // Only a pane opened after a docked pane was last active triggers the layout rename,
            // reload and fresh helper instance.
            if (this.LayoutHelper.LayoutContext.IsLastActiveWindowDocked)
            {
                this.SetFirstOccurrenceOfPaneContext(name);
                this.SetLayoutInstance();
            }
        }

        private void AttachEvents()
        {
            // Attaching only at the first pane keeps the shared handler from being added once per
            // pane.
            if (this.OpenPanes.Count <= 1) // assigned 1 as pane is being added before this code is being executed.
            {
                this.MainViewDocManager.ActivePaneChanged += this.MainViewDocManagerActivePaneChanged;
            }
        }

        private void MainViewDocManagerActivePaneChanged(object sender, RoutedPropertyChangedEventArgs<ContentPane> e)
        {
            ContentPane pane = e.NewValue;
            this.ActivePaneChanged(pane);
        }

        private void ActivePaneChanged(ContentPane pane)
        {
            // Ignores cleared activations, panes with an unknown location and panes whose names
            // lack this pane kind's prefix, such as panes owned by other BasePane subclasses.
            if (pane == null || pane.PaneLocation == PaneLocation.Unknown ||
                !pane.Name.Contains(this.LayoutHelper.DefaultPanePrefix))
            {
                return;
            }

            // A docked pane is remembered so its removal rewrites the saved layout; activating a
            // floating pane clears that.
            this.LastActiveDockedPane = (pane.PaneLocation != PaneLocation.Floating) ? pane : null;
            pane.SwitchingPaneWindow(this.LayoutHelper.LayoutContext);
        }

        public virtual void CleanupBeforeRemove(ISimObject simObject)
        {
            // this method is overriden for remove contents
        }

        public IPaneLayoutView CreatePane(ISimObject selectedModel, bool switchViewFlag)
        {
            // The handler is subscribed before InitializeView, so a PrimaryKey change raised
            // during initialisation already renames the pane.
            var view = this.CreateView(selectedModel);
            this.SubscribeEvents(selectedModel, view);
            this.InitializeView(selectedModel, view, switchViewFlag);

            return view;
        }

        private void SubscribeEvents(ISimObject model, IPaneLayoutView view)
        {
            // Dictionary.Add throws when a handler is already stored for the same ids, so an
            // object can have one subscribed view at a time until its pane is removed.
            this.eventHandlerDictionary.Add(
                (model.TopObjectId, model.ObjectId),
                (sender, args) =>
                {
                    // Only PrimaryKey changes matter, because both pane names are built from it.
                    if (args.PropertyName.Equals(
                            "PrimaryKey",
                            StringComparison.Ordinal))
                    {
                        this.UpdatePaneName(model, view);
                    }
                });

            model.PropertyChanged += this.eventHandlerDictionary[(model.TopObjectId, model.ObjectId)];
        }

        protected virtual void UpdatePaneName(ISimObject model, IPaneLayoutView view)
        {
            // The split pane is looked up by its current name before renaming; First throws if the
            // dock manager has no pane of that name.
            var splitPane =
                this.MainViewDocManager.Panes.First(pane => pane.Name == view.SplitPaneView.Name);
            view.ContentPaneView.Name =
                this.LayoutHelper.DefaultPanePrefix.GetContentPaneName(model.PrimaryKey);
            splitPane.Name = this.LayoutHelper.DefaultSplitPanePrefix.GetSplitPaneName(model.PrimaryKey);
        }

        public void RemovePane(ContentPane contentPane)
        {
            // The object is read before Cleanup because CleanupDataModel may clear DataContext,
            // after which GetSimObjectFromPane could return null and the handler would stay
            // attached.
            var model = this.GetSimObjectFromPane(contentPane);

            this.Cleanup(contentPane);
            this.UpdateDockLayoutSettings(contentPane.Name);
            // Removal precedes UnRegisterPaneEvents so its zero-count check sees this pane gone.
            this.OpenPanes.Remove(contentPane);
            this.UnRegisterPaneEvents(model);
        }

        private void Cleanup(ContentPane contentPane)
        {
            // CleanupDataModel is only called with a data context present, so implementations may
            // cast it without a null check.
            if (contentPane.DataContext != null)
            {
                this.CleanupDataModel(contentPane);
            }
        }

        public virtual bool HasPane(ContentPane cPane)
        {
            return this.OpenPanes.Contains(cPane);
        }

        public abstract ISimObject GetSimObjectFromPane(ContentPane contentPane);

        /// <summary>The open panes that show the object.</summary>
        public virtual IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            // Compares with object.Equals, so a subclass whose object type overrides Equals
            // matches by value.
            return this.OpenPanes.Where(pane => pane != null && Equals(this.GetSimObjectFromPane(pane), simObject)).ToList();
        }

        /// <summary>The open panes whose header is the name.</summary>
        public virtual IReadOnlyCollection<ContentPane> GetPanesByName(string name)
        {
            // Matches the header's string form, not the pane's Name.
            return this.OpenPanes.Where(pane => pane != null && pane.Header?.ToString() == name).ToList();
        }
    }
}
