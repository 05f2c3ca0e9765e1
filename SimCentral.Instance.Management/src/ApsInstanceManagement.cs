using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SimCentral.Instance.Management
{
    /// <summary>
    /// Keeps the APS instance folders: one folder per instance under the instances folder.
    /// </summary>
    public abstract class ApsInstanceManagement
    {
        protected readonly IPathUtility pathUtility;

        protected ApsInstanceManagement(IPathUtility pathUtility)
        {
            this.pathUtility = pathUtility;
        }

        /// <summary>
        /// Names of the instance folders; none when the instances folder does not exist.
        /// </summary>
        public IEnumerable<string> GetInstances()
        {
            return Directory.Exists(pathUtility.InstancesDirectory)
                ? Directory.GetDirectories(pathUtility.InstancesDirectory).Select(Path.GetFileName)
                : Enumerable.Empty<string>();
        }

        public virtual void CreateInstance(string instanceName)
        {
            ValidateInstanceName(instanceName);
            Directory.CreateDirectory(Path.Combine(pathUtility.InstancesDirectory, instanceName));
        }

        /// <summary>
        /// Moves the instance folder to the backup folder (as NAME_yyyyMMdd_HHmmss), or deletes it.
        /// </summary>
        public virtual void DeleteInstance(string instanceName, bool moveToBackupLocation = true)
        {
            ValidateInstanceName(instanceName);
            string folder = Path.Combine(pathUtility.InstancesDirectory, instanceName);
            if (!Directory.Exists(folder))
            {
                return;
            }
            if (moveToBackupLocation)
            {
                Directory.CreateDirectory(pathUtility.BackupDirectory);
                Directory.Move(folder, Path.Combine(pathUtility.BackupDirectory, string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}", instanceName, DateTime.Now)));
            }
            else
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// An instance name must be a plain folder name.
        /// </summary>
        protected void ValidateInstanceName(string instanceName)
        {
            if (string.IsNullOrWhiteSpace(instanceName) || instanceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || instanceName.Contains("\\") || instanceName == "." || instanceName == "..")
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid APS instance name '{0}'.", instanceName));
            }
        }
    }
}
