using System;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;

namespace Ixvoto.Utilities.View
{
    /// <summary>
    /// Base of the simple panes (037's tag collection editor and transfer, 050's optimization set, case study and
    /// snapshot comparer views): the pane's view model is built by <see cref="GetViewModel"/> when the pane of
    /// that name is shown, and dropped when the pane is hidden, so that each showing gets a new one.
    /// </summary>
    public abstract class PaneViewBase : UserControl
    {
        protected PaneViewBase(Lazy<ISharedPaneManagerServices> paneManagerServices, string paneName)
        {
            PaneManagerServices = paneManagerServices;
            PaneName = paneName;
            IsVisibleChanged += OnIsVisibleChanged;
        }

        protected Lazy<ISharedPaneManagerServices> PaneManagerServices { get; }

        protected string PaneName { get; }

        protected abstract IxvotoViewModelBase GetViewModel();

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (DataContext == null)
                    DataContext = GetViewModel();
            }
            else if (!PaneManagerServices.Value.IsPaneVisible(PaneName))
            {
                // Hidden as a pane (not only behind another tab): the next showing builds a new view model.
                (DataContext as IDisposable)?.Dispose();
                DataContext = null;
            }
        }
    }
}
