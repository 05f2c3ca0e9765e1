using Microsoft.Win32;
using System;
using System.Diagnostics;
using Windows.Win32;
using Windows.Win32.Foundation;

namespace Ixvoto.Utilities
{
    public static class RegistryReader
    {
        private static RegistryKey? Get64RegistryKey(string keyPath, RegistryHive hive)
        {
            var view = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
            if (string.IsNullOrEmpty(keyPath)) return view;
            using (view) return view.OpenSubKey(keyPath);
        }

        private static RegistryKey? Get32RegistryKey(string keyPath, RegistryHive hive)
        {
            var view = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
            if (string.IsNullOrEmpty(keyPath)) return view;
            using (view) return view.OpenSubKey(keyPath);
        }

        public static object GetRegistryValue(string keyPath, string keyName, RegistryHive hive = RegistryHive.LocalMachine)
        {
            var registryKey = Get64RegistryKey(keyPath, hive);

            // Fall back to the 32-bit view if the entry was not found
            // or the process runs under WOW64.
            if (registryKey == null || InternalCheckIsWow64())
            {
                registryKey?.Dispose();
                registryKey = Get32RegistryKey(keyPath, hive);
            }

            using (registryKey)
            {
                return registryKey?.GetValue(keyName);
            }
        }

        public static bool InternalCheckIsWow64()
        {
            if ((Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1) || Environment.OSVersion.Version.Major >= 6)
            {
                using (var p = Process.GetCurrentProcess())
                {
                    return PInvoke.IsWow64Process(p.SafeHandle, out BOOL retVal) && retVal;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool InternalCheckIsLongPathsEnabled()
        {
            // long path enabled key is a DWORD
            // a value of 1 indicates enablement
            // by default the setting is not configured and enabled

            // user could have already enabled via group policy overriding default, 
            // or could have manually modified registry, 
            // ignore error

            try
            {
                var value = Ixvoto.Utilities.RegistryReader.GetRegistryValue(@"SYSTEM\CurrentControlSet\Control\FileSystem", "LongPathsEnabled", RegistryHive.LocalMachine);
                if (value != null && 1 == (Int32)value)
                {
                    return true;
                }
            }
            catch
            {
                // reading long path config can only be consumed explicitly and should not generate log traffic
            }
            return false;
        }
    }
}
