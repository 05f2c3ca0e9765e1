/*
 * Supplies the ribbon command that opens the transfer pane. The single shared instance rejects a
 * null service provider when built. Each time the command runs, it asks that provider for the
 * shared pane manager and shows the pane named "Transfer".
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.ViewModel.Transfer
{
    [Export(typeof(TransferRibbonViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentral.Client.Utilities.SimCentralStartServerAtStartupSetting]
    public class TransferRibbonViewModel : NotificationObject
    {

        [ImportingConstructor]
        public TransferRibbonViewModel(IServiceProvider serviceProvider)
        {
            Extensions.ThrowIfNullArgument(serviceProvider, "serviceProvider", "");

            TransferManagerCommand = new DelegateCommand((_)=>
                {
                    var svc = ServiceProvider.GetService<ISharedPaneManagerServices>(serviceProvider);
                    svc.ShowPane("Transfer");
                }
                );
        }

        public ICommand TransferManagerCommand { get; private set; }
    }
}
