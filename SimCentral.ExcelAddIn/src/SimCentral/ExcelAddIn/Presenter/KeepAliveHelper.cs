namespace SimCentral.ExcelAddIn.Presenter
{
    using System;
    using System.ServiceModel;
    using System.Windows.Threading;

    using SimCentral.Client.IDataAndIBrowse.Wrapper.KeepAlive;

    /// <summary>
    /// Pings the proxy once a second and reports when the connection is lost.
    /// </summary>
    internal class KeepAliveHelper : IKeepAliveHelper
    {
        /// <summary>
        /// The proxy that is kept alive.
        /// </summary>
        private readonly IProxyWrapper proxyWrapper;

        /// <summary>
        /// Timer driving the keep alive calls.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Initializes a new instance of the <see cref="KeepAliveHelper"/> class.
        /// </summary>
        /// <param name="proxyWrapper">The proxy wrapper.</param>
        public KeepAliveHelper(IProxyWrapper proxyWrapper)
        {
            this.proxyWrapper = proxyWrapper;
        }

        /// <summary>
        /// Raised when a keep alive call fails.
        /// </summary>
        public event EventHandler ConnectionLost;

        /// <summary>
        /// Starts sending keep alive calls.
        /// </summary>
        public virtual void KeepAlive()
        {
            // A 1000 ms interval sends one keep alive call per second; DispatcherTimer runs ticks
            // on the thread that created the timer.
            this.timer.Interval = TimeSpan.FromMilliseconds(1000);
            // Calling KeepAlive twice would attach TimerTick twice and ping twice per tick; Kill
            // removes only one of those subscriptions.
            this.timer.Tick += this.TimerTick;
            this.timer.Start();
        }

        /// <summary>
        /// Stops sending keep alive calls.
        /// </summary>
        public void Kill()
        {
            this.timer.Stop();
            this.timer.Tick -= this.TimerTick;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                this.proxyWrapper.KeepAlive();
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                // The timer is stopped before the event is raised so no further pings are sent
                // while handlers react to the lost connection.
                this.Kill();
                // Handlers receive null for both sender and args and must not rely on either.
                this.ConnectionLost?.Invoke(null, null);
            }
        }
    }
}
