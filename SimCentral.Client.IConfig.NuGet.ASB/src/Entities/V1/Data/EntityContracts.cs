/*
 * Declares the XML-serializable Entity and EntityData types in the urn:data.entities.asb.iom:1
 * namespace. It also gives each of them an observable collection type, which raises change events
 * whenever items are added, removed or replaced.
 */
using System.Xml.Serialization;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Entity
    {
    }

    /// <summary>
    /// Adds nothing to ObservableCollection, so it can stand wherever a list of Entity is expected.
    /// </summary>
    public class EntityCollection : System.Collections.ObjectModel.ObservableCollection<Entity>
    {
    }

    public class EntityDataCollection : System.Collections.ObjectModel.ObservableCollection<EntityData>
    {
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.entities.asb.iom:1")]
    public partial class EntityData
    {
    }
}
