namespace SimCentral.Instance.Management
{
    public interface IPathUtility
    {
        /// <summary>
        /// True when the simulation server is installed, i.e. its default instance folder exists.
        /// </summary>
        bool IsSimCentralPresent { get; }

        /// <summary>
        /// Folder that holds one subfolder per APS instance.
        /// </summary>
        string InstancesDirectory { get; }

        /// <summary>
        /// Folder that deleted instance folders are moved to.
        /// </summary>
        string BackupDirectory { get; }
    }
}
