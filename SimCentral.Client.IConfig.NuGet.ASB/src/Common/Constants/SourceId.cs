/*
 * Defines fourteen named ushort identifier constants, all with distinct values, so a value maps
 * back to a single name.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Common.Constants
{
    public static class SourceId
    {
        /// <summary>
        /// The values are not contiguous: they fall in runs such as 20–23, 210–212 and 401–402,
        /// with single values between them.
        /// </summary>
        public const ushort ASBServiceRepository = 20;

        public const ushort ASBDeviceRepository = 21;

        public const ushort ASBProjectRepository = 22;

        public const ushort ASBUserRepository = 23;

        public const ushort ArchestrAGalaxyRepositoryGObjectId = 401;

        public const ushort ArchestrAGalaxyRepositoryGObjectUniqueName = 402;

        public const ushort WeldetorControlSoftwareObjectId = 42;

        public const ushort GraphicsToolboxObjectId = 50;

        public const ushort VisualizationBusinessLogicServiceId = 55;

        public const ushort DemoId = 109;

        public const ushort DiskFolderId = 210;

        public const ushort DiskFileId = 211;

        public const ushort GeographicLocationId = 212;

        /// <summary>
        /// Holds 130, which is a different number from ASBServiceRepository (20) despite the
        /// similar name.
        /// </summary>
        public const ushort ASBServiceRepositoryId = 130;
    }
}
