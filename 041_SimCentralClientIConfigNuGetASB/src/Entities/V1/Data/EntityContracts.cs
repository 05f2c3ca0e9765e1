using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using System.Xml.Serialization;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Property
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Value Value { get; set; }
    }

    public class PropertyCollection : System.Collections.ObjectModel.ObservableCollection<Property>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Entity
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PropertyCollection Properties { get; set; }
    }

    public class EntityCollection : System.Collections.ObjectModel.ObservableCollection<Entity>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntityList
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public EntityCollection Entities { get; set; }
    }

    public class EntityDataCollection : System.Collections.ObjectModel.ObservableCollection<EntityData>
    {
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.entities.asb.iom:1")]
    public partial class EntityData
    {
        private EntityDataFormat dataFormatField;

        private object itemField;

        [XmlElement(Order = 0)]
        public EntityDataFormat DataFormat
        {
            get { return this.dataFormatField; }
            set { this.dataFormatField = value; }
        }

        [XmlElement("EntityList", typeof(EntityList), Order = 1)]
        [XmlElement("Json", typeof(string), Order = 1)]
        public object Item
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }

        [XmlIgnore]
        public EntityList FieldEntityList
        {
            get { return this.itemField as EntityList; }
            set { this.itemField = value; }
        }
    }
}
