/*
 * Supplies version strings for the product. The product and file versions come from the app
 * settings keys "ProductVersion" and "FileVersion" and fall back to this assembly's file version
 * info. Each is cached in an internal static field that an internal setter can overwrite. The
 * external version, channel label and commit id come from AssemblyMetadata attributes on this
 * assembly. GetVersionChannelAndCommitId joins those three into one display string.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixvoto.Utilities
{
    public static class VersionUtilities
    {
        /// <summary>
        /// These fields back the two lazy properties; while one is null the next get computes it
        /// again.
        /// </summary>
        internal static string InternalSimCentralVersion;
        internal static string InternalSimCentralFileVersion;

        public static string ProductVersion
        {
            // The result is cached only when it is not null; a null result is recomputed on every
            // read.
            get { return InternalSimCentralVersion ?? (InternalSimCentralVersion = GetProductVersion()); }
            internal set { InternalSimCentralVersion = value; }
        }

        public static string ProductFileVersion
        {
            get { return InternalSimCentralFileVersion ?? (InternalSimCentralFileVersion = GetProductFileVersion()); }
            internal set { InternalSimCentralFileVersion = value; }
        }

        private static string GetProductVersion()
        {
            string productVersion = ConfigurationManager.AppSettings["ProductVersion"];

            // App settings take priority, and the file version info of the executing assembly is
            // used only when the key is absent.
            if (productVersion == null)
            {
                // GetExecutingAssembly is the assembly that contains this code, not the
                // application's entry assembly.
                productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
            return productVersion;
        }

        private static string GetProductFileVersion()
        {
            var fileVersion = ConfigurationManager.AppSettings["FileVersion"];

            if (fileVersion == null)
            {
                fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            return fileVersion;
        }

        /// <summary>
        /// Reads the value of the AssemblyMetadata attribute whose key matches the parameter.
        /// </summary>
        private static string GetMetadataParameterValue(string metadataAttributeParameter)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var assemblyMetadataAttribute = (AssemblyMetadataAttribute[])assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute));
            // Single throws if no attribute or more than one attribute has the key.
            var externalProductVersion = assemblyMetadataAttribute.Single(a => a.Key == metadataAttributeParameter);

            return externalProductVersion.Value;
        }

        public static string GetExternalProductVersion()
        {
            return GetMetadataParameterValue("ExternalProductVersion");
        }

        public static string GetChannelLabel()
        {
            return GetMetadataParameterValue("ChannelLabel");
        }

        public static string GetCommitID()
        {
            return GetMetadataParameterValue("CommitID");
        }

        /// <summary>
        /// For example, version "2.1" with channel "Beta" and commit "abc1" gives "2.1 (Beta)
        /// [abc1]". An empty or null label or commit id leaves its part out.
        /// </summary>
        public static string GetVersionChannelAndCommitId()
        {
            var externalProductVersion = GetExternalProductVersion();

            const string formatChannel = " ({0})";
            const string formatCommitId = " [{0}]";

            string channelLabel = GetChannelLabel();

            if (!String.IsNullOrEmpty(channelLabel))
            {
                // The string is already formatted here, so the invariant interpolation only wraps
                // it.
                externalProductVersion += FormattableString.Invariant($"{String.Format(formatChannel, channelLabel)}");
            }

            string commitID = GetCommitID();

            if (!String.IsNullOrEmpty(commitID))
            {
                externalProductVersion += FormattableString.Invariant($"{String.Format(formatCommitId, commitID)}");
            }
            return externalProductVersion;
        }        
    }
}
