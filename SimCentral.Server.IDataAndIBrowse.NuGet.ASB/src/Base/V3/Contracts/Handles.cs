/*
 * Defines XML-serializable handle and name-value types that can be sorted through IComparable.
 * Each CompareTo returns 1 when the other object is null or of another type, which places this
 * instance after it. Otherwise it compares members in a fixed order and moves to the next member
 * only on a tie. String members use string.CompareOrdinal, which ranks null below any string and
 * compares by character code rather than culture.
 */
using System;
using System.Xml.Serialization;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// A named value; ordered by name, then by value.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class NamedValue : IComparable
    {
        private string nameField;

        private Value valueField;

        [XmlElement(Order = 0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        [XmlElement(Order = 1)]
        public Value Value
        {
            get { return this.valueField; }
            set { this.valueField = value; }
        }

        public int CompareTo(object obj)
        {
            var other = obj as NamedValue;
            if (other == null)
            {
                return 1;
            }

            // With names equal and this Value null, the result stays 0 whatever the other Value
            // is; otherwise Value.CompareTo decides. For example, names "a" and "b" give a
            // negative result before any Value is looked at.
            int result = string.CompareOrdinal(this.Name, other.Name);
            return result != 0 || this.Value == null ? result : this.Value.CompareTo(other.Value);
        }
    }

    /// <summary>
    /// Identifies an entity by its key; ordered by key.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class EntityHandle : IComparable
    {
        private Value keyField;

        [XmlElement(Order = 0)]
        public Value Key
        {
            get { return this.keyField; }
            set { this.keyField = value; }
        }

        public int CompareTo(object obj)
        {
            var other = obj as EntityHandle;
            if (other == null)
            {
                return 1;
            }

            // Both keys null give 0, and only this key null gives -1; a non-null key passes the
            // other key, which may be null, to Value.CompareTo.
            return this.Key == null ? (other.Key == null ? 0 : -1) : this.Key.CompareTo(other.Key);
        }
    }

    /// <summary>
    /// Identifies an entity by the source that holds it, its key there and its name path; ordered
    /// by source, then key, then name path.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class SourceHandle : IComparable
    {
        private Value keyField;

        private ushort sourceIdField;

        private string namePathField;

        [XmlElement(Order = 0)]
        public Value Key
        {
            get { return this.keyField; }
            set { this.keyField = value; }
        }

        [XmlElement(Order = 1)]
        public ushort SourceId
        {
            get { return this.sourceIdField; }
            set { this.sourceIdField = value; }
        }

        [XmlElement(Order = 2)]
        public string NamePath
        {
            get { return this.namePathField; }
            set { this.namePathField = value; }
        }

        public int CompareTo(object obj)
        {
            var other = obj as SourceHandle;
            if (other == null)
            {
                return 1;
            }

            // SourceId decides first: ids 3 and 7 give a negative result whatever the keys or name
            // paths.
            int result = this.SourceId.CompareTo(other.SourceId);
            if (result == 0)
            {
                // Same null-key rule as EntityHandle; NamePath then breaks any remaining tie
                // ordinally.
                result = this.Key == null ? (other.Key == null ? 0 : -1) : this.Key.CompareTo(other.Key);
            }

            return result != 0 ? result : string.CompareOrdinal(this.NamePath, other.NamePath);
        }
    }
}
