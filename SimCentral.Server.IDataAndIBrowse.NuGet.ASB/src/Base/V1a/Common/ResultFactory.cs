using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
    /// <summary>
    /// The error codes of IData results and item statuses.
    /// </summary>
    public enum ArchestrAError : ushort
    {
        Success = 0,
        HDA_NO_ERROR = 0,
        NotSupported = 5,
        SubscriptionError = 7,
        NOT_FOUND = 9,
        HDA_UNKNOWN_ITEM_ID = 10,
        HDA_INTERNAL_ERROR = 11,
        ConfigurationError = 12,
        WronglySpecifiedItemNameOrPath = 16,
        DataNotYetAvailable = 32,
        ASTATUS_InvalidItemIdentityUsedInStreaming = 35,
    }

    public static class EnumASBFactory
    {
        public static ushort ArchestrAErrorToInt(ArchestrAError error)
        {
            return (ushort)error;
        }
    }

    /// <summary>
    /// Makes IData results: good, or failed with an error code.
    /// </summary>
    public static class ResultFactory
    {
        public static ArchestrAResult MakeGoodResult()
        {
            return ArchestrAResult.Create();
        }

        /// <summary>
        /// A result with the error code; only code 0 is a success.
        /// </summary>
        public static ArchestrAResult MakeResult(int error)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            result.ResultCode = error;
            result.Success = error == 0;
            return result;
        }
    }
}
