/*
 * Extension methods that build dock manager content panes from exported user controls and their
 * pane metadata. They also apply the metadata's initial location, floating size and floating
 * position to a split pane. IsPartOf tests whether a pane belongs to a pane manager.
 * ChangeParentLocationFromTabGroupPane moves a pane out of a tab group into a new split pane of
 * its own.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;

namespace SimCentral.Client.Shell.Helpers
{
    public static class SharedPaneManagerExtensions
    {
        public static ContentPane CreateContentPane(this SharedPaneManagerService sharedPaneManager,
            Lazy<UserControl, IExportSimplePaneMetadata> simplePane)
        {
            // Reading Value creates the lazy user control, and Tag keeps the metadata on the pane.
            var contentPane = new ContentPane
            {
                Content = simplePane.Value,
                Name = simplePane.Metadata.Name,
                Visibility = simplePane.Metadata.DefaultVisibility,
                Tag = simplePane.Metadata
            };

            // With a binding, the header follows a property of the control's view model one way;
            // for example, a Header of "Title" binds to DataContext.Title.
            if (simplePane.Metadata.HeaderAsBindingNotValue)
            {
                contentPane.SetBinding(HeaderedContentControl.HeaderProperty,
                    new Binding("DataContext." + simplePane.Metadata.Header)
                    {
                        Source = simplePane.Value,
                        Mode = BindingMode.OneWay
                    });
            }
            else
            {
                // A null or empty header falls back to the pane's name.
                contentPane.Header = string.IsNullOrEmpty(simplePane.Metadata.Header)
                    ? simplePane.Metadata.Name
                    : simplePane.Metadata.Header;
            }

            // The automation id matches the pane name, so UI automation can find the pane by the
            // same name.
            AutomationProperties.SetAutomationId(contentPane, simplePane.Metadata.Name);

            return contentPane;
        }

        public static void SetInitialLocation(this SharedPaneManagerService sharedPaneManager,
            Lazy<UserControl, IExportSimplePaneMetadata> simplePane, SplitPane splitPane)
        {
            XamDockManager.SetInitialLocation(splitPane, simplePane.Metadata.InitialPaneLocation);
        }

        public static void SetFloatingSize(this SharedPaneManagerService sharedPaneManager,
            Lazy<UserControl, IExportSimplePaneMetadata> simplePane, SplitPane splitPane)
        {
            // The floating size is DefaultWidth by DefaultHeight from the metadata.
            XamDockManager.SetFloatingSize(splitPane, new Size(simplePane.Metadata.DefaultWidth,
                simplePane.Metadata.DefaultHeight));
        }

        public static void SetFloatingLocation(this SharedPaneManagerService sharedPaneManager,
            Lazy<UserControl, IExportSimplePaneMetadata> simplePane, SplitPane splitPane)
        {
            // The metadata X and Y give the top-left position used when the split pane floats.
            XamDockManager.SetFloatingLocation(splitPane,
                (Point?)new Point(simplePane.Metadata.X, simplePane.Metadata.Y));
        }

        public static bool IsPartOf(this ContentPane contentPane, IBasePane basePane)
        {
            // Returns false for a null pane manager instead of throwing.
            return basePane != null && basePane.HasPane(contentPane);
        }

        private static void ChangeDockedStateToFloating(ContentPane contentPane)
        {
            // Only the four docked locations are toggled; a pane in any other location is left as
            // it is.
            if (contentPane.PaneLocation == PaneLocation.DockedBottom || contentPane.PaneLocation == PaneLocation.DockedLeft || contentPane.PaneLocation == PaneLocation.DockedTop || contentPane.PaneLocation == PaneLocation.DockedRight)
            {
                contentPane.ExecuteCommand(ContentPaneCommands.ToggleDockedState);
            }
        }

        public static void ChangeParentLocationFromTabGroupPane(this ContentPane contentPane, XamDockManager mainDockManager, IPersistenceLayoutHelper persistanceLayoutHelper)
        {
            // The docked state is toggled before the parent is checked.
            ChangeDockedStateToFloating(contentPane);
            if (contentPane.Parent is TabGroupPane tabParent)
            {
                // The pane is removed from the tab group before it is added to the new split pane,
                // because a WPF element can have only one logical parent.
                tabParent.Items.Remove(contentPane);
                var splitPane = new SplitPane();
                // The new split pane's location comes from the current layout context of the
                // persistence helper.
                PaneManagerUtilities.SetPaneLocationIntoDocManager(splitPane, persistanceLayoutHelper.LayoutContext);
                splitPane.Panes.Add(contentPane);
                mainDockManager.Panes.Add(splitPane);
            }
        }
    }
}
