using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Controls;

using  Ixvoto.Utilities;
using  Ixvoto.Utilities.Logging;

using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.MenuBar;

namespace SimCentral.Client.Shell.MenuBar
{
   /// <summary>View for menu bar directly connected with MenuBarViewModel class.</summary>
   public partial class MenuBarView : XamRibbon, IDisposable
   {
      #region Construction and Destruction

      /// <summary>
      /// Constructor: Initializes a new instance of the MenuBarView class.
      /// </summary>
      public MenuBarView()
      {
         DiagnosticUtilities.LogConstruction(GetType());

         this.isLoaded = false;
         InitializeComponent();
         // A class binding, so it applies to every ApplicationMenu in the process, not only this
         // one.
         CommandManager.RegisterClassCommandBinding(typeof(ApplicationMenu), new CommandBinding(XamRibbonWindow.CloseCommand, null, OnCanExecuteClose));
         compositionContainer = DependencyContainer.ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance);
         MenuBarViewModel viewModel = compositionContainer.GetExportedValue<MenuBarViewModel>();
         PreferencesViewModel preferencesViewModel = viewModel.GetPreferencesViewModel(DependencyContainer.ServiceProvider.GetService<Ixvoto.Utilities.Messaging.IMessageBus>(DependencyContainer.ServiceProvider.Instance));
         // The preferences view model is registered in the container so later imports resolve to
         // this same instance that tabPreference binds to.
         AttributedModelServices.ComposeExportedValue(compositionContainer, preferencesViewModel);

         DataContext = viewModel;
         this.tabPreference.DataContext = preferencesViewModel;
         this.BtnSolveToSteadyStateDynamics.IsEnabled = false;
         // The simulation group's New and templates are the main layout's commands.
         this.SimulationGroup.DataContext = compositionContainer.GetExportedValue<ViewModel.MainLayoutViewModel>();

         // Extensions for the application menu are added here, while extensions for the ribbon
         // itself wait until OnLoaded.
         RibbonExtensionHelper.PopulateExtensions(NgSApplicationMenu, compositionContainer);
         // Needs tabPreference's view model to exist first; one checkbox is added per panel, in
         // preference order.
         PopulatePanelShowGrid(preferencesViewModel);
      }

      #endregion

      #region Private methods

      /// <summary>
      /// OnCanExecuteClose method to disable click on application menu.
      /// </summary>
      /// <param name="sender">Object to be evaluated.</param>
      /// <param name="e">Event args.</param>
      private static void OnCanExecuteClose(object sender, CanExecuteRoutedEventArgs e)
      {
         // Only the close command raised from the application menu is blocked; other sources fall
         // through to normal handling.
         if (e.OriginalSource is ApplicationMenu)
         {
            e.CanExecute = false;
            e.Handled = true;
         }
      }

      /// <summary>Populate panel show grid items from preferences</summary>
      /// <param name="preferencesViewModel">Preference view model containing panels to be display</param>
      private void PopulatePanelShowGrid(PreferencesViewModel preferencesViewModel)
      {
         foreach (PanelViewModel panelViewModel in preferencesViewModel.Panels)
         {
            CheckBoxTool checkBox = CreateCheckBox(panelViewModel);
            this.PanelShowGrid.Children.Add(checkBox);
         }
      }

      /// <summary>Create check box tool from panel view model.</summary>
      /// <param name="panel">Panel to create checkbox from</param>
      /// <returns>check box tool</returns>
      private static CheckBoxTool CreateCheckBox(PanelViewModel panel)
      {
         CheckBoxTool checkBox = new CheckBoxTool
         {
            Name = panel.Name,
            Caption = panel.Caption,
            ToolTip = panel.Tooltip,
            Height = 28,
            Margin = new Thickness(2),
            VerticalAlignment = VerticalAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center
         };

         AutomationProperties.SetAutomationId(checkBox, panel.AutomationId);

         // Panels give their own row and column, and PanelShowGrid defines no rows or columns in
         // its markup, so those must be added elsewhere or all checkboxes overlap in one cell.
         Grid.SetRow(checkBox, panel.RowPosition);
         Grid.SetColumn(checkBox, panel.ColumnPosition);

         // The path has no explicit source, so it resolves against the checkbox's inherited
         // DataContext, which is the view model of the tab holding PanelShowGrid.
         Binding binding = new Binding
         {
            Path = new PropertyPath(panel.IsCheckedPath),
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Mode = BindingMode.TwoWay
         };
         checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);

         return checkBox;
      }

      /// <summary>
      /// The method that runs when the menu bar is loaded.
      /// </summary>
      /// <param name="sender">The object that passed the method call.</param>
      /// <param name="e">The parameters passed in from the event trigger.</param>
      private void OnLoaded(object sender, RoutedEventArgs e)
      {
         // Log the start of this method.
         LogUtilities.LogSeparatorLine();
         LogUtilities.LogInfo("Begin MenuBarView.OnLoaded()");

         // Check if this method has already been run.
         if (isLoaded)
         {
            // If so, log that we are leaving early, and exit.
            LogUtilities.LogInfo("Early end MenuBarView.OnLoaded()");
            LogUtilities.LogSeparatorLine();
            return;
         }

         // Loaded can fire again when the ribbon is re-added to the visual tree; isLoaded keeps
         // extensions from being added twice.
         RibbonExtensionHelper.PopulateExtensions(this, compositionContainer);

         // Keep track of this method execution to keep it from running again.
         isLoaded = true;

         // Log the end of this method.
         LogUtilities.LogInfo("End MenuBarView.OnLoaded()");
         LogUtilities.LogSeparatorLine();
      }

      #endregion

      #region IDisposable Members

      ///<summary>Runs when the Menu Bar View object is disposed.</summary>
      public void Dispose()
      {
         // No resources are released here; this only stops finalization.
         GC.SuppressFinalize(this);
      }

      #endregion

      #region Fields

      /// <summary>The composition container used in this class.</summary>
      private readonly CompositionContainer compositionContainer;
      /// <summary>bool to track whether we have already loaded or not.</summary>
      private bool isLoaded;

      /// <summary>
      /// Runs for every RibbonContextMenu through the style in the view's resources; the menu is
      /// edited each time it opens because the ribbon refills it.
      /// </summary>
      private void RibbonMenuOpened(object sender, RoutedEventArgs e)
      {
         int index = -1;
         RibbonContextMenu ribbonContextMenu = sender as RibbonContextMenu;
         AssertUtilities.IsNotNull(ribbonContextMenu);
         foreach (var item in ribbonContextMenu.Items)
         {
            ToolMenuItem toolMenuItem = item as ToolMenuItem;
            if (toolMenuItem != null)
            {
               // Items are matched by header text against resource strings, so a caption change in
               // MenuBarResources or a different UI language makes this find nothing and leave the
               // menu unchanged.
               if (toolMenuItem.Header.ToString().Contains(MenuBarResources.AddToQuickAccessToolbar) ||
                  toolMenuItem.Header.ToString().Contains(MenuBarResources.RemoveFromQucikAccessToolbar))
               {
                  index = ribbonContextMenu.Items.IndexOf(item);
                  break;
               }
            }
         }
         if (index != -1)
         {
            // Remove the quick access toolbar item and the separator after it
            ribbonContextMenu.Items.RemoveAt(index);
            // The same index is removed twice on purpose: after the first RemoveAt the following
            // item shifts into that slot, so this drops the entry after the quick access toolbar
            // item. If the matched entry is the last item, this second call throws.
            ribbonContextMenu.Items.RemoveAt(index);
         }
      }

      # endregion Fields
   }
}
