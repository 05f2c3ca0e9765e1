/*
 * Keeps the latest message per key and mirrors them to a diagnostics text file. Set stores or
 * replaces an entry and pushes a signal into stateChanged. The first Set also starts a Sample
 * subscription on the injected scheduler, which rewrites the whole file from Report at most once
 * per configured gap. The file path is fixed at first initialization from the logs folder, app
 * name and instance qualifier. Dispose ends the sampled writes; the entries stay in memory.
 */
using SimCentral.Rts.Shared.Settings;
using System;
using System.Collections.Concurrent;
using System.Composition;
using System.IO;
using System.Text;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using SimCentral.Rts.Shared.Container;

namespace SimCentral.Rts.Shared.Logging
{
	[Export]
	[Shared]
	public class DiagnosticsState : IDisposable
	{
		public enum CallDescriptions
		{
			RunSequenceEvent,
		}

		class Entry
		{
			public DateTime Timestamp { get; set; }
			public string Message { get; set; }
		}

		private const string DateTimeFmt = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// Keyed by a name the caller chooses; a later Set with the same key replaces the message
		/// and timestamp, so the file has one line per key.
		/// </summary>
		private readonly ConcurrentDictionary<string, Entry> state = new ConcurrentDictionary<string, Entry>();

		private bool isInitialized = false;
		private readonly object initLock = new object();
		private readonly LoggerUtilities loggerUtilities;
		private readonly RtsSettingsService rtsSettingsService;
		private readonly InternalSettingsService internalSettingsService;
		private InternalSettings Internal => this.internalSettingsService.InternalSettings;
		private readonly ContainerSettings containerSettings;
		private Serilog.ILogger Log => loggerUtilities.LoggerSession.Log;
		private readonly IScheduler scheduler;
		private IDisposable writer;
		private readonly Subject<bool> stateChanged = new Subject<bool>();

		[ImportingConstructor]
		public DiagnosticsState(LoggerUtilities loggerUtilities, RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService,
			ContainerSettings containerSettings, IScheduler scheduler)
		{
			this.loggerUtilities = loggerUtilities;
			this.rtsSettingsService = rtsSettingsService;
			this.internalSettingsService = internalSettingsService;
			this.containerSettings = containerSettings;
			this.scheduler = scheduler;
		}

		/// <summary>
		/// Runs lazily on the first Set, so nothing is written until there is state. The flag is
		/// guarded by a lock.
		/// </summary>
		private void Initialize()
		{
			lock (initLock)
			{
				if (isInitialized) return;
				var fileName = this.GetFilePath();
				// Sample emits only the latest signal in each interval, and nothing when no Set
				// occurred. Ten Sets within one 1000 ms gap give one file write, and each write
				// reports the full current state.
				writer = this.stateChanged.Sample(TimeSpan.FromMilliseconds(this.Internal.diagnostics_write_gap_milliseconds), this.scheduler).Subscribe(_ =>
				{
					try
					{
						this.WriteFile(fileName);
					}
					catch (Exception)
					{
						// Already logged by WriteFile; later changes are written again.
					}
				});
				// Marked done before the first write, so a failing write rethrown to Set does not
				// cause initialization to repeat and create a second subscription.
				isInitialized = true;
				// Runs before Set stores its entry, so this write holds only the entries present
				// at that moment; the new entry reaches the file through the sampled write.
				this.WriteFile(fileName);
			}
		}

		public void Dispose() => writer?.Dispose();

		public string Report()
		{
			// An empty map gives an empty string, so a write made with no entries leaves an empty
			// file.
			if (state.IsEmpty)
			{
				return string.Empty;
			}

			var sb = new StringBuilder();

			sb.Append("<Diagnostics>\n");

			sb.AppendFormat(CultureInfo.InvariantCulture, "Name: {0}, {1}\n", this.containerSettings.AppName, this.containerSettings.InstanceQualifier);

			sb.AppendFormat(CultureInfo.InvariantCulture, "Time: {0}\n", DateTime.Now.ToString(DateTimeFmt, CultureInfo.InvariantCulture));
			foreach (var item in state)
			{
				// Single quotes are doubled because values are wrapped in single quotes: a message
				// it's becomes 'it''s'.
				var key = item.Key.Replace("'", "''");
				// Entry times use the invariant general format, unlike the header's DateTimeFmt.
				var timestampString = item.Value.Timestamp.ToString(CultureInfo.InvariantCulture);
				var msg = item.Value.Message.Replace("'", "''");
				sb.AppendFormat(CultureInfo.InvariantCulture, "    {0}: '{1}': '{2}'\n", timestampString, key, msg);
			}

			sb.Append("</Diagnostics>\n");
            return sb.ToString();
		}

		public void Set(string key, string msg)
		{
			try
			{
				// Exceptions from initialization or from the first write are logged here and are
				// not passed to the caller.
				this.Initialize();
				var entry = new Entry { Message = msg, Timestamp = DateTime.Now };
				this.state.AddOrUpdate(key, entry, (_, _) => entry);
				this.stateChanged.OnNext(true);
			}
			catch (Exception ex)
			{
				loggerUtilities.LogException(ex);
			}
		}

		public void Set(string key, string format, params object[] args)
		{
			// Formatting errors, such as a format needing more args than given, throw here,
			// outside the inner Set's handler.
			this.Set(key, string.Format(CultureInfo.InvariantCulture, format, args));
		}

		private void WriteFile(string filePath)
		{
			try
			{
                File.WriteAllText(filePath, this.Report());
			}
			catch (Exception e)
			{
				Log.Error(e, "Could not write file: {0}", filePath);
				// Rethrowing here reaches Set's handler on the first write; the Sample
				// subscription catches it so later writes continue.
				throw;
			}
		}

		private string GetFilePath()
		{
			string logsFolder = rtsSettingsService.GetLogsFolder();
			string instanceQualifier = containerSettings.InstanceQualifier;
			var internalLocal = this.Internal;
            return Path.Combine(logsFolder, 
                string.Format(CultureInfo.InvariantCulture, 
                    "{0}_{1}_{2}{3}", 
                    Path.GetFileNameWithoutExtension(internalLocal.diagnostics_txt), 
                    containerSettings.AppName,
                    InternalSettingsService.GetNameOrDefault(instanceQualifier), 
                    Path.GetExtension(internalLocal.diagnostics_txt)));
		}
	}
}
