using System.Xml;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts
{
    /// <summary>
    /// The binary data and qualified name helpers of V1a.Contracts.DataExtensions, for the V2
    /// contracts and their users.
    /// </summary>
    public static class DataExtensions
    {
        public static string FromByteArrayToBase64(this byte[] value) => V1a.Contracts.DataExtensions.FromByteArrayToBase64(value);

        public static byte[] FromBase64ToByteArray(this string value) => V1a.Contracts.DataExtensions.FromBase64ToByteArray(value);

        public static byte[] FromHexToByteArray(this string value) => V1a.Contracts.DataExtensions.FromHexToByteArray(value);

        public static int CompareTo(this byte[] left, byte[] right) => V1a.Contracts.DataExtensions.CompareTo(left, right);

        public static int CompareTo(this XmlQualifiedName left, XmlQualifiedName right) => V1a.Contracts.DataExtensions.CompareTo(left, right);
    }
}
