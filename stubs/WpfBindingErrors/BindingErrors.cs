// Stand-in for the WpfBindingErrors library (not served here): a listener of WPF's data binding
// trace that hands on each binding error's message, and a switch that turns binding errors into
// exceptions. Written from its callers in 047 (the WPF debugger pane and ribbon group).
using System;
using System.Diagnostics;
using System.Text;

namespace WpfBindingErrors
{
    /// <summary>Raises <see cref="ErrorCatched"/> with each message WPF's data binding trace writes as an error.</summary>
    public class BindingErrorListener : TraceListener
    {
        private readonly StringBuilder message = new StringBuilder();

        public BindingErrorListener()
        {
            var source = PresentationTraceSources.DataBindingSource;
            source.Switch.Level |= SourceLevels.Error;
            source.Listeners.Add(this);
        }

        public event Action<string> ErrorCatched;

        public override void Write(string text) => message.Append(text);

        public override void WriteLine(string text)
        {
            var error = message.Append(text).ToString();
            message.Clear();
            ErrorCatched?.Invoke(error);
        }

        protected override void Dispose(bool disposing)
        {
            PresentationTraceSources.DataBindingSource.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>While attached, a binding error is thrown as a <see cref="BindingException"/>.</summary>
    public static class BindingExceptionThrower
    {
        private static BindingErrorListener listener;

        public static bool IsAttached => listener != null;

        public static void Attach()
        {
            listener = new BindingErrorListener();
            listener.ErrorCatched += error => throw new BindingException(error);
        }

        public static void Detach()
        {
            listener.Dispose();
            listener = null;
        }
    }

    public class BindingException : Exception
    {
        public BindingException(string message)
            : base(message)
        {
        }
    }
}
