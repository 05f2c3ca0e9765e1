namespace SimCentral.Client.ViewModel.Search
{
    using System;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.IUIServices.UILayout;

    public partial class SimManagerShowPaneBaseMenuExtension
    {
        /// <summary>
        /// A menu item with the given header that shows the named pane; the pane manager is taken
        /// from the service provider when the item is first used.
        /// </summary>
        public SimManagerShowPaneBaseMenuExtension(IServiceProvider serviceProvider, string header, string pane)
        {
            this.header = header;
            this.pane = pane;
            this.paneManagerService = new Lazy<ISharedPaneManagerServices>(() => serviceProvider.GetService<ISharedPaneManagerServices>());
        }
    }
}
