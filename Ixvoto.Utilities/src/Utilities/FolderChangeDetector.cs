/*
 * Watches a folder for file events and runs a callback on a background task whenever changes
 * arrive. Watcher handlers bump a shared counter and signal an AutoResetEvent. The background loop
 * wakes on that signal and reruns the callback until the counter stops moving, so a burst of
 * events collapses into a few calls. Dispose cancels the token, waits for the task and then
 * releases the event.
 */
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using lanvetra.core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvoto.Utilities.Utilities
{
	public class FolderChangeDetector : IDisposable
	{
		public const string WatchingFolderTag = "Watching folder";
		public const string ChangeDetectedTag = "Change detected";

		private CancellationTokenSource cancellationTokenSource;
		private AutoResetEvent changeDetected;
		/// <summary>
		/// Incremented atomically from watcher event threads and read by the background loop
		/// without a lock.
		/// </summary>
		private int changeCount;
		private Task task;

		public string WatchFolder { get; private set; }
		public IReadOnlyList<string> Extensions { get; private set; }

		public void Initialize(Action onChangeAction, string watchFolder, params string[] extensions)
		{
			this.WatchFolder = watchFolder;
			this.Extensions = extensions;
			// Creates the folder if it is missing, so the watcher always has an existing path; it
			// does nothing if the folder already exists.
			Directory.CreateDirectory(WatchFolder);

			var watcher = new FileSystemSafeWatcher(WatchFolder, extensions)
			{
				NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite
			};
			watcher.Created += (_, e) => this.Changed(e.FullPath);
			watcher.Changed += (_, e) => this.Changed(e.FullPath);
			watcher.Deleted += (_, e) => this.Changed(e.FullPath);
			watcher.Renamed += (_, e) => this.Changed(e.FullPath);

			this.changeDetected = new AutoResetEvent(false);
			cancellationTokenSource = new CancellationTokenSource();
			var cancellationToken = cancellationTokenSource.Token;
			SetupBackgroundAction(onChangeAction, watcher, cancellationToken);
		}

		private void SetupBackgroundAction(Action onChangeAction, FileSystemSafeWatcher watcher, CancellationToken cancellationToken)
		{
			this.task = Task.Run(() =>
			{
				int lastChangeCount = 0;
				watcher.EnableRaisingEvents = true;

				LogUtilities.LogInfo(WatchingFolderTag + " '{0}' for changes".FormatWith(this.WatchFolder));

				while (this.WaitForChange(watcher, cancellationToken))
				{
					// Example: the callback runs at count 1, and three events arrive meanwhile, so
					// the count reaches 4; since 4 differs from 1, the callback runs once more and
					// then the loop exits.
					while (this.changeCount != lastChangeCount)
					{
						lastChangeCount = this.changeCount;
						onChangeAction();
					}
				}
			}, cancellationTokenSource.Token);
		}

		private bool WaitForChange(FileSystemSafeWatcher watcher, CancellationToken cancellationToken)
		{
			// WaitAny returns the index of the signalled handle, so 0 means a change and 1 means
			// cancellation.
			int handle = WaitHandle.WaitAny(new WaitHandle[] { this.changeDetected, cancellationToken.WaitHandle} );
			if (handle == 1)
			{
				watcher.EnableRaisingEvents = false;
				return false;
			}
			return true;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cancel();

				this.changeDetected?.Dispose();
			}
		}
		
		private void Cancel()
		{
			if (cancellationTokenSource == null)
			{
				return;
			}

			this.cancellationTokenSource.Cancel();
			try
			{
				this.task.WaitMax(-2, 600000);
			}
			catch (AggregateException e)
			{
				// Cancellation surfaces here as TaskCanceledException, which is filtered out so
				// that only real failures are logged.
				LogNonCancelExceptions(e);
			}
			finally
			{
				cancellationTokenSource.Dispose();
			}
		}

		private static void LogNonCancelExceptions(AggregateException e)
		{
			var nonCancelExceptions = e.InnerExceptions.Where(a => !(a is TaskCanceledException));
			foreach (var exception in nonCancelExceptions)
			{
				LogUtilities.LogError(e.Message + " : " + exception?.ToString());
			}
		}

		private void Changed(string fullPath)
		{
			Interlocked.Increment(ref changeCount);
			LogUtilities.LogInfo(ChangeDetectedTag + " in {0}.  ({1})".FormatWith(fullPath, changeCount));
			// The event stays set until WaitAny consumes it, so a change that arrives while the
			// callback is running still triggers another pass.
			this.changeDetected?.Set();
		}
	}
}
