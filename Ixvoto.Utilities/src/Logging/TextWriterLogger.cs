/*
 * Sends each logger write straight to a wrapped TextWriter and flushes after every call, so text
 * reaches the underlying writer at once; disposing the logger also disposes that writer.
 */
using System.IO;
using Ixvoto.Utilities.Env;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Class which wraps a textWriter and prepends a time and thread stamp onto each line
    /// </summary>
    public class TextWriterLogger : LoggerBase
    {
        private readonly TextWriter textWriter;

        public TextWriterLogger(TextWriter textWriter, ISystemEnvironment systemEnvironment = null) : base(systemEnvironment)
        {
            this.textWriter = textWriter;
        }

        /// <summary>
        /// The null check lets a logger built with a null writer be disposed without throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            textWriter?.Dispose();
            base.Dispose(disposing);
        }

        public override void HandleWrite(string message)
        {
            textWriter.Write(message);
            textWriter.Flush();
        }

        public override void HandleWriteLine(string message)
        {
            textWriter.WriteLine(message);
            textWriter.Flush();
        }
    }
}
