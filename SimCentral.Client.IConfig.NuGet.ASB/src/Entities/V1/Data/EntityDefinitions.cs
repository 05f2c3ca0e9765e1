/*
 * Pairs each entity contract type with its own observable collection, so lists of filters, filter
 * values, associations, association types, source and context definitions and data types raise
 * change events as they are edited. The element types are partial classes with no members in this
 * part, all XML-typed in the urn:data.entities.asb.iom:1 namespace.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data
{
    // The entity filters, definitions and associations the configuration service operations pass
    // through this consumer, which reads none of their members.

    public class AssociationCollection : System.Collections.ObjectModel.ObservableCollection<Association>
    {
    }

    /// <summary>
    /// Like every collection here, it adds no members to ObservableCollection, so it behaves
    /// exactly like ObservableCollection of its element type.
    /// </summary>
    public class AssociationTypeCollection : System.Collections.ObjectModel.ObservableCollection<AssociationType>
    {
    }

    /// <summary>
    /// EntityFilter and EntityFilterValue get distinct collection types, so a list of filters and a
    /// list of filter values are different types.
    /// </summary>
    public class EntityFilterCollection : System.Collections.ObjectModel.ObservableCollection<EntityFilter>
    {
    }

    public class EntityFilterValueCollection : System.Collections.ObjectModel.ObservableCollection<EntityFilterValue>
    {
    }

    /// <summary>
    /// Source and context definitions each have their own collection type rather than sharing one.
    /// </summary>
    public class EntitySourceDefinitionCollection : System.Collections.ObjectModel.ObservableCollection<EntitySourceDefinition>
    {
    }

    public class EntityContextDefinitionCollection : System.Collections.ObjectModel.ObservableCollection<EntityContextDefinition>
    {
    }

    /// <summary>
    /// DataType here means the partial class declared in this namespace, which the compiler prefers
    /// over any type of that name reached through the using directive.
    /// </summary>
    public class DataTypeCollection : System.Collections.ObjectModel.ObservableCollection<DataType>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntityFilter
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Association
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class AssociationType
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntityFilterValue
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntitySourceDefinition
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntityContextDefinition
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class DataType
    {
    }
}
