/*
 * Holds the scripting options of a simulation as string keys and string values. SetOptions fills
 * them from any object. Boolean options are read through properties whose names double as option
 * keys.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Newtonsoft.Json;

    public class SimulationScriptingOptions : ISimulationScriptingOptions
    {
        private readonly ISimulation simulation;
        private IDictionary<string, string> options;

        public SimulationScriptingOptions(ISimulation simulation)
        {
            this.simulation = simulation;
        }

        /// <summary>
        /// CallerMemberName supplies the key, so this property reads the option
        /// "UpdateDefaultSnapshot". It is true unless that option is present and is not "true".
        /// </summary>
        public bool UpdateDefaultSnapshot => this.GetPropertyAsBool();

        public bool UpdateVarSolveStatusForChangeVarValueInDynamics => this.GetPropertyAsBool();

        public string GetOptionValue(string optionKey)
        {
            if (this.options != null && this.options.ContainsKey(optionKey))
            {
                return this.options[optionKey];
            }
            
            // Gives an empty string both when options were never set and when the key is missing.
            return string.Empty;
        }

        public void UpdateOptionValue(string optionKey, string newValue)
        {
            // Only keys that already exist are changed. An unknown key, or a call made before
            // SetOptions, is silently ignored.
            if (this.options != null && this.options.ContainsKey(optionKey))
            {
                this.options[optionKey] = newValue;
            }
        }

        public void SetOptions(object optionsObj)
        {
            // Serializing and then deserializing turns any object, such as an anonymous object,
            // into a string-to-string map keyed by its property names.
            this.options = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(optionsObj));
        }

        private bool GetPropertyAsBool([CallerMemberName] string optionKeyName = null)
        {
            string value;
            return this.options == null || !this.options.TryGetValue(optionKeyName, out value)
                       ? true
                       : value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
