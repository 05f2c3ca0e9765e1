/*
 * Window that creates its own DispatcherTimer when it is constructed. The timer is exposed but is
 * not configured or started here.
 */
using System.Windows;
using System.Windows.Threading;

namespace SimCentral.Client.Shell.Controls
{
    public partial class WaitWindow : Window
    {
        public DispatcherTimer DispatcherTimer { get; private set; }

        public WaitWindow()
        {
            InitializeComponent();
            DispatcherTimer = new DispatcherTimer();
        }
    }
}
