using System;
using System.IO;

namespace SimCentral.Instance.Management
{
    public class PathUtility : IPathUtility
    {
        public const string InstancesDirectoryOverride = "SC_INSTANCESDIR";

        /// <summary>
        /// The instances folder is SC_INSTANCESDIR when set, else SimCentral/Instances under the
        /// common application data folder.
        /// </summary>
        public PathUtility()
            : this(Environment.GetEnvironmentVariable(InstancesDirectoryOverride)
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SimCentral", "Instances"))
        {
        }

        public PathUtility(string instancesDirectory)
        {
            InstancesDirectory = Path.GetFullPath(instancesDirectory);
            BackupDirectory = InstancesDirectory + "Backup";
        }

        public bool IsSimCentralPresent => Directory.Exists(Path.Combine(InstancesDirectory, "default"));

        public string InstancesDirectory { get; }

        public string BackupDirectory { get; }
    }
}
