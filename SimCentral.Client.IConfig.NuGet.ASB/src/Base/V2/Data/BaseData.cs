/*
 * Declares the version-2 XML data types in one namespace: a call result with a success flag, a
 * numeric code and three message lists, plain localized text, and authentication data and a public
 * key held as byte arrays. Each Order value fixes where its element appears among its siblings in
 * the serialized XML.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data
{
    /// <summary>
    /// The result of an ArchestrA call: created successful and empty; an error message marks it failed.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class ArchestrAResult
    {
        [XmlElement(Order = 0)]
        public bool Success { get; set; }

        /// <summary>
        /// Order 1 puts the code right after Success; as a ulong it cannot hold a negative code.
        /// </summary>
        [XmlElement(Order = 1)]
        public ulong ResultCode { get; set; }

        /// <summary>
        /// Naming the element on a collection makes XmlSerializer write each entry as a repeated
        /// SuccessMessages element with no wrapping element; a null collection writes nothing.
        /// </summary>
        [XmlElement("SuccessMessages", Order = 2)]
        public LocalizedTextCollection SuccessMessages { get; set; }

        [XmlElement("InformationMessages", Order = 3)]
        public LocalizedTextCollection InformationMessages { get; set; }

        [XmlElement("ErrorMessages", Order = 4)]
        public LocalizedTextCollection ErrorMessages { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class LocalizedText
    {
        [XmlElement(Order = 1)]
        public string Text { get; set; }
    }

    /// <summary>
    /// An ObservableCollection, so adds and removes raise change notifications.
    /// </summary>
    public class LocalizedTextCollection : ObservableCollection<LocalizedText>
    {
    }

    /// <summary>
    /// A value and the schema type it is written as.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class Value
    {
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class AuthenticationData
    {
        /// <summary>
        /// The base64Binary data type makes the bytes travel as base64 text; the vector at Order 1
        /// follows the data.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }

        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] InitializationVector { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class PublicKey
    {
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }
}
