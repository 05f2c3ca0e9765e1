/*
 * Finds the assemblies loaded in the current AppDomain whose full name starts with a given prefix,
 * then either logs a descriptive dictionary for each one or asserts that each has an expected
 * image runtime version. Both public methods share the same lazy name filter. Only assemblies that
 * are already loaded when the loop runs are examined, so an assembly loaded later is not matched.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixvoto.Utilities
{
    using Ixvoto.Utilities.Logging;

    public static class AssemblyUtilities
    {
        /// <summary>
        /// Always fills the five reflection-based keys, then adds company, product and file version
        /// entries only when the matching attribute is present, so the set of keys can differ
        /// between assemblies.
        /// </summary>
        private static Dictionary<string, object> GetAssemblyInformation(Assembly assembly)
        {
            var information = new Dictionary<string, object>
            {
                {"FullName", assembly.FullName},
                {"CodeBase", assembly.CodeBase},
                {"GlobalAssemblyCache", assembly.GlobalAssemblyCache.ToString()},
                {"ImageRuntimeVersion", assembly.ImageRuntimeVersion},
                {"Location", assembly.Location},
            };

            // Only the first attribute is read when several are returned.
            object[] companyNameAttributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (HaveAttributes(companyNameAttributes))
            {
                information.Add("Company Name", ((AssemblyCompanyAttribute)companyNameAttributes[0]).Company);
            }

            object[] productAttributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (HaveAttributes(productAttributes))
            {
                information.Add("Assembly Product", ((AssemblyProductAttribute)productAttributes[0]).Product);
            }

            object[] versionAttributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (HaveAttributes(versionAttributes))
            {
                information.Add("File Version", ((AssemblyFileVersionAttribute)versionAttributes[0]).Version);
            }

            return information;
        }

        /// <summary>
        /// Treats null and a zero-length array the same, so callers never index into an empty
        /// result.
        /// </summary>
        private static bool HaveAttributes(object[] attributes)
        {
            return attributes != null && attributes.Length > 0;
        }

        /// <summary>
        /// The prefix test is ordinal and case-insensitive against FullName, so "ixvoto" also
        /// matches "Ixvoto.Utilities, Version=..."; an empty prefix matches every assembly.
        /// </summary>
        private static IEnumerable<Assembly> GetAssembliesByName(string assemblyPrefix)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // Because StartsWith is called with the prefix, a null prefix throws
                // ArgumentNullException here instead of matching nothing.
                if (assembly.FullName.StartsWith(assemblyPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    yield return assembly;
                }
            }
        }

        public static void LogAssemblyInformation(string assemblyPrefix)
        {
            foreach (Assembly assembly in GetAssembliesByName(assemblyPrefix))
            {
                // The assembly's full name is passed as the heading of the logged block, and the
                // key/value pairs follow it.
                LogUtilities.WriteLine(DictionaryUtilities.ToStringNewLineDelimited(assembly.FullName, GetAssemblyInformation(assembly)));
            }
        }

        public static void AssertImageRuntimeVersion(string assemblyPrefix, string expectedImageRuntimeVersion)
        {
            foreach (Assembly assembly in GetAssembliesByName(assemblyPrefix))
            {
                // AreEqual throws AssertException at the first assembly that does not match, so
                // any assemblies after it are not checked.
                AssertUtilities.AreEqual(expectedImageRuntimeVersion, assembly.ImageRuntimeVersion, "Assembly has unexpected ImageRuntimeVersion");
            }
        }
    }
}
