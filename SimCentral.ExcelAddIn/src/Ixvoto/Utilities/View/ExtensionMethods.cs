using System.Windows.Threading;

namespace Ixvoto.Utilities.View
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Runs the action at once when already on the dispatcher thread, which avoids a needless
        /// marshal; otherwise Invoke blocks until the UI thread has run it.
        /// </summary>
        public static void InvokeIfRequired(this Dispatcher _this, System.Action a)
        {
            if (_this.CheckAccess())
            {
                // The calling thread owns the Dispatcher, and hence, the UI element
                a();
            }
            else
            {
                _this.Invoke(a);
            }
        }
    }
}
