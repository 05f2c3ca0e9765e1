using System;
using System.Xml.Serialization;

namespace SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data
{
    /// <summary>
    /// Entity data in one of the formats: an entity list, or the JSON text of one.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.entities.asb.iom:1")]
    public partial class EntityData
    {
        private object itemField;

        // The session client (024) sends an entity list in a typed slot of its own, its itemField left empty.
        private EntityList itemFieldEntityList;

        [XmlElement("EntityList", typeof(EntityList), Order = 1)]
        [XmlElement("Json", typeof(string), Order = 1)]
        public object Item
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }

        /// <summary>
        /// The entity list, when the data is one.
        /// </summary>
        [XmlIgnore]
        public EntityList FieldEntityList
        {
            get { return this.itemField as EntityList ?? this.itemFieldEntityList; }
            set { this.itemField = value; }
        }
    }
}
