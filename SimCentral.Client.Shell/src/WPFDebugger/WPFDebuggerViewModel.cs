/*
 * View model for the debugging ribbon group. It holds a flag that turns the WpfBindingErrors
 * binding exception thrower on or off, and a command that shows the WPFPane through the shared
 * pane manager.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;
using WpfBindingErrors;

namespace SimCentral.Client.Shell.WPFDebugger
{
    [Export]
    [SimCentralFeature("WPFDebugger")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WPFDebuggerViewModel
    {
        [ImportingConstructor]
        public WPFDebuggerViewModel(IServiceProvider serviceProvider)
        {
            // The command ignores its parameter and resolves the pane manager service each time it
            // runs.
            DisplayWPFPaneCommand = new DelegateCommand(
                _ =>
                    ServiceProvider
                        .GetService<ISharedPaneManagerServices>(serviceProvider)
                        .ShowPane("WPFPane"));
        }

        private bool isBindingExceptionEnable;

        public bool IsBindingExceptionEnable
        {
            get { return this.isBindingExceptionEnable; }
            set
            {
                // The IsAttached checks keep repeated sets of the same value from attaching or
                // detaching the thrower a second time.
                this.isBindingExceptionEnable = value;
                if (this.isBindingExceptionEnable)
                {
                    if (!BindingExceptionThrower.IsAttached)
                    {
                        BindingExceptionThrower.Attach();
                    }
                }
                else if (BindingExceptionThrower.IsAttached)
                {
                    BindingExceptionThrower.Detach();
                }
            }
        }

        public ICommand DisplayWPFPaneCommand { get; private set; }
    }
}
