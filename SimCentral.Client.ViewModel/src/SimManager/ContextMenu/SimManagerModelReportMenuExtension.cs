/*
 * Adds a "Generate Model Reports" flyout to the model context menu with two report entries,
 * Keyword View and Instantiation. Each entry's command parameter is bound to the Model property of
 * the item's data context. Running an entry sends an extensibility unit of work named
 * "Simulation.ModelReports" for the active simulation, with the report type in the string map and
 * the model id in the int map. Connector and other menu types get no items.
 */
namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.ViewModel;
    using NextGenServices.Proxy.ISimSessionService;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows;

    /// <summary>
    /// Provides a model report extension for the context menu
    /// </summary>
    [Export(typeof(ISimManagerMenuExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentralFeature("ModelReportStrategy")]
    public class SimManagerModelReportMenuExtension : ISimManagerMenuExtension
    {
        private readonly Lazy<IClientDataModel> clientDataModel;

        /// <summary>
        /// Provides a context menu item
        /// </summary>
        /// <param name="contextMenu">Context menu for model type selected in simmanager.</param>
        /// <param name="type">type of context menu.</param>
        /// <returns>Returns context menu item.</returns>
        public IEnumerable<MenuItem> ProvideMenuItem(ContextMenu contextMenu, ContextMenuType type)
        {
            // Only model menus get the report flyout; any other type returns an empty sequence, so
            // the caller adds nothing to that menu.
            if (type == ContextMenuType.Model)
            {
                return new[] { this.GetMenuItemForModel(contextMenu) };
            }

            return Array.Empty<MenuItem>();
        }

        private MenuItem GetMenuItemForModel(ContextMenu contextMenu)
        {
            var model = new MenuItem();
            model.Header = "Generate Model Reports";

            // FindResource searches upward from the context menu and throws if no resource with
            // this key is found.
            var style = (Style)contextMenu.FindResource("FlyOutMenuItemStyle");

            model.ItemContainerStyle = style;

            // Model Report    
            MenuItem item1 = new MenuItem();
            item1.Header = "Keyword View";
            item1.Command = new DelegateCommand<IModel>(GenerateKeywordViewModelReport);
            // A binding with a path and no source resolves against the item's inherited
            // DataContext, so the parameter is the Model property of whatever the menu is open
            // for.
            item1.SetBinding(MenuItem.CommandParameterProperty, new Binding("Model"));
            model.Items.Add(item1);

            // Instantiatiation Report
            MenuItem item2 = new MenuItem();
            item2.Header = "Instantiation";
            item2.Command = new DelegateCommand<IModel>(GenerateInstantiationModelReport);
            item2.SetBinding(MenuItem.CommandParameterProperty, new Binding("Model"));
            model.Items.Add(item2);
            return model;
        }

        private void GenerateInstantiationModelReport(IModel model)
        {
            // The ReportType value selects the instantiation report; only the string and int maps
            // carry data, while the double and bool maps are passed as null.
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.Value.ClientDataAccess,
                "Simulation.ModelReports",
                clientDataModel.Value.ActiveSimulation,
                new Dictionary<string, string>
                {
                    { "ReportType", "ModelInstantiationReport" }
                },
                (Dictionary<string, double>)null,
                new Dictionary<string, int>
                {
                    { "ModelId", (int)model.ObjectId }
                },
                (Dictionary<string, bool>)null);

        }

        private void GenerateKeywordViewModelReport(IModel model)
        {
            // Same call shape as the instantiation report; only the ReportType value differs.
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.Value.ClientDataAccess,
                "Simulation.ModelReports",
                clientDataModel.Value.ActiveSimulation,
                new Dictionary<string, string>
                {
                    { "ReportType", "KeywordViewLikeReport" }
                },
                (Dictionary<string, double>)null,
                new Dictionary<string, int>
                {
                    { "ModelId", (int)model.ObjectId }
                },
                (Dictionary<string, bool>)null);

        }
    }
}
