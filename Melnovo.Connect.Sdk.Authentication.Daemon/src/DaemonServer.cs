/*
 * Finds, starts and checks a daemon process that belongs to one pipe name. A daemon counts as this
 * server's when its process name matches and its command line, read through WMI, contains
 * "-pipename <name>". Pid and IsRunning repeat that search every time they are read. Start
 * launches the executable from the folder chosen by GetExeDirectory, passing the same argument. It
 * then reports IsRunning instead of the result of the launch itself.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    [ExcludeFromCodeCoverage]
    public class DaemonServer : IDaemonServer
    {
        /// <summary>
        /// Used both as the name to search processes by and as the folder name beside this
        /// assembly.
        /// </summary>
        private const string ProcessName = "Melnovo.Connect.Sdk.Daemon";

        private const string ExeName = ProcessName + ".exe";

        /// <summary>
        /// The same argument built from this value is passed at launch and then looked for in
        /// command lines, so it ties a launch to its later lookups.
        /// </summary>
        private readonly string _pipeName;

        /// <summary>
        /// With MELNOVO_CONNECT_SERVER_LOCATION empty or whitespace, this is the ProcessName
        /// folder beside this assembly. A rooted value is used as is, and a relative value goes
        /// under that folder. Example: "bin" gives &lt;assembly
        /// dir&gt;\Melnovo.Connect.Sdk.Daemon\bin.
        /// </summary>
        private static string GetExeDirectory()
        {
            var exeDirectory = Environment.ServerLocation;

            var assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var exePath = Path.Combine(assemblyDirectory, ProcessName);

            if (string.IsNullOrWhiteSpace(exeDirectory))
            {
                return exePath;
            }
            else if (Path.IsPathRooted(exeDirectory))
            {
                return exeDirectory;
            }
            else
            {
                return Path.Combine(exePath, exeDirectory);
            }
        }

        private string PipeNameArgument()
        {
            return "-pipename " + _pipeName;
        }

        private Process? FindProcess()
        {
            // Starts as an empty array so the finally block can loop safely even when
            // GetProcessesByName throws.
            Process[] processes = new Process[0];
            Process? found = null;
            try
            {
                processes = Process.GetProcessesByName(ProcessName);
                // Among processes that have not exited, newest start time first, the first whose
                // command line contains the pipe argument wins. Any exception during the search
                // yields null.
                found = processes
                    .Where(p => !p.HasExited)
                    .OrderByDescending(p => p.StartTime)
                    .Select(p => new { Process = p, CommandLine = GetCommandLine(p) })
                    .ToArray()
                    .Where(p => p.CommandLine != null && p.CommandLine.IndexOf(PipeNameArgument(), StringComparison.OrdinalIgnoreCase) >= 0)
                    .FirstOrDefault()?.Process;
                return found;
            }
            catch
            {
                return null;
            }
            finally
            {
                // Every process object except the one returned is disposed here. The caller owns
                // the returned one, and Pid disposes it.
                foreach (var p in processes)
                {
                    if (p != found)
                    {
                        p.Dispose();
                    }
                }
            }
        }

        private static string? GetCommandLine(Process process)
        {
            // WMI query for this process id. SingleOrDefault gives null when no row comes back,
            // for example after the process has ended.
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
            {
                using (ManagementObjectCollection results = mos.Get())
                {
                    return results.Cast<ManagementBaseObject>().SingleOrDefault()?["CommandLine"]?.ToString();
                }
            }
        }

        public int? Pid
        {
            get
            {
                // The found process is disposed as soon as its id has been read.
                using (var process = FindProcess())
                {
                    return process?.Id;
                }
            }
        }

        /// <summary>
        /// Each read runs a full WMI-backed search.
        /// </summary>
        public bool IsRunning => Pid.HasValue;

        public DaemonServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        public bool Start()
        {
            try
            {
                var exeDirectory = GetExeDirectory();

                var exePath = Path.Combine(exeDirectory, ExeName);

                // This throw is caught below, so Start still returns IsRunning. That is true if a
                // matching daemon was already running.
                if (!File.Exists(exePath))
                {
                    throw new FileNotFoundException("Cannot find Daemon application", exePath);
                }

                var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = exePath,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        Arguments = PipeNameArgument(),
                        WorkingDirectory = exeDirectory
                    }
                };

                // If the launch failed or the process exited at once, the redirected error stream
                // is read to its end and the text is discarded.
                if (!process.Start() || process.HasExited)
                {
                    process.StandardError.ReadToEnd();
                }
            }
            catch
            {
            }

            // The result comes from a fresh search, so it is true whenever any matching daemon
            // runs, whether or not this launch succeeded.
            return IsRunning;
        }
    }
}
