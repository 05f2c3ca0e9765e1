using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melnovo.Connect.Sdk.Winforms
{
    /// <summary>
    /// Utility class for logging out of endpoints (URIs)
    /// The logout endpoints are sequentially loaded in the initiated WebBrowser until no logout call is done for n seconds
    /// </summary>
    internal class LogoutHandler : IDisposable
    {
        private Timer _logoutTimer;
        private readonly WebBrowser _browser;
        private readonly WebBrowserNavigatedEventHandler _logoutNavigatedHandler;
        private readonly WebBrowserNavigatingEventHandler _logoutNavigatingHandler;
        private int _navigatingCount;
        private int _navigatedCount;
        private DateTime _startTime;
        private Queue<Uri> _queue;
        public EventHandler<Uri> Next;
        public EventHandler Done;

        public LogoutHandler(WebBrowser browser)
        {
            _browser = browser;
            _logoutNavigatedHandler = Navigated;
            _logoutNavigatingHandler = Navigating;
        }

        public void Start(IEnumerable<Uri> urls)
        {
            // The timer is created here but started by the first Navigating event, or at once for
            // an empty sequence; if neither occurs, Tick never runs and Done is never raised.
            _logoutTimer = new Timer();
            _logoutTimer.Tick += Tick;
            _logoutTimer.Interval = 2000;
            _navigatingCount = 0;
            _navigatedCount = 0;
            _startTime = DateTime.Now;
            _browser.Navigated += _logoutNavigatedHandler;
            _browser.Navigating += _logoutNavigatingHandler;

            _queue = new Queue<Uri>();

            foreach (var url in urls)
            {
                _queue.Enqueue(url);
            }

            // The first URI goes out at once; the rest follow on timer ticks. An empty sequence
            // starts the timer so that Tick raises Done.
            if (_queue.Count > 0)
                Next?.Invoke(this, _queue.Dequeue());
            else
                _logoutTimer.Start();
        }

        private void Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            _navigatingCount++;
            // Every navigation restarts the two-second interval, so the next URI is only handed
            // out after two quiet seconds.
            if (_logoutTimer != null)
            {
                _logoutTimer.Stop();
                _logoutTimer.Start();
            }
        }

        private void Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            _navigatedCount++;
        }

        private void Tick(object sender, EventArgs e)
        {
            // Each tick while URIs remain hands out the next one and resets the counters, so only
            // the last URI's navigations decide completion.
            if (_queue.Count > 0)
            {
                _navigatingCount = 0;
                _navigatedCount = 0;
                var url = _queue.Dequeue();
                Next?.Invoke(this, url);
                return;
            }

            // With the queue drained, completion means every started navigation has finished; the
            // ten-second cap from Start ends the wait even if a page never finishes loading.
            if (_navigatingCount == _navigatedCount || (DateTime.Now - _startTime) > TimeSpan.FromSeconds(10))
            {
                // The handlers are detached before Done is raised.
                _logoutTimer.Dispose();
                _logoutTimer = null;
                _browser.Navigated -= _logoutNavigatedHandler;
                _browser.Navigating -= _logoutNavigatingHandler;
                Done?.Invoke(this, new EventArgs());
            }
        }

        public void Dispose()
        {
            _logoutTimer?.Dispose();
            _logoutTimer = null;
            _browser.Navigated -= _logoutNavigatedHandler;
            _browser.Navigating -= _logoutNavigatingHandler;
        }
    }
}
