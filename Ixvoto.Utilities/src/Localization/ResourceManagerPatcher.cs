using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Utilities.Localization
{
    /// <summary>
    /// Class for replacing auto-generated resource managers with a file based resource manager.
    /// Reads resources from disk rather than from being embedded in other resource DLLs
    /// </summary>
    public class ResourceManagerPatcher
    {
        private readonly string resourcesDirectory;

        private CultureInfo patchCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceManagerPatcher" /> class
        /// This resource manager patcher will search the specified resourcesDirectory for localized
        /// resource file satellite assemblies.  These are typically generated during a build process
        /// </summary>
        /// <param name="resourcesDirectory">path to resource files or satellite assemblies</param>
        public ResourceManagerPatcher(string resourcesDirectory)
        {
            // An empty directory is rejected up front, because file lookups later combine paths
            // against it.
            resourcesDirectory.ThrowIfStringNullOrEmptyArgument(nameof(resourcesDirectory));

            LogUtilities.LogInfo("Initializing ResourceManagerPatcher on {0}", resourcesDirectory);

            this.resourcesDirectory = resourcesDirectory;
        }

        /// <summary>
        /// Patches all resource managers that can be found and matches the <paramref name="culture" />
        /// by locating and replacing the file based resource manager
        /// </summary>
        /// <param name="culture">culture information</param>
        public void InitializeResourceManager(CultureInfo culture)
        {
            LogUtilities.LogInfo("Patching resources for {0} culture", culture);

            // This is set before any patching, because Patch compares resource names and cultures
            // against the culture recorded here.
            Thread.CurrentThread.CurrentUICulture = culture;
            patchCulture = culture;

            // The handler is subscribed before existing assemblies are enumerated, so an assembly
            // loading during the loop is still seen. Calling this twice subscribes twice.
            AppDomain.CurrentDomain.AssemblyLoad += ProcessAttribute;

            //if any classes were already loaded, we need to patch them as well since we won't get an attribute or assembly load event for them
            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in loadedAssemblies)
            {
                Patch(assembly);
            }
        }

        /// <summary>
        /// Search the assembly for any <see cref="LocalizedResourceManagerAttribute"/> assembly
        /// attributes and patch those resource managers specified
        /// </summary>
        /// <param name="assembly">assembly to search for attribute</param>
        public void Patch(Assembly assembly)
        {
            LogUtilities.LogInfo("Patching assembly {0} for resources", assembly.FullName);

            var neutralResourcesLanguageAttribute = assembly.GetCustomAttributes<NeutralResourcesLanguageAttribute>().FirstOrDefault();

            // Assemblies without a neutral-language attribute are skipped, and so are those whose
            // neutral culture already matches the UI culture.
            if (neutralResourcesLanguageAttribute != null && neutralResourcesLanguageAttribute.CultureName != (patchCulture ?? Thread.CurrentThread.CurrentUICulture).Name)
            {
                foreach (Type resourceManagerClass in GetLocalizedResourceManagers(assembly))
                {
                    Patch(resourceManagerClass);
                }
            }
        }

        /// <summary>
        /// Patches the specified <paramref name="resourceManagerClass" />
        /// locating and replacing the specified <paramref name="resourceManagerClass" />
        /// </summary>
        /// <param name="resourceManagerClass">resource class to replace in application</param>
        public void Patch(Type resourceManagerClass)
        {
            // Only a file named "<ClassName>.<culture>.resources" triggers patching. For example,
            // "Strings.de-DE.resources" matches class Strings under de-DE.
            if (File.Exists(Path.Combine(
                        resourcesDirectory,
                        resourceManagerClass.Name + "." +
                            (patchCulture ?? Thread.CurrentThread.CurrentUICulture).Name + ".resources")))
            {
                var resourceManager =
                    ResourceManager.CreateFileBasedResourceManager(
                        resourceManagerClass.Name,
                        resourcesDirectory,
                        null);
                // Relies on the private static field that RESX-generated classes use to cache
                // their ResourceManager.
                var resourceMan = resourceManagerClass.GetField(
                    "resourceMan",
                    BindingFlags.Static | BindingFlags.NonPublic);

                if (resourceMan == null)
                {
                    throw new ArgumentException("Targeted class is not generated via RESX");
                }

                // Passing null targets the static field, so every later use of that class reads
                // from disk.
                resourceMan.SetValue(null, resourceManager);
            }
        }

        /// <summary>
        /// Enumerate through any custom <see cref="LocalizedResourceManagerAttribute"/> within
        /// and extract the resource manager class
        /// </summary>
        /// <param name="assembly">assembly to search for attributes</param>
        /// <returns>resource manager classes declared via attribute within the specified assembly</returns>
        public static IEnumerable<Type> GetLocalizedResourceManagers(Assembly assembly)
        {
            return assembly.GetCustomAttributes<LocalizedResourceManagerAttribute>()
                .Select(a => a.ResourceManagerClass);
        }

        /// <summary>
        /// Respond to an assembly loaded event to process any attributes if necessary
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">arguments associated with the assembly loaded event</param>
        private void ProcessAttribute(object sender, AssemblyLoadEventArgs args)
        {
            // This runs on the loading thread, so the culture check uses the recorded culture.
            Patch(args.LoadedAssembly);
        }
    }
}
