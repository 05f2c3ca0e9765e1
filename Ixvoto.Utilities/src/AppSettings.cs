/*
 * Reads the three settings once, in the constructor. Features and flags are keys of two concurrent
 * dictionaries that ignore case; a name that is present is on, and the stored value is not read.
 * The Set methods split a list and switch each name on, adding to the names already on.
 * EnableExperimentalFeature and EnableDiagnosticsFlag switch one name on, or off by removing it.
 * Both Is...On checks treat null as off.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Settings read from the application configuration: "EnableCounters", "ExperimentalFeatures"
    /// and "DiagnosticsFlags" (lists separated by ';' or ','). Features and flags can be switched
    /// on and off at run time; names are compared without regard to case.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        private static readonly char[] Separators = { ';', ',' };

        private readonly ConcurrentDictionary<string, bool> experimentalFeatures = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, bool> diagnosticsFlags = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public AppSettings()
        {
            // TryParse leaves the value false when the key is missing or its text is neither
            // "true" nor "false" in any case.
            bool.TryParse(GetConfigValue("EnableCounters"), out bool enableCounters);
            EnableCounters = enableCounters;
            // The Set methods only add names, so a missing or empty configuration value leaves
            // none on.
            SetExperimentalFeatures(GetConfigValue("ExperimentalFeatures"));
            SetDiagnosticsFlags(GetConfigValue("DiagnosticsFlags"));
        }

        public bool EnableCounters { get; set; }

        public bool IsExperimentalFeatureOn(string featureId)
        {
            return featureId != null && experimentalFeatures.ContainsKey(featureId);
        }

        public void SetExperimentalFeatures(string value)
        {
            foreach (var featureId in Split(value))
            {
                EnableExperimentalFeature(featureId, true);
            }
        }

        public void EnableExperimentalFeature(string featureId, bool enable)
        {
            Enable(experimentalFeatures, featureId, enable);
        }

        public bool IsDiagnosticsFlagsOn(string diagnosticsFlag)
        {
            return diagnosticsFlag != null && diagnosticsFlags.ContainsKey(diagnosticsFlag);
        }

        public IReadOnlyList<string> GetDiagnosticsFlags()
        {
            // Returns a sorted copy, for example flags "b;A" give ["A", "b"].
            return diagnosticsFlags.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public void SetDiagnosticsFlags(string value)
        {
            foreach (var flag in Split(value))
            {
                EnableDiagnosticsFlag(flag, true);
            }
        }

        public void EnableDiagnosticsFlag(string value, bool enable)
        {
            Enable(diagnosticsFlags, value, enable);
        }

        public string GetConfigValue(string configKeyName)
        {
            return ConfigurationManager.AppSettings[configKeyName];
        }

        private static IEnumerable<string> Split(string value)
        {
            // For example "a; b,,c " gives "a", "b" and "c"; entries made only of spaces are
            // dropped after trimming.
            return (value ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        private static void Enable(ConcurrentDictionary<string, bool> set, string name, bool enable)
        {
            // A null or blank name is ignored, whether switching it on or off.
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            if (enable)
            {
                // Setting through the indexer means a repeated name, including one that differs
                // only in case, keeps a single entry.
                set[name.Trim()] = true;
            }
            else
            {
                // Removing a name that is not on does nothing.
                set.TryRemove(name.Trim(), out _);
            }
        }
    }
}
