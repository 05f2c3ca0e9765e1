/*
 * Exposes one command that asks the shared pane manager service to show the pane named
 * HistoryManagerView; MEF exports a single shared instance and supplies the service through the
 * importing constructor.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.ViewModel.History
{
    /// <summary>
    /// The Dynamics tab's history group: opens the history manager pane (HistoryManagerView).
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HistoryGroupViewModel : IxvotoViewModelBase
    {
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        [ImportingConstructor]
        public HistoryGroupViewModel(ISharedPaneManagerServices sharedPaneManagerServices)
        {
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            // The command ignores its parameter, so every run asks for the same pane.
            this.HistoryManagerCommand = new DelegateCommand(_ => this.sharedPaneManagerServices.ShowPane("HistoryManagerView"));
        }

        public ICommand HistoryManagerCommand { get; }
    }
}
