using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ixvoto.Utilities.Logging;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// This class provides details about the addin's
    /// name, mef compositional assemblies and any addin dependencies.
    /// All the above details are present in the addin.json under
    /// an addin folder and are read to populate this object.
    /// </summary>
    public class Addin: IAddin
    {
        private readonly JObject configuration;
        public const string ConfigurationFileName = "addin.json";

        public Addin(string configurationFilePath)
        {
            string basePath = Path.GetDirectoryName(configurationFilePath);

            if (basePath != null && File.Exists(configurationFilePath))
            {
                try
                {
                    // Any parse or load failure below discards every assembly already loaded from
                    // this file and leaves Assemblies empty, while configuration may stay set so
                    // Name still works.
                    configuration = JObject.Parse(File.ReadAllText(configurationFilePath));
                    List<Assembly> assemblies = new List<Assembly>();
                    // A missing "MefPartsAssemblies" key yields null and throws here, which the
                    // catch turns into an empty assembly list.
                    foreach (JToken mefPartsAssembly in configuration.GetValue("MefPartsAssemblies"))
                    {
                        var assemblyName = (string)mefPartsAssembly;
                        // Each entry is a file name without extension, resolved beside addin.json;
                        // for example "Core" in C:\Addins\X\addin.json loads C:\Addins\X\Core.dll.
                        assemblies.Add(Assembly.LoadFrom(Path.Combine(basePath, assemblyName + ".dll")));
                    }
                    Assemblies = assemblies;
                }
                catch (Exception e)
                {
                    "something went wrong while loading assemblies from {0}".LogError(configurationFilePath);
                    e.LogError();
                    Assemblies = new List<Assembly>();
                }
            }
            else
            {
                "Cannot load {0} as it doesn't exist".LogError(configurationFilePath);
                Assemblies = new List<Assembly>();
            }
        }

        public string Name
        {
            get
            {
                if (configuration != null)
                {
                    // Returns null when the file parsed but has no "Name" key; "<Unknown>" is only
                    // used when parsing never succeeded.
                    return configuration.Value<string>("Name");
                }
                else
                {
                    return "<Unknown>";
                }
            }
        }

        public IReadOnlyCollection<Assembly> Assemblies
        {
            get;
        }

        /// <summary>
        /// The "EnabledFeatures" list of addin.json; empty when it has none.
        /// </summary>
        public IEnumerable<string> EnabledFeatures => GetStrings("EnabledFeatures");

        /// <summary>
        /// The "BlackListedParts" list of addin.json (parts left out of composition); empty when
        /// it has none.
        /// </summary>
        public IEnumerable<string> BlackListedParts => GetStrings("BlackListedParts");

        private IEnumerable<string> GetStrings(string key)
        {
            return configuration?[key] is JArray values ? values.Values<string>() : new string[0];
        }

        public JObject Configuration
        {
            get
            {
                JToken value;

                if(configuration == null || !configuration.TryGetValue("Config", out value))
                {
                    return null;
                }

                // A deep clone is returned so callers cannot alter the stored configuration; a
                // "Config" value that is not an object makes this cast throw.
                return (JObject)value.DeepClone();
            }
        }
    }
}
