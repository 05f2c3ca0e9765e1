/*
 * Declares the XML-serialized data types and the WCF message contracts for a browse service,
 * covering relationships, paged browsing, node and attribute detail, named filters and
 * auto-complete lists. The data classes nest into one another: a browse result holds nodes, each
 * node holds a browse node, which holds a source handle, which holds a Variant. The message
 * contracts carry these types as wrapped body parts in the versioned "urn:msg" namespace, while
 * the data types use the "urn:data" namespace. BrowseResponse and BrowseNextResponse both return
 * an ArchestraBrowseResult whose ulong ContinuationPoint matches the type that BrowseNextRequest
 * sends, so a caller can hand it straight back. The wire layout depends on the Order values, the
 * namespaces and the member names, so changing any of them changes the message.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class Variant
    {
        /// <summary>
        /// Variant holds a ushort type tag, an int length and a raw byte payload. Nothing in the
        /// class ties Length to Payload.Length, so a caller sets both. Every serialized member here
        /// has an XmlElement Order, and XmlSerializer requires that once any member uses Order all
        /// serialized members do. A new member without one makes building the serializer throw.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Length { get; set; }

        /// <summary>
        /// The base64Binary data type writes the bytes as base64 text. For example, a 3-byte
        /// payload becomes 4 characters and a 4-byte payload becomes 8, padding included. A null
        /// Payload is left out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2, DataType="base64Binary")]
        public byte[] Payload { get; set; }
    }

    /// <summary>
    /// ObservableCollection raises CollectionChanged on add, remove and replace, so bound views
    /// track changes. XmlSerializer treats it as an ordinary list. BrowseFilterValue.Value uses
    /// this type.
    /// </summary>
    public class VariantCollection : System.Collections.ObjectModel.ObservableCollection<Variant>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraSourceHandle
    {
        /// <summary>
        /// Pairs a Variant-encoded NodeId with a ushort SourceId. As with any reference-typed
        /// element here, a null NodeId is omitted rather than written as an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant NodeId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort SourceId { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraBrowseNode
    {
        /// <summary>
        /// Identifies one node by ulong NodeID plus its source handle, an optional relationship id
        /// and a direction. The same type is the starting point of a BrowseRequest, the core of
        /// each returned ArchestraNode and the item type of GetNodeDetailExRequest.NodeUniqueID.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong NodeID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraSourceHandle SrcHandle { get; set; }

        /// <summary>
        /// This element is written only when RelationshipIdSpecified is true. Setting
        /// RelationshipId alone leaves it off the wire.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ulong RelationshipId { get; set; }

        /// <summary>
        /// This follows XmlSerializer's "Specified" convention. The flag defaults to false, and on
        /// reading it is set to true when a RelationshipId element is present. XmlIgnore keeps the
        /// flag itself off the wire and exempt from the Order rule.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RelationshipIdSpecified { get; set; }

        /// <summary>
        /// Elements are written in ascending Order, so Direction always follows RelationshipId. For
        /// example, with RelationshipIdSpecified false the output is NodeID, SrcHandle, Direction.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestraBrowseDirection Direction { get; set; }
    }

    /// <summary>
    /// Sent as GetNodeDetailExRequest.NodeUniqueID to ask for details of whole browse nodes rather
    /// than bare ids.
    /// </summary>
    public class ArchestraBrowseNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraBrowseNode>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraNode
    {
        /// <summary>
        /// One target returned by a browse: the browse node plus its contained name, unique name
        /// and a free-form UserData string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArchestraBrowseNode Node { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ContainedName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string UniqueName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserData { get; set; }
    }

    public class ArchestraNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraNode>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraBrowseResult
    {
        /// <summary>
        /// Returned by both BrowseResponse and BrowseNextResponse. ContinuationPoint is a ulong of
        /// the same type as BrowseNextRequest.ContinuationPoint, so it can be copied into the next
        /// request unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ContinuationPoint { get; set; }

        /// <summary>
        /// XmlElement on a collection writes each ArchestraNode as its own TargetNodes element,
        /// with no wrapper element around the list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraNodeCollection TargetNodes { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraRelationship
    {
        /// <summary>
        /// A relationship as listed by GetRelationshipsResponse. Id is a ulong of the same type as
        /// ArchestraBrowseNode.RelationshipId and ArchestrAContainedName.RelationshipID.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraRelationshipType Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string NamespaceIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Name { get; set; }
    }

    public class ArchestraRelationshipCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraRelationship>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAProperty
    {
        /// <summary>
        /// A property with a ulong Value and a Variant ValueEx side by side. Its Type is a free
        /// string, unlike the ushort tag inside Variant.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsDefault { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong Value { get; set; }

        /// <summary>
        /// ValueEx is a nested Variant and is omitted when null, while Value, being a ulong, is
        /// always written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public Variant ValueEx { get; set; }
    }

    public class ArchestrAPropertyCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAProperty>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAAttribute
    {
        /// <summary>
        /// An attribute with its properties. It is the whole body of GetAttributeDetailResponse and
        /// the item type of ArchestrAFacet.Attributes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name { get; set; }

        /// <summary>
        /// The collection is flattened, so each property appears as a separate Properties element
        /// directly under the attribute.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ArchestrAPropertyCollection Properties { get; set; }
    }

    public class ArchestrAAttributeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAAttribute>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAFacet
    {
        /// <summary>
        /// A facet holds both attributes and property lists. Both collections are flattened, so
        /// each item becomes an Attributes or Properties element directly under the facet, in that
        /// order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HasNamespace { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ArchestrAAttributeCollection Attributes { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestrAPropertyCollection Properties { get; set; }
    }

    public class ArchestrAFacetCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAFacet>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAContainedName
    {
        /// <summary>
        /// Pairs a name with the relationship id it is known under, which lets one entity carry
        /// several contained names.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong RelationshipID { get; set; }
    }

    public class ArchestrAContainedNameCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAContainedName>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAEntity
    {
        /// <summary>
        /// The detail record returned by both GetNodeDetailResponse and GetNodeDetailExResponse.
        /// Properties can sit at three levels: on the entity itself, on each facet, and on each
        /// attribute within a facet.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string UniqueName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsTemplate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserData { get; set; }

        /// <summary>
        /// ContainedName here is a collection of name and relationship pairs, whereas
        /// ArchestraNode.ContainedName is a single string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestrAContainedNameCollection ContainedName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ArchestrAFacetCollection Facets { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ArchestrAPropertyCollection Properties { get; set; }
    }

    public class ArchestrAEntityCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAEntity>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class AutoCompleteInfo
    {
        /// <summary>
        /// One auto-complete entry: a name plus its AutoCompleteType. It is the item type of
        /// GetAutoCompleteListResponse.AutoCompleteList.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public AutoCompleteType Type { get; set; }
    }

    public class AutoCompleteInfoCollection : System.Collections.ObjectModel.ObservableCollection<AutoCompleteInfo>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilterValue
    {
        /// <summary>
        /// One operator applied to a VariantCollection, so a single operator can take several
        /// Variant operands.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public BrowseFilterOperator Operator { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public VariantCollection Value { get; set; }
    }

    public class BrowseFilterValueCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilterValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilterElement
    {
        /// <summary>
        /// A filter element states what it applies to, its element type and its name, followed by
        /// the operator and value pairs tested against it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FilterType AppliesTo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElementType Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public BrowseFilterValueCollection FilterValue { get; set; }
    }

    public class BrowseFilterElementCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilterElement>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilter
    {
        /// <summary>
        /// A named filter. The nesting runs filter, then elements, then operator and value pairs,
        /// then Variants. The same type is sent by Add, Delete and Select requests and returned by
        /// GetBrowseFiltersResponse.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FilterName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public BrowseFilterElementCollection Filters { get; set; }
    }

    public class BrowseFilterCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilter>
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
        /// <summary>
        /// With IsWrapped set, body parts sit inside a GetRelationshipsResponse element in the
        /// message namespace, ordered by ascending Order. The matching request declares no body
        /// members of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestraRelationshipCollection Relationships;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseRequest : ConnectedRequest
    {
        /// <summary>
        /// Message contract members are public fields. The attributes give no Name, so each wire
        /// element takes the field name, and renaming a field changes the message. NodesToBrowse is
        /// a single ArchestraBrowseNode, not a collection.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public ArchestraBrowseNode NodesToBrowse;

        /// <summary>
        /// Being a ushort, MaxResult ranges from 0 to 65535; larger limits cannot be expressed.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ushort MaxResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=3)]
        public bool FillUserData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=4)]
        public bool AllDescendents;

        /// <summary>
        /// Leaves every field at its default: NodesToBrowse null, MaxResult 0 and both flags false.
        /// </summary>
        public BrowseRequest()
        {
        }

        /// <summary>
        /// Copies the arguments into the fields without checks, so a null node or a zero MaxResult
        /// is accepted as given.
        /// </summary>
        public BrowseRequest(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents)
        {
            this.NodesToBrowse = nodesToBrowse;
            this.MaxResult = maxResult;
            this.FillUserData = fillUserData;
            this.AllDescendents = allDescendents;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestraBrowseResult BrowseResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseNextRequest : ConnectedRequest
    {
        /// <summary>
        /// Takes the ulong ContinuationPoint from an earlier ArchestraBrowseResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public ulong ContinuationPoint;

        /// <summary>
        /// A ushort like BrowseRequest.MaxResult, so it has the same 0 to 65535 range.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ushort MaxResult;

        public BrowseNextRequest()
        {
        }

        /// <summary>
        /// Assigns both fields as given, without checks.
        /// </summary>
        public BrowseNextRequest(ulong continuationPoint, ushort maxResult)
        {
            this.ContinuationPoint = continuationPoint;
            this.MaxResult = maxResult;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseNextResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestraBrowseResult BrowseResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// A UInt64Collection of ids of the same ulong type as ArchestraBrowseNode.NodeID, so ids
        /// taken from browse results can be gathered here. GetNodeDetailExRequest takes whole
        /// browse nodes instead.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public UInt64Collection NodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public bool FillUserData;

        public GetNodeDetailRequest()
        {
        }

        /// <summary>
        /// Stores the collection reference and the flag without checks; a null collection is
        /// accepted.
        /// </summary>
        public GetNodeDetailRequest(UInt64Collection nodeID, bool fillUserData)
        {
            this.NodeID = nodeID;
            this.FillUserData = fillUserData;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Entity is a collection of ArchestrAEntity, the same type GetNodeDetailExResponse
        /// returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestrAEntityCollection Entity;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends a collection, so several filters can be added in one call. AddBrowseFilterResponse
        /// declares no body members of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public BrowseFilterCollection Filters;

        public AddBrowseFilterRequest()
        {
        }

        /// <summary>
        /// Stores the collection reference as given.
        /// </summary>
        public AddBrowseFilterRequest(BrowseFilterCollection filters)
        {
            this.Filters = filters;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class DeleteBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Same shape as AddBrowseFilterRequest: a collection of whole BrowseFilter objects.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public BrowseFilterCollection Filters;

        public DeleteBrowseFilterRequest()
        {
        }

        public DeleteBrowseFilterRequest(BrowseFilterCollection filters)
        {
            this.Filters = filters;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class DeleteBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns the same BrowseFilterCollection type that the Add and Delete requests send.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public BrowseFilterCollection Filters;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Unlike Add and Delete, Select carries a single BrowseFilter rather than a collection.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public BrowseFilter Filter;

        public SelectBrowseFilterRequest()
        {
        }

        public SelectBrowseFilterRequest(BrowseFilter filter)
        {
            this.Filter = filter;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAttributeDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The attribute is named by a plain string that is passed through unparsed.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public string AttributeFullName;

        public GetAttributeDetailRequest()
        {
        }

        public GetAttributeDetailRequest(string attributeFullName)
        {
            this.AttributeFullName = attributeFullName;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAttributeDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// A single ArchestrAAttribute whose properties are nested inside it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestrAAttribute Attribute;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
        /// <summary>
        /// Takes whole ArchestraBrowseNode objects, including source handle, relationship and
        /// direction, instead of the bare ulong ids used by GetNodeDetailRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public ArchestraBrowseNodeCollection NodeUniqueID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public bool FillUserData;

        public GetNodeDetailExRequest()
        {
        }

        /// <summary>
        /// Stores the collection reference and the flag as given.
        /// </summary>
        public GetNodeDetailExRequest(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData)
        {
            this.NodeUniqueID = nodeUniqueID;
            this.FillUserData = fillUserData;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
        /// <summary>
        /// Uses the same entity collection type as GetNodeDetailResponse, so both detail calls can
        /// share result handling.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public ArchestrAEntityCollection Entity;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAutoCompleteListRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=1)]
        public string Filter;

        /// <summary>
        /// Start and Count are signed ints, and nothing in this class rejects negative values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public int Start;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=3)]
        public int Count;

        /// <summary>
        /// Sort is the SortOrder the list is requested in.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=4)]
        public SortOrder Sort;

        public GetAutoCompleteListRequest()
        {
        }

        /// <summary>
        /// Copies all four arguments unchanged; a null Filter is accepted.
        /// </summary>
        public GetAutoCompleteListRequest(string filter, int start, int count, SortOrder sort)
        {
            this.Filter = filter;
            this.Start = start;
            this.Count = count;
            this.Sort = sort;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAutoCompleteListResponse : ConnectedResponse
    {
        /// <summary>
        /// The entries returned for one request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=2)]
        public AutoCompleteInfoCollection AutoCompleteList;

        /// <summary>
        /// TotalCount is a separate int from the returned list's own Count, and nothing here keeps
        /// the two equal.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.lorderel:2", Order=3)]
        public int TotalCount;
    }
}
