namespace SimCentral.Client.Shell.Document
{
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using Infragistics.Windows.DockManager;
    using Infragistics.Windows.DockManager.Events;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.Shared.Utilities;
    using SimCentral.Client.View.SimulationTemplate;
    using SimCentral.Client.ViewModel.Interfaces;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A pane for simulation templates
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SimulationTemplatesPane : ContentPane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationTemplatesPane"/> class.
        /// </summary>
        public SimulationTemplatesPane(SimulationTemplateView templateView)
        {
            // The templates tab can't be closed, docked or floated, so it stays as the fixed first
            // document.
            Header = CommonConstants.SimulationTemplateHeaderName;
            Content = templateView;
            CloseAction = PaneCloseAction.RemovePane;
            AllowInDocumentHost = true;
            AllowClose = false;
            AllowDocking = false;
            AllowFloatingOnly = false;
        }
    }

    /// <summary>
    /// A pane for simulation view
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SimulationViewPane : ContentPane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationViewPane"/> class.
        /// </summary>
        /// <param name="viewModel">The view model</param>
        public SimulationViewPane(ISimulationViewModel viewModel)
        {
            Content = new View.SimulationView() { ViewModel = (IxvotoViewModelBase)viewModel };
            // Tag holds the view model; it is used for matching and as the flag that the close
            // came from the user.
            Tag = viewModel;
            // The header is bound to the view model's Name, so renames show up in the tab.
            SetBinding(HeaderProperty, new System.Windows.Data.Binding("Name") { Source = viewModel });
            Closed += SimulationViewPaneClosed;
            CloseAction = PaneCloseAction.RemovePane;
        }

        private void SimulationViewPaneClosed(object sender, PaneClosedEventArgs e)
        {
            // When the pane is removed programmatically the tag is cleared, so the close command is only executed
            // when the user closes the pane, to clean up properly.
            if (Tag != null)
            {
                ((ISimulationViewModel)Tag).CloseCommand.Execute(null);
            }
        }

        /// <summary>
        /// Returns a function to match the simulation view model.
        /// </summary>
        /// <param name="viewModel">The view model</param>
        /// <returns>A function</returns>
        public static Func<SimulationViewPane, bool> MatchingPredicate(ISimulationViewModel viewModel) => pane => pane.Tag == (object)viewModel;

        /// <summary>
        /// Removes the pane without executing the view model's close command.
        /// </summary>
        public void Remove()
        {
            // Clearing Tag first stops the Closed handler from running the view model's close
            // command again.
            Tag = null;
            ExecuteCommand(ContentPaneCommands.Close);
        }
    }

    /// <summary>
    /// Documents Document Content Host
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Export]
    public class DocumentsView : DocumentContentHost
    {
        private readonly TabGroupPane defaultGroupPane;

        /// <summary>
        /// Initialize a <see cref="DocumentsView"/>
        /// </summary>
        /// <param name="documentsViewModel">The documents view model</param>
        /// <param name="templatesView">The templates view</param>
        [ImportingConstructor]
        public DocumentsView(IDocumentsViewModel documentsViewModel, SimulationTemplateView templatesView)
        {
            var splitPane = new SplitPane()
            {
                SplitterOrientation = Orientation.Vertical
            };

            // All simulation tabs go into this one tab group next to the templates pane.
            defaultGroupPane = new TabGroupPane();
            defaultGroupPane.Items.Add(new SimulationTemplatesPane(templatesView));
            splitPane.Panes.Add(defaultGroupPane);
            Panes.Add(splitPane);
            documentsViewModel.SimViewModels.CollectionChanged += SimViewModelsCollectionChanged;
        }

        private void SimViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first new item is used, so a batch add of several view models creates one
            // pane.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var simulationViewPane = new SimulationViewPane((ISimulationViewModel)e.NewItems[0]);

                defaultGroupPane.Items.Add(simulationViewPane);
                // The newly added simulation becomes the active tab.
                simulationViewPane.Activate();
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Only the first removed item is handled; Reset and Replace actions are ignored.
                var simulationViewModel = (ISimulationViewModel)e.OldItems[0];
                var paneToRemove = PaneManagerUtilities.FindPane<SimulationViewPane>(Panes, SimulationViewPane.MatchingPredicate(simulationViewModel));
                // No matching pane is allowed and does nothing.
                paneToRemove?.Remove();
            }
        }
    }
}
