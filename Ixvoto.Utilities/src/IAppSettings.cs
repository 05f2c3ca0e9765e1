using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Application configuration settings
    /// </summary>
    public interface IAppSettings : IZaldeLinPerfCounterSettings, IExperimentalFeatures, IDiagnosticsFlags
    {
        /// <summary>
        /// Sets the <see cref="IExperimentalFeatures.IsExperimentalFeatureOn"/> using the specified value.
        /// </summary>
        /// <param name="value">String containing comma delimited list or single ExperimentalFeature</param>
        void SetExperimentalFeatures(String value);

        /// <summary>
        /// Enables the specified ExperimentalFeature.
        /// </summary>
        /// <param name="featureId">The ExperimentalFeature id.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        void EnableExperimentalFeature(String featureId, Boolean enable);

        /// <summary>
        /// Gets the diagnostics flags.
        /// </summary>
        /// <returns></returns>
        IReadOnlyList<String> GetDiagnosticsFlags();

        /// <summary>
        /// Sets the <see cref="IDiagnosticsFlags.IsDiagnosticsFlagsOn"/> using the specified value.
        /// </summary>
        /// <param name="value">String containing comma delimited list or single diag setting</param>
        void SetDiagnosticsFlags(string value);

        /// <summary>
        /// Enables the specified diag settings feature.
        /// </summary>
        /// <param name="value">The diag settings value.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        void EnableDiagnosticsFlag(String value, Boolean enable);

        /// <summary>
        /// Gets the config value.
        /// </summary>
        /// <param name="configKeyName">Name of the configuration key.</param>
        /// <returns></returns>
        String GetConfigValue(String configKeyName);
    }
}
