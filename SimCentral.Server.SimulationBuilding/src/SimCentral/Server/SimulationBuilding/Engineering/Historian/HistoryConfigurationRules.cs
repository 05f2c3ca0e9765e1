namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Interfaces;
    using IConfigApi = IConfig.NuGet.ASB.Base.V3;
    using Exceptions;

    /// <summary>
    /// Rules that keep the multiples ordered Fast &lt;= Medium &lt;= Slow, with zero integers
    /// rejected.
    /// </summary>
    public static class HistoryConfigurationRules
    {
        /// <summary>
        /// Validates an integer.
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        public static void ValidateInteger(IConfigApi.Data.Value value, string name)
        {
            // Only string-typed values (the client's session proxy sends its strings as TypeString)
            // are accepted; other types raise ArgumentException rather than ConfigurationException.
            if (value.DataType != IConfigApi.Data.ValueDataType.String && value.DataType != IConfigApi.Data.ValueDataType.TypeString)
            {
                throw new ArgumentException("value is expected as string", nameof(value));
            }

            if (!value.IsNonNegativeInteger())
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} must be a non-negative integer.", name));
            }

            // Zero passes the non-negative check, so it is rejected separately.
            if (value.GetNonNegativeInteger() == 0)
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} cannot be 0.", name));
            }
        }

        /// <summary>
        /// Validates the multiple for the history configuration.
        /// </summary>
        /// <param name="updatedValue">The updated history configuration multiple.</param>
        /// <param name="name">Name of the history configuration to update.</param>
        public static void ValidateMultiple(int updatedValue, string name, Dictionary<string, int> doubles)
        {
            // Unrecognized names pass without checks. The dictionary must hold the neighbour keys,
            // or indexing throws KeyNotFoundException.
            switch (name)
            {
                case "Fast":
                    ValidateFastMultiple(updatedValue, name, doubles);
                    break;
                case "Medium":
                    ValidateMediumMultiple(updatedValue, name, doubles);
                    break;
                case "Slow":
                    ValidateSlowMultiple(updatedValue, name, doubles);
                    break;
            }
        }

        /// <summary>
        /// Validation fast multiple configuration value
        /// </summary>
        /// <param name="updatedValue">Value to update.</param>
        private static void ValidateFastMultiple(int updatedValue, string name, Dictionary<string, int> doubles)
        {
            // Equal multiples are allowed; only a strictly greater Fast is rejected.
            if (updatedValue > doubles["Medium"])
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} multiple can not be greater than the Medium multiple.", name));
            }
        }

        /// <summary>
        /// Validation medium multiple configuration value
        /// </summary>
        /// <param name="updatedValue">Value to update.</param>
        private static void ValidateMediumMultiple(int updatedValue, string name, Dictionary<string, int> doubles)
        {
            // For example, with Fast 2 and Slow 10, any Medium from 2 to 10 passes.
            if (updatedValue > doubles["Slow"])
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} multiple can not be greater than the Slow multiple.", name));
            }

            if (updatedValue < doubles["Fast"])
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} multiple can not be less than the Fast multiple.", name));
            }
        }

        /// <summary>
        /// Validation slow multiple configuration value
        /// </summary>
        /// <param name="updatedValue">Value to update.</param>
        private static void ValidateSlowMultiple(int updatedValue, string name, Dictionary<string, int> doubles)
        {
            if (updatedValue < doubles["Medium"])
            {
                throw new ConfigurationException(string.Format(CultureInfo.CurrentCulture, "{0} multiple can not be less than the Medium multiple.", name));
            }
        }
    }
}
