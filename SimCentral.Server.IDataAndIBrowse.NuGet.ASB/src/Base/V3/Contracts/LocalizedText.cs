/*
 * Pairs a text with its locale for XML serialization and lets such pairs be sorted.
 */
using System;
using System.Xml.Serialization;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// A text with the locale it is written in; ordered by locale, then by text.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class LocalizedText : IComparable
    {
        private string localeField;

        private string textField;

        [XmlElement(Order = 0)]
        public string Locale
        {
            get { return this.localeField; }
            set { this.localeField = value; }
        }

        [XmlElement(Order = 1)]
        public string Text
        {
            get { return this.textField; }
            set { this.textField = value; }
        }

        /// <summary>
        /// Returns 1 for null or non-LocalizedText input. Otherwise Locale decides, so "de" sorts
        /// before "en" whatever the texts, and Text breaks ties.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as LocalizedText;
            if (other == null)
            {
                return 1;
            }

            // CompareOrdinal compares character codes, so "en-US" and "en-us" differ, and a null
            // locale sorts before any other.
            int result = string.CompareOrdinal(this.Locale, other.Locale);
            return result != 0 ? result : string.CompareOrdinal(this.Text, other.Text);
        }
    }
}
