using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SimCentral.PlatformAbstractions.Interfaces.Threading;

namespace SimCentral.PlatformAbstractions.Threading
{
    /// <summary>
    /// A named event that other processes can see, kept as files in the temp folder: "NAME.event"
    /// holds the creating process id and the reset mode and exists while the event does (an event
    /// whose creator has exited counts as gone), and "NAME.set" exists while the event is set.
    /// </summary>
    internal sealed class FileEventWaitHandle : IEventWaitHandleWrapper
    {
        private const int PollMilliseconds = 50;
        private readonly string eventFile;
        private readonly string setFile;
        private readonly EventResetMode mode;
        private readonly bool owner;

        private FileEventWaitHandle(string name, EventResetMode mode, bool owner)
        {
            string folder = Path.Combine(Path.GetTempPath(), "SimCentral.Events");
            Directory.CreateDirectory(folder);
            string fileName = new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c).ToArray());
            eventFile = Path.Combine(folder, fileName + ".event");
            setFile = Path.Combine(folder, fileName + ".set");
            this.mode = mode;
            this.owner = owner;
        }

        public static FileEventWaitHandle Create(bool initialState, EventResetMode mode, string name, out bool createdNew)
        {
            var existing = TryOpenExisting(name);
            createdNew = existing == null;
            if (!createdNew)
            {
                return existing;
            }
            var handle = new FileEventWaitHandle(name, mode, true);
            File.WriteAllText(handle.eventFile, string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", Process.GetCurrentProcess().Id, mode));
            if (initialState) handle.Set(); else handle.Reset();
            return handle;
        }

        public static FileEventWaitHandle TryOpenExisting(string name)
        {
            var probe = new FileEventWaitHandle(name, EventResetMode.AutoReset, false);
            try
            {
                string[] lines = File.ReadAllLines(probe.eventFile);
                int pid = int.Parse(lines[0], CultureInfo.InvariantCulture);
                if (pid != Process.GetCurrentProcess().Id && Process.GetProcessById(pid).HasExited)
                {
                    return null;
                }
                return new FileEventWaitHandle(name, (EventResetMode)Enum.Parse(typeof(EventResetMode), lines[1]), false);
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                // No event file, or its creator is no longer running.
                return null;
            }
        }

        public bool Set()
        {
            File.WriteAllText(setFile, string.Empty);
            return true;
        }

        public bool Reset()
        {
            File.Delete(setFile);
            return true;
        }

        public bool WaitOne() => WaitOne(Timeout.Infinite);

        public bool WaitOne(int millisecondsTimeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (IsSignaled())
                {
                    return true;
                }
                if (millisecondsTimeout != Timeout.Infinite && watch.ElapsedMilliseconds >= millisecondsTimeout)
                {
                    return false;
                }
                Thread.Sleep(PollMilliseconds);
            }
        }

        private bool IsSignaled()
        {
            if (!File.Exists(setFile))
            {
                return false;
            }
            if (mode == EventResetMode.ManualReset)
            {
                return true;
            }
            // An auto-reset event releases one waiter: only the waiter whose move succeeds takes it.
            string claimed = setFile + "." + Guid.NewGuid().ToString("N");
            try
            {
                File.Move(setFile, claimed);
                File.Delete(claimed);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (owner)
            {
                File.Delete(setFile);
                File.Delete(eventFile);
            }
        }
    }
}
