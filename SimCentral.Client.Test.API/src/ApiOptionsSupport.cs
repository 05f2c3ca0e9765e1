/*
 * Merges layered API option sets into one fully populated ApiOptions. A process-wide ApiOptions
 * holds the baseline, and Filter copies it into a fresh instance before overlaying what the caller
 * passed: another ApiOptions, a bare number read as a timeout, or any other object or JSON string
 * that is serialized and read back as ApiOptions. UpdateFromNoDefaults copies only the fields a
 * source actually sets, and FillUpspecifiedWithDefaults then fills whatever is still unset.
 * Because of that, the last source applied wins.
 */
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    public static class ApiOptionsSupport
    {
        /// <summary>
        /// Shared baseline for every Filter call. Filter copies from it and does not modify it, and
        /// only this assembly can replace it.
        /// </summary>
        public static ApiOptions ApiOptions { get; internal set; } = new ApiOptions();

        /// <summary>
        /// Overlays the set fields of source, then fills the remaining gaps. After this call every
        /// nullable field has a value and every string is non-null.
        /// </summary>
        public static void UpdateFrom(this ApiOptions @this, ApiOptions source)
        {
            @this.UpdateFromNoDefaults(source);
            @this.FillUpspecifiedWithDefaults();
        }

        /// <summary>
        /// Copies a field only when source sets it: a nullable with a value, or a non-empty string.
        /// Null or empty values leave the target as it was, so a partial options object can be
        /// layered on. For example, with target LogLevel "Debug" and source LogLevel "", the target
        /// keeps "Debug".
        /// </summary>
        public static void UpdateFromNoDefaults(this ApiOptions @this, ApiOptions source)
        {
            if (source.Timeout.HasValue)
            {
                @this.Timeout = source.Timeout.Value;
            }

            if (source.BrowseSetupTime.HasValue)
            {
                @this.BrowseSetupTime = source.BrowseSetupTime.Value;
            }

            if (source.SolveTickTime.HasValue)
            {
                @this.SolveTickTime = source.SolveTickTime;
            }

            if (source.EnableApiLogging.HasValue)
            {
                @this.EnableApiLogging = source.EnableApiLogging;
            }

            if (!string.IsNullOrEmpty(source.LogLevel))
            {
                @this.LogLevel = source.LogLevel;
            }

            if (!string.IsNullOrEmpty(source.LogFile))
            {
                @this.LogFile = source.LogFile;
            }

            if (!string.IsNullOrEmpty(source.UseClientAccess))
            {
                @this.UseClientAccess = source.UseClientAccess;
            }

            if (!string.IsNullOrEmpty(source.ClientApp))
            {
                @this.ClientApp = source.ClientApp;
            }

            if (source.WaitForNoSimulationActivity.HasValue)
            {
                @this.WaitForNoSimulationActivity = source.WaitForNoSimulationActivity;
            }

            if (source.WaitOnSolve.HasValue)
            {
                @this.WaitOnSolve = source.WaitOnSolve;
            }

            if (source.WaitOnMessageQueueUpdate.HasValue)
            {
                @this.WaitOnMessageQueueUpdate = source.WaitOnMessageQueueUpdate;
            }

            if (source.ServerPollingTimeInMilliSec.HasValue)
            {
                @this.ServerPollingTimeInMilliSec = source.ServerPollingTimeInMilliSec;
            }

            if (source.UpdateDefaultSnapshot.HasValue)
            {
                @this.UpdateDefaultSnapshot = source.UpdateDefaultSnapshot;
            }

            if (source.UpdateVarSolveStatusForChangeVarValueInDynamics.HasValue)
            {
                @this.UpdateVarSolveStatusForChangeVarValueInDynamics = source.UpdateVarSolveStatusForChangeVarValueInDynamics;
            }
        }

        /// <summary>
        /// Assigns a fixed default to each field that is still null, or to each string that is null
        /// or empty. Fields already set are kept. The three string fields without a meaningful
        /// default become empty strings, so they end up non-null.
        /// </summary>
        internal static void FillUpspecifiedWithDefaults(this ApiOptions @this)
        {
            if (!@this.Timeout.HasValue)
            {
                @this.Timeout = 60000;
            }

            if (!@this.BrowseSetupTime.HasValue)
            {
                @this.BrowseSetupTime = 1000;
            }

            if (!@this.SolveTickTime.HasValue)
            {
                @this.SolveTickTime = 100;
            }

            if (!@this.EnableApiLogging.HasValue)
            {
                @this.EnableApiLogging = true;
            }

            if (string.IsNullOrEmpty(@this.LogLevel))
            {
                @this.LogLevel = "Info";
            }

            if (string.IsNullOrEmpty(@this.LogFile))
            {
                @this.LogFile = string.Empty;
            }

            if (string.IsNullOrEmpty(@this.UseClientAccess))
            {
                @this.UseClientAccess = string.Empty;
            }

            if (string.IsNullOrEmpty(@this.ClientApp))
            {
                @this.ClientApp = string.Empty;
            }

            if (!@this.WaitForNoSimulationActivity.HasValue)
            {
                @this.WaitForNoSimulationActivity = true;
            }

            if (!@this.WaitOnSolve.HasValue)
            {
                @this.WaitOnSolve = true;
            }

            if (!@this.WaitOnMessageQueueUpdate.HasValue)
            {
                @this.WaitOnMessageQueueUpdate = true;
            }

            if (!@this.ServerPollingTimeInMilliSec.HasValue)
            {
                @this.ServerPollingTimeInMilliSec = 20;
            }

            if (!@this.UpdateDefaultSnapshot.HasValue)
            {
                @this.UpdateDefaultSnapshot = true;
            }

            if (!@this.UpdateVarSolveStatusForChangeVarValueInDynamics.HasValue)
            {
                @this.UpdateVarSolveStatusForChangeVarValueInDynamics = true;
            }
        }

        /// <summary>
        /// Builds the options for one call. Null returns the baseline copy. An ApiOptions is
        /// overlaid. Anything whose ToString parses as a double sets only Timeout. Everything else
        /// goes through JSON. For example, 2500.7 and the string "30000" both take the numeric
        /// branch, giving Timeout 2500 and 30000.
        /// </summary>
        public static ApiOptions Filter(object param)
        {
            var options = new ApiOptions();
            // Starts from the baseline with defaults filled, so every branch below begins with all
            // fields populated.
            options.UpdateFrom(ApiOptions);

            if (param is ApiOptions paramOptions)
            {
                options.UpdateFrom(paramOptions);
            }
            else if (param is null)
            {
                return options;
            }
            else if (double.TryParse(param.ToString(), out var value))
            {
                // The cast truncates toward zero, so any fractional part is dropped.
                options.Timeout = (int)value;
                return options;
            }
            else
            {
                // Handles JSON text or any object Json.NET can serialize, such as an anonymous
                // object with a Timeout property.
                options.UpdateFromApiOptionLike(param);
                options.FillUpspecifiedWithDefaults();
            }

            return options;
        }

        public static void UpdateFromApiOptionLike(this ApiOptions @this, object param)
        {
            string paramString = null;
            try
            {
                paramString = param is string ? (string)param : JsonConvert.SerializeObject(param);
            // ReSharper disable once EmptyGeneralCatchClause
            }
            catch
            {
            }

            if (paramString is not null)
            {
                try
                {
                    // NullValueHandling.Ignore keeps explicit JSON nulls from being assigned.
                    // UpdateFromNoDefaults then copies only the fields the JSON actually set.
                    var paramApiOptions = JsonConvert.DeserializeObject<ApiOptions>(paramString, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    @this.UpdateFromNoDefaults(paramApiOptions);
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }
        }
    }
}
