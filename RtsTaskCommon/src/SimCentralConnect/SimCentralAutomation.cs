/*
 * Finds an automation client assembly at runtime, loads it by reflection and passes connection
 * options to its static ConnectWithOptions method, then returns the awaited result. Connect tries
 * locations in a fixed order: the program's base directory, then two paths under a folder named by
 * an environment variable, then a scripting folder under an install directory read from the
 * registry. The same registry lookup also gives the server and client executable paths, and an
 * environment variable can override the server path. Options reach the loaded method as a JSON
 * string, and an optional log file named in the options records where the assembly was loaded
 * from.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace SimCentralConnect
{
    public static class SimCentralAutomation
    {
        /// <summary>
        /// These are environment variable names that are checked before the registry, and any %VAR%
        /// references in their values are expanded.
        /// </summary>
        public const string ScInstallDirOverride = "SC_INSTALLDIR";
        public const string ScServerPathOverride = "SC_SERVERDIR";
        private const string AssemblyFilename = "SimCentral.Client.Auto.dll";
        private const string ScAutomation = "SimCentral.Client.Auto.ScAutomation";
        private const string ScSimCentral = "SimCentral";
        private const string ScriptingFolder = "Scripting";
        private const string ServerFolder = "Server";
        private const string ClientFolder = "Client";
        private const string ServerExe = "SimCentral.Server.ConsoleServiceHost.exe";
        private const string FwkFolder = "DotNetFwk";
        private const string ClientExe = "SimCentral.Client.DesktopUI.exe";
        public static async Task<object> Connect(object optionsObj = null)
        {
            // The options are turned into a string map only so that LogFile can be read.
            // ConnectWithOptions receives the raw JSON string, or null when no options were given.
            var json = optionsObj != null ? JsonConvert.SerializeObject(optionsObj) : null;
            var jsonMap = json != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(json) : null;
            var logToFile = string.Empty;
            if (jsonMap != null)
            {
                // When the key is absent, TryGetValue sets logToFile to null, and WriteLine treats
                // that as empty and writes to the console.
                jsonMap.TryGetValue("LogFile", out logToFile);
            }
            // First try is the file beside the program.
            var assemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AssemblyFilename);
            var assembly = Load(assemblyPath);
            var baseFolderOverride = string.Empty;
            if (null == assembly)
            {
                // For example, if the variable holds %ROOT%\App, the second try is the expanded
                // folder plus Scripting\DotNetFwk and then the assembly file name.
                var baseFolder = Environment.GetEnvironmentVariable(ScInstallDirOverride);
                if (baseFolder != null)
                {
                    baseFolderOverride = Environment.ExpandEnvironmentVariables(baseFolder);
                    assemblyPath = Path.Combine(baseFolderOverride, ScriptingFolder, FwkFolder, AssemblyFilename);
                    assembly = Load(assemblyPath);
                }
            }

            // The third try is the override folder itself, and it runs only when the variable was
            // set and the nested path did not load.
            if (null == assembly && !String.IsNullOrEmpty(baseFolderOverride))
            {
                assemblyPath = Path.Combine(baseFolderOverride, AssemblyFilename);
                assembly = Load(assemblyPath);
            }
            if (null == assembly)
            {
                // The last try uses the registry install directory. An empty result means no
                // install was recorded, so loading is skipped.
                assemblyPath = GetClientAutoPathFolderFromInstall();
                if (!String.IsNullOrEmpty(assemblyPath))
                {
                    assemblyPath = Path.Combine(assemblyPath, AssemblyFilename);
                    if (!String.IsNullOrEmpty(assemblyPath))
                    {
                        assembly = Load(assemblyPath);
                    }
                }
            }

            object resultObj = null;
            // If the type or method is missing, the null-conditional calls leave resultObj null,
            // and this raises the same exception as a failed load.
            if (null != assembly)
            {
                WriteLine(logToFile, String.Format(CultureInfo.InvariantCulture, "Loaded from: {0}", assemblyPath));
                var automation = assembly.GetType(ScAutomation);
                var mtdConnectWithOptions = automation?.GetMethod("ConnectWithOptions");
                resultObj = mtdConnectWithOptions?.Invoke(null, new object[] { json });
            }

            if (null == resultObj)
            {
                // The message names only the last path that was tried.
                var msg = String.Format(CultureInfo.InvariantCulture, "Could not load '{0}'", assemblyPath);
                Console.WriteLine(msg);
                throw new InvalidOperationException(msg);
            }

            // The return value of the invoked method is cast to Task<object> and awaited without
            // resuming on the captured context.
            return await ((Task<object>)resultObj).ConfigureAwait(false);
        }

        /// <summary>
        /// When a log file is given, each call opens it and appends one line ending in \n.
        /// Otherwise the text goes to the console.
        /// </summary>
        private static void WriteLine(string logToFile, string msg)
        {
            if (!string.IsNullOrEmpty(logToFile))
            {
                File.AppendAllText(logToFile, string.Format(CultureInfo.InvariantCulture, "{0}\n", msg));
            }
            else
            {
                Console.WriteLine(msg);
            }
        }
        /// <summary>
        /// This returns null when the file does not exist or LoadFrom throws FileNotFoundException.
        /// Other load exceptions reach the caller.
        /// </summary>
        private static Assembly Load(string path)
        {
            Assembly assm = null;
            try
            {
                if (File.Exists(path))
                {
                    assm = Assembly.LoadFrom(path);
                }
            }
            catch (FileNotFoundException) { }
            return assm;
        }

        /// <summary>
        /// The environment variable wins. Otherwise the path comes from the registry, and the
        /// result is an empty string when no install directory is recorded.
        /// </summary>
        public static string GetDefaultServerProcessLocation()
        {
            var serverLocation = Environment.GetEnvironmentVariable(ScServerPathOverride);
            if (serverLocation != null)
            {
                serverLocation = Environment.ExpandEnvironmentVariables(serverLocation);
                return serverLocation;
            }

            return GetServerExePathFromInstall();
        }

        /// <summary>
        /// This returns a folder, not a file, or an empty string when no install directory is
        /// found.
        /// </summary>
        public static string GetClientAutoPathFolderFromInstall()
        {
            var simscipath = GetZaldeLinPathFromInstall();
            return simscipath == null
                ? String.Empty
                : Path.Combine(Environment.ExpandEnvironmentVariables(simscipath),
                    ScSimCentral, ScriptingFolder, FwkFolder);
        }

        public static string GetServerExePathFromInstall()
        {
            var simscipath = GetZaldeLinPathFromInstall();
            if (simscipath != null)
            {
                simscipath = Environment.ExpandEnvironmentVariables(simscipath);
                return Path.GetFullPath(Path.Combine(simscipath, ScSimCentral, ServerFolder, ServerExe));
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the server lookup, this throws FileNotFoundException instead of returning empty
        /// when the registry has no install directory.
        /// </summary>
        public static string GetDefaultClientExecutableLocation()
        {
            var simscipath = GetZaldeLinPathFromInstall();
            simscipath = simscipath ?? throw new FileNotFoundException("Failed to resolve SimCentral Client UI executable.");
            simscipath = Environment.ExpandEnvironmentVariables(simscipath);
            return Path.GetFullPath(Path.Combine(simscipath, ScSimCentral, ClientFolder, ClientExe));
        }

        /// <summary>
        /// The lookup order is the current user, then the local machine, then the 32-bit
        /// WOW6432Node view, and the first non-null value wins. A value that is not a string
        /// becomes null through the as cast.
        /// </summary>
        private static string GetZaldeLinPathFromInstall()
        {
            var installDir = ReadInstallDir(Registry.CurrentUser, @"Software\ZALDELIN\SimCentral")
                             ?? ReadInstallDir(Registry.LocalMachine, @"Software\ZALDELIN\SimCentral");

            if (installDir == null)
            {
                installDir = ReadInstallDir(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\ZALDELIN\SimCentral");
            }

            return installDir as string;
        }

        /// <summary>
        /// This returns null when the key or the InstallDir value is missing, and the key is
        /// disposed after the read.
        /// </summary>
        private static object ReadInstallDir(RegistryKey root, string subKey)
        {
            using (var key = root.OpenSubKey(subKey))
            {
                return key?.GetValue("InstallDir");
            }
        }
    }
}
