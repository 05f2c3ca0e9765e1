using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common
{
    /// <summary>
    /// A variant value that holds an array of variant values.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public class VariantValueArray
    {
        [System.Xml.Serialization.XmlElement("Item", Order = 0)]
        public VariantValueCollection Item { get; set; }

        /// <summary>
        /// Orders arrays element by element, then by length; a missing array comes first.
        /// </summary>
        public int CompareTo(VariantValueArray other)
        {
            if (other == null || other.Item == null || this.Item == null)
            {
                return (this.Item == null ? 0 : 1) - (other == null || other.Item == null ? 0 : 1);
            }

            for (int i = 0; i < Math.Min(this.Item.Count, other.Item.Count); i++)
            {
                int compared = this.Item[i].CompareTo(other.Item[i]);
                if (compared != 0)
                {
                    return compared;
                }
            }

            return this.Item.Count.CompareTo(other.Item.Count);
        }
    }
}
