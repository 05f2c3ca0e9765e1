using Ixvoto.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace SolutionEngine.Solvers
{
    public class SolverParameters
    {
        private const string SolverParametersEnvironmentPrefix = "SolverParameters.";

        /// <summary>
        /// Carries only the key "BackToDefaults"; when environment entries exist they are merged in
        /// as well.
        /// </summary>
        public static readonly SolverParameters RestoreDefaultSolverParameters
            = new SolverParameters(new Dictionary<string, double> { { "BackToDefaults", 0 } });

        private static IReadOnlyDictionary<string, double> environmentConfiguration;
        private readonly IReadOnlyDictionary<string, double> solverParameters;

        public static IReadOnlyDictionary<string, double> EnvironmentConfiguration
        {
            get
            {
                // Built once on first access and cached; later configuration changes are seen only
                // after ResetEnvironmentParameters.
                return environmentConfiguration ?? (environmentConfiguration = CreateEnvironmentConfiguration());
            }
        }

        private static IReadOnlyDictionary<string, double> CreateEnvironmentConfiguration()
        {
            var environmentConfigurationDictionary = new Dictionary<string, double>();

            // The prefix is matched ignoring case and stripped, so "SolverParameters.MaxIter"
            // becomes "MaxIter"; blank or non-numeric values are skipped.
            foreach (var key in ConfigurationManager.AppSettings.AllKeys.Where(a => a.StartsWith(SolverParametersEnvironmentPrefix,
                 StringComparison.InvariantCultureIgnoreCase)))
            {
                var value = ConfigurationManager.AppSettings[key];

                if (!string.IsNullOrEmpty(value))
                {
                    double numericValue;

                    // Parsing uses the current culture, so the decimal separator depends on the
                    // machine.
                    if (double.TryParse(value, out numericValue))
                    {
                        var solverParameterName = key.Substring(SolverParametersEnvironmentPrefix.Length);
                        environmentConfigurationDictionary[solverParameterName] = numericValue;
                    }
                }
            }

            return environmentConfigurationDictionary;
        }

        public static void ResetEnvironmentParameters()
        {
            // Only clears the cache; instances already built keep the dictionary they merged at
            // construction.
            environmentConfiguration = null;
        }

        public SolverParameters(IReadOnlyDictionary<string, double> solverParameters)
        {
            if (EnvironmentConfiguration.Count > 0)
            {
                if (solverParameters == null)
                {
                    // With a null argument the shared environment dictionary itself is held, so
                    // every such instance sees the same object.
                    this.solverParameters = EnvironmentConfiguration;
                    return;
                }

                // Keys are matched ignoring case only in this merged dictionary; the
                // environment-only and no-environment paths keep the comparer of the dictionary
                // they were given.
                var newConfigurationParameterDictionary = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

                foreach (var kvp in EnvironmentConfiguration)
                {
                    newConfigurationParameterDictionary[kvp.Key] = kvp.Value;
                }

                // Explicit settings are copied after the environment entries so they win on the
                // same key, e.g. environment Tol=1e-6 and explicit tol=1e-8 gives 1e-8.
                foreach (var kvp in solverParameters)
                {
                    newConfigurationParameterDictionary[kvp.Key] = kvp.Value;
                }

                this.solverParameters = newConfigurationParameterDictionary;
                return;
            }

            // With no environment entries the argument is held as given, possibly null; lookups
            // then treat null as having no parameters.
            this.solverParameters = solverParameters;
        }

        public bool IsEmpty()
        {
            return solverParameters.IsNullOrEmpty();
        }

        /// <summary>
        ///  Helper method that will return a default parameter value when no value is setup for the parameter.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="defaultValue">the default value to be used. </param>
        /// <param name="useDefaultIfValueEqualsThis">pass this in if you want to override the  default value for some known values</param>
        /// <returns>value for the key. if value is not setup, return the defaultValue parameter.</returns>
        public int GetSolverParameterValue(string name, int defaultValue, int useDefaultIfValueEqualsThis = 0)
        {
            // The double result is truncated toward zero, e.g. a stored 2.9 returns 2.
            return (int)GetSolverParameterValue(name, (double)defaultValue, (double)useDefaultIfValueEqualsThis);
        }


        public bool TryGetSolverParameterValue(string name, out double value)
        {
            // value is NaN whenever false is returned.
            value = double.NaN;

            if (solverParameters != null)
            {
                return solverParameters.TryGetValue(name, out value);
            }

            return false;
        }

        /// <summary>
        ///  Helper method that will return a default parameter value when no value is setup for the parameter.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="defaultValue">the default value to be used. </param>
        /// <param name="useDefaultIfValueEqualsThis">pass this in if you want to override the  default value for some known values</param>
        /// <returns>value for the key. if value is not setup, return the defaultValue parameter.</returns>
        public double GetSolverParameterValue(string name, double defaultValue, double useDefaultIfValueEqualsThis = 0)
        {
            double parameterValue;
            if (solverParameters != null && solverParameters.TryGetValue(name, out parameterValue) )
            {
                // A stored value within 1e-18 of useDefaultIfValueEqualsThis counts as unset, so
                // with the default 0 a configured 0 yields defaultValue; e.g. value 0, default 50
                // returns 50.
                return Math.Abs(parameterValue - useDefaultIfValueEqualsThis) < 1e-18 ? defaultValue : parameterValue;
            }

            return defaultValue;
        }

        public override string ToString()
        {
            if (solverParameters.IsNullOrEmpty())
            {
                return "SolverParameters is null or empty";
            }

            PooledStringBuilder retviewValue = PooledStringBuilder.GetInstance();
            var sb = retviewValue.Builder;

            // Fewer than five entries give one comma-separated line; more give one aligned line
            // per entry.
            if (solverParameters.Count < 5)
            {
                return string.Join(",  ", solverParameters.Select(kvp => StringUtilities.FormatWith("{0}={1}", kvp.Key, kvp.Value)));
            }

            foreach (var kvp in solverParameters)
            {
                sb.AppendLine(StringUtilities.FormatWith("{0,-20} = {1}", kvp.Key, kvp.Value));
            }

            return retviewValue.ToStringAndFree().TrimEnd();
        }
    }
}
