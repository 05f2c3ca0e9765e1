/*
 * Logs exceptions through the session's current logger and builds timestamped data file paths in
 * the logs folder. For each exception, LogException writes a Fatal event with the exception and
 * returns a text. For gRPC RpcException that text is the short fatal message; for any other
 * exception it also writes an Error event with a one-line message and returns that. An
 * AggregateException is flattened, each inner exception is logged this way, and the results are
 * joined one per line.
 */
using SimCentral.Rts.Shared.Interfaces.Logging;
using SimCentral.Rts.Shared.Settings;
using Grpc.Core;
using System;
using System.Composition;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;

namespace SimCentral.Rts.Shared.Logging
{
	[Export]
	[Shared]
	public class LoggerUtilities
	{
		private readonly RtsSettingsService rtsSettingsService;
		public ILoggerSession LoggerSession { get; set; }
		
		[ImportingConstructor]
		public LoggerUtilities(ILoggerSession loggerSession, RtsSettingsService rtsSettingsService)
		{
			this.LoggerSession = loggerSession;
			this.rtsSettingsService = rtsSettingsService;
		}
		
		public string LogException(Exception exception, string optionalMessage = null)
		{
			var log = this.LoggerSession.Log;

			if (exception is not AggregateException ae)
			{
				return LogEx(exception);
			}

			return ae.Flatten().InnerExceptions.Aggregate(new StringBuilder(), (sb, e) => sb.AppendLine(LogEx(e))).ToString();
			
			string LogEx(Exception ex)
            {
                // With no optionalMessage, an InvalidOperationException gives "Exception
                // InvalidOperationException".
                string fatalMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}", string.IsNullOrEmpty(optionalMessage) ? "Exception" : optionalMessage, ex.GetType().Name);
                log.Fatal(ex, "{FatalMsg}", fatalMessage);

                if (ex is RpcException)
                {
                    return fatalMessage;
                }

                string errorMessage = string.Format(CultureInfo.InvariantCulture, "{0} logged: {1}", fatalMessage, ex.Message);
                // Only the first line is kept: on Linux, the message "Bad\nmore" gives "Exception
                // InvalidOperationException logged: Bad".
                int idx = errorMessage.IndexOf(Environment.NewLine, StringComparison.OrdinalIgnoreCase);
                if (idx >= 0)
                {
                    errorMessage = errorMessage.Substring(0, idx);
                }
                log.Error("{ErrorMsg}", errorMessage);

                return errorMessage;
            }
		}

		public void HandleException(Action action)
		{
			try
			{
				// Exceptions from the action are logged and swallowed, so the caller cannot tell
				// that it failed.
				action();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        public string GetLogDataFilePath(string qualifier, string filenameTemplate)
        {
            string instanceId = this.rtsSettingsService.EncodeSequenceFullName(qualifier);
            // The template run.csv gives run_<id>_<UTC time as yyyyMMdd_HHmmss>.csv, so files made
            // in the same second for the same qualifier share a name.
            string dataFilename = string.Format(
                CultureInfo.InvariantCulture, 
                "{0}_{1}_{2:yyyyMMdd_HHmmss}{3}", 
                Path.GetFileNameWithoutExtension(filenameTemplate),
                instanceId,
                DateTime.UtcNow, 
                Path.GetExtension(filenameTemplate));
            var logFolder = this.rtsSettingsService.GetLogsFolder();
            return Path.Combine(logFolder, dataFilename);
        }
    }
}
