using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Logger that writes to <see cref="System.Diagnostics.Trace"/> and redirects console output to it
    /// </summary>
    public class TraceLogger : LoggerBase
    {
        private bool loggerExists;
        private string eventSource;

        /// <summary>
        /// Constructing this logger replaces Console.Out process-wide until it is disposed.
        /// </summary>
        public TraceLogger() : base(null)
        {
            InitializeLogLevel();

            // Override stdout for capturing script outputs
            ConsoleWriter = new ConsoleTextWriter();
        }

        /// <summary>
        /// Closing the console writer puts the previous Console.Out back, so dispose order matters
        /// if several loggers swap it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ConsoleWriter?.Close();
            base.Dispose(disposing);
        }

        public TextWriter ConsoleWriter { get; }

        public override void HandleWrite(string message)
        {
            Trace.Write(message);
        }

        public override void HandleWriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public override void Flush()
        {
            Trace.Flush();
        }

        /// <summary>
        /// A null or empty value is stored as null, so callers never see an empty string here.
        /// </summary>
        public override string EventSource
        {
            get => eventSource;
            set
            {
                eventSource = value;
                //sometimes we want to record EventSource for a process where we don't want to write to the Windows log.
                //in such cases a logger will not exist
                if (!string.IsNullOrEmpty(eventSource))
                {
                    loggerExists = LoggerExists;
                    loggerExists = false;
                }
                else
                {
                    loggerExists = false;
                    eventSource = null;
                }
            }
        }

        private static bool LoggerExists
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing is applied while a logger exists, unless the name is null. This way a null name
        /// can always clear the source.
        /// </summary>
        public override void LogSetIdentityName(string identityName)
        {
            if (!loggerExists || identityName == null)
            {
                EventSource = identityName;
            }
        }

        /// <summary>
        /// A TextWriter that sends console output to Trace. Only the char-array and single-character
        /// Writes are overridden, so the other writes go through the base class into them.
        /// </summary>
        private class ConsoleTextWriter : TextWriter
        {
            private readonly TextWriter stdConsole;

            // Default constructor
            public ConsoleTextWriter()
            {
                // save off standard console output window
                this.stdConsole = Console.Out;

                // override stdout with our object
                Console.SetOut(this);
            }

            /// <summary>
            /// Console.Out is restored before the base close runs.
            /// </summary>
            public override void Close()
            {
                // reset stdout
                Console.SetOut(this.stdConsole);
                base.Close();
            }

            public override void Write(char[] value, int index, int count)
            {
                Trace.Write(new string(value, index, count));
            }

            public override void Write(char value)
            {
                Trace.Write(value.ToString());
            }

            // Encoding is overridden
            public override Encoding Encoding => Encoding.Default;
        }
    }
}
