using System;
namespace SimCentral.Server.SimulationBuilding.Engineering.Exceptions
{
    /// <summary>
    /// Thrown with a plain message when a history configuration value breaks its rules.
    /// </summary>
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string errorMsg)
            : base(errorMsg) { }
    }
}
