/*
 * Declares the version 3 browse wire contracts: XML-serializable data types in the
 * urn:data.browse.asb.iom:3 namespace, and WCF message contracts in urn:msg.browse.asb.iom:3 whose
 * requests derive from ConnectedRequest and whose responses derive from ConnectedResponse. The
 * data types nest. An ArchestrAEntity holds facets, facets hold attributes, and attributes hold
 * properties, while a browse result holds nodes that each wrap an ArchestraBrowseNode. The
 * filter-registration messages share a Guid FilterId. A registration carries it, and the
 * total-count, changed-nodes and unregister requests repeat it. Apart from constructors that copy
 * arguments into fields, the only logic is one property that converts the poll interval between
 * TimeSpan and an xs:duration string.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using System.Collections.ObjectModel;
using System.Xml;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
    /// <summary>
    /// A null instance serialized as the document root is written as an empty element marked
    /// xsi:nil, because IsNullable=true, rather than being left out. Changing the XmlType or
    /// XmlRoot namespace changes the element names the peer must match.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class ArchestrAProperty {
        /// <summary>
        /// Order fixes the position of each child element in the XML sequence. Once any member of a
        /// class has an Order, XmlSerializer requires an Order on every serialized member of that
        /// class, so any property added here needs its own unique value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual ulong ID { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual bool IsDefault { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.Value Value { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual string Type { get; set; }
    }

    /// <summary>
    /// Each named collection gives XmlSerializer and WCF a concrete list type. Because it derives
    /// from ObservableCollection, it also raises CollectionChanged whenever items are added,
    /// removed or replaced.
    /// </summary>
    public class ArchestrAPropertyCollection : ObservableCollection<ArchestrAProperty> {
    }

    /// <summary>
    /// Used as ArchestraBrowseResult.TargetNodes, so each browse or browse-next page arrives as a
    /// list of these nodes.
    /// </summary>
    public class ArchestraNodeCollection : ObservableCollection<ArchestraNode>
    {
    }

    /// <summary>
    /// Describes one relationship, and GetRelationshipsResponse returns a list of them. Its ulong
    /// Id has the same type as ArchestraBrowseNode.RelationshipId and
    /// ArchestrAContainedName.RelationshipID.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class ArchestraRelationship {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual ulong Id { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual ArchestraRelationshipType Type { get; set; }
        
        /// <summary>
        /// With IsNullable=true, a null NamespaceIdentifier is still written, as an element marked
        /// xsi:nil. A null Name on the next member is simply left out, so the two behave
        /// differently on null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public virtual string NamespaceIdentifier { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual string Name { get; set; }
    }

    public class ArchestraRelationshipCollection : ObservableCollection<ArchestraRelationship> {
    }

    /// <summary>
    /// Pairs a name with an AutoCompleteType. It follows the same namespace and root rules as the
    /// other data types in this namespace.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class AutoCompleteInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual AutoCompleteType Type { get; set; }
    }

    public class AutoCompleteInfoCollection : ObservableCollection<AutoCompleteInfo> {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraBrowseNode
    {
        /// <summary>
        /// ArchestraBrowseNode names a browse starting point as a node handle, a ulong relationship
        /// id and a direction. BrowseRequest sends one of these, and GetNodeDetailExRequest sends a
        /// collection of them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle NodeID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong RelationshipId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ArchestraBrowseDirection Direction { get; set; }
    }

    /// <summary>
    /// Carried by GetNodeDetailExRequest.NodeUniqueID, with one element per node whose details are
    /// requested.
    /// </summary>
    public class ArchestraBrowseNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraBrowseNode>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraNode
    {
        /// <summary>
        /// ArchestraNode is one browse hit. It wraps the ArchestraBrowseNode that identifies it,
        /// written as a nested element, together with its contained and unique names and a
        /// user-data string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArchestraBrowseNode Node { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ContainedName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string UniqueName { get; set; }

        /// <summary>
        /// UserData is an ordinary string element. A null value is left out of the XML rather than
        /// written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserData { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraBrowseResult
    {
        /// <summary>
        /// ContinuationPoint has the same ulong type and name as the field in BrowseNextRequest, so
        /// a caller can pass the value from one page into the request for the next.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ContinuationPoint { get; set; }

        /// <summary>
        /// XmlElement on a collection makes XmlSerializer write each node as a repeated TargetNodes
        /// element with no wrapping element. As a result, an empty collection and a null one
        /// produce identical XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraNodeCollection TargetNodes { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAAttribute
    {
        /// <summary>
        /// ArchestrAAttribute is the payload of GetAttributeDetailResponse. It also appears inside
        /// facets, and each attribute carries its own list of properties.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name { get; set; }

        /// <summary>
        /// This collection is flattened into repeated Properties elements, for the same XmlElement
        /// reason as TargetNodes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ArchestrAPropertyCollection Properties { get; set; }
    }

    public class ArchestrAAttributeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAAttribute>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAFacet
    {
        /// <summary>
        /// A facet holds both a list of attributes and a list of properties directly. A property
        /// can therefore sit at facet level or one level deeper under an attribute.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAContainedName
    {
        /// <summary>
        /// Pairs a contained name with a ulong relationship id.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAEntity
    {
        /// <summary>
        /// ArchestrAEntity is what GetNodeDetailResponse and GetNodeDetailExResponse return. Its
        /// Order values jump from 0 to 3, but XmlSerializer uses only their relative order, so the
        /// sequence is ID, UniqueName, IsTemplate, UserData, ContainedName, Facets, Properties. A
        /// new member given Order 1 or 2 would fall between ID and UniqueName.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UniqueName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool IsTemplate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UserData { get; set; }

        /// <summary>
        /// This ContainedName is a collection of name and relationship pairs.
        /// ArchestraNode.ContainedName is a single string, so the same element name has a different
        /// shape in the two types.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ArchestrAContainedNameCollection ContainedName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public ArchestrAFacetCollection Facets { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public ArchestrAPropertyCollection Properties { get; set; }
    }

    public class ArchestrAEntityCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAEntity>
    {
    }

    /// <summary>
    /// Used only as RegisterFilterRequest.SortOrder in the code shown.
    /// </summary>
    public class SortPropertyCollection : System.Collections.ObjectModel.ObservableCollection<SortProperty>
    {
    }

    /// <summary>
    /// A BrowseFilter nests three levels deep. The filter holds elements, each element holds filter
    /// values, and each value holds an operator plus a ValueCollection.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseFilter {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string FilterName { get; set; }
        
        /// <summary>
        /// The explicit name "Filters" matches the property name, so the attribute does not rename
        /// anything. Its effect is to flatten the collection into repeated Filters elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Filters", Order=1)]
        public virtual BrowseFilterElementCollection Filters { get; set; }
    }

    public class BrowseFilterCollection : ObservableCollection<BrowseFilter> {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseFilterElement {
        /// <summary>
        /// AppliesTo, Type and Name are serialized as separate elements in that order, followed by
        /// the flattened FilterValue list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual FilterType AppliesTo { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual ElementType Type { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("FilterValue", Order=3)]
        public virtual BrowseFilterValueCollection FilterValue { get; set; }
    }

    public class BrowseFilterElementCollection : ObservableCollection<BrowseFilterElement> {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseFilterValue {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual BrowseFilterOperator Operator { get; set; }
        
        /// <summary>
        /// Flattened into repeated Value elements, one per item in the ValueCollection, with no
        /// enclosing element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Value", Order=1)]
        public virtual ValueCollection Value { get; set; }
    }

    public class BrowseFilterValueCollection : ObservableCollection<BrowseFilterValue> {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
        /// <summary>
        /// The relationships list is a body member inside the GetRelationshipsResponse wrapper in
        /// the message namespace, not in the data namespace.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestraRelationshipCollection Relationships;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// This request identifies nodes by plain ulong IDs. GetNodeDetailExRequest identifies them
        /// by full ArchestraBrowseNode values instead.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public UInt64Collection NodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool FillUserData;

        /// <summary>
        /// The parameterless constructor leaves NodeID null and FillUserData false. The serializer
        /// uses it to create an empty message before filling the fields.
        /// </summary>
        public GetNodeDetailRequest()
        {
        }

        public GetNodeDetailRequest(UInt64Collection nodeID, bool fillUserData)
        {
            // This stores a reference to the caller's collection. Items added to that collection
            // later still appear in the request until it is serialized.
            this.NodeID = nodeID;
            this.FillUserData = fillUserData;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestrAEntityCollection Entity;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Several filters can be added in one call. The list is a BrowseFilterCollection sent as a
        /// single body member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public BrowseFilterCollection Filters;

        public AddBrowseFilterRequest()
        {
        }

        /// <summary>
        /// Keeps the caller's collection reference, so the caller should finish building the list
        /// before sending.
        /// </summary>
        public AddBrowseFilterRequest(BrowseFilterCollection filters)
        {
            this.Filters = filters;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns the filters the service holds for this connection, using the same BrowseFilter
        /// structure that AddBrowseFilterRequest sends.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public BrowseFilterCollection Filters;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Selecting sends one whole BrowseFilter rather than only its FilterName.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public BrowseFilter Filter;

        public SelectBrowseFilterRequest()
        {
        }

        public SelectBrowseFilterRequest(BrowseFilter filter)
        {
            this.Filter = filter;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
        /// <summary>
        /// Each entry is an ArchestraBrowseNode, so a request can name a node by handle,
        /// relationship and direction rather than by a bare ID.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public ArchestraBrowseNodeCollection NodeUniqueID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool FillUserData;

        public GetNodeDetailExRequest()
        {
        }

        public GetNodeDetailExRequest(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData)
        {
            this.NodeUniqueID = nodeUniqueID;
            this.FillUserData = fillUserData;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestrAEntityCollection Entity;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSessionRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class ActivateSessionRequest : ConnectedRequest
    {
        /// <summary>
        /// The token is sent as a plain string body member. This type neither validates it nor
        /// transforms it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public string SecurityToken;

        public ActivateSessionRequest()
        {
        }

        public ActivateSessionRequest(string securityToken)
        {
            this.SecurityToken = securityToken;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSessionResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class ActivateSessionResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTotalCountRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetTotalCountRequest : ConnectedRequest
    {
        /// <summary>
        /// A request built with the parameterless constructor sends Guid.Empty, because a Guid
        /// field defaults to that value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;

        public GetTotalCountRequest()
        {
        }

        public GetTotalCountRequest(Guid filterId)
        {
            this.FilterId = filterId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTotalCountResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetTotalCountResponse : ConnectedResponse
    {
        /// <summary>
        /// A uint count cannot be negative, and it tops out at 4294967295.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public uint TotalCount;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class RegisterFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// FilterId is the Guid that the total-count, changed-nodes and unregister requests later
        /// repeat to refer to this registration. RegisterFilterResponse also returns a FilterId.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;

        /// <summary>
        /// The sort order is sent as a list of SortProperty items, and the order of the list is
        /// kept in the XML.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SortPropertyCollection SortOrder;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public StringCollection PropertiesToInclude;

        /// <summary>
        /// MaxResults is a uint, unlike the ushort MaxResult in BrowseRequest and
        /// BrowseNextRequest, so a registration can ask for more than 65535 rows.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public uint MaxResults;

        /// <summary>
        /// The interval travels as a string in xs:duration form, such as "PT30S". Code should
        /// normally read and write it through SuggestedPollIntervalTimeSpan rather than this raw
        /// field.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string SuggestedPollInterval;

        /// <summary>
        /// FilterCriteria and CursorCriteria are both FilterExpression trees, so each can hold any
        /// depth of nested operands.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=6)]
        public FilterExpression FilterCriteria;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=7)]
        public FilterExpression CursorCriteria;

        /// <summary>
        /// RowNumber is a uint, so zero is the lowest row that can be sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=8)]
        public uint RowNumber;

        /// <summary>
        /// SuggestedPollInterval as a time span.
        /// </summary>
        public TimeSpan SuggestedPollIntervalTimeSpan
        {
            // A null or empty string yields TimeSpan.Zero. Otherwise the text is parsed as an
            // xs:duration, so "PT1M30S" gives 90 seconds, and malformed text makes XmlConvert
            // throw a FormatException.
            get { return string.IsNullOrEmpty(this.SuggestedPollInterval) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(this.SuggestedPollInterval); }
            // The value is written back in xs:duration form. For example, 90 seconds becomes
            // "PT1M30S" and TimeSpan.Zero becomes "PT0S", which the getter reads back as zero.
            set { this.SuggestedPollInterval = XmlConvert.ToString(value); }
        }

        /// <summary>
        /// A request built this way leaves SuggestedPollInterval null, which the TimeSpan property
        /// reports as zero.
        /// </summary>
        public RegisterFilterRequest()
        {
        }

        /// <summary>
        /// The constructor copies each argument into its field, and the collections and expressions
        /// are stored by reference. The only conversion is the poll interval, which becomes a
        /// duration string.
        /// </summary>
        public RegisterFilterRequest(Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber)
        {
            this.FilterId = filterId;
            this.SortOrder = sortOrder;
            this.PropertiesToInclude = propertiesToInclude;
            this.MaxResults = maxResults;
            // Assigning through the property rather than the raw field is what turns the TimeSpan
            // into its xs:duration string.
            this.SuggestedPollIntervalTimeSpan = suggestedPollInterval;
            this.FilterCriteria = filterCriteria;
            this.CursorCriteria = cursorCriteria;
            this.RowNumber = rowNumber;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class RegisterFilterResponse : ConnectedResponse
    {
        /// <summary>
        /// The response echoes a FilterId back. Later requests send this Guid to refer to the
        /// registered filter.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public Guid FilterId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class UnregisterFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends the same Guid as the registration so the service can remove that filter.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;

        public UnregisterFilterRequest()
        {
        }

        public UnregisterFilterRequest(Guid filterId)
        {
            this.FilterId = filterId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class UnregisterFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChangedNodesRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetChangedNodesRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends the registered filter's Guid. The response carries the additions, updates and
        /// deletions for that filter.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;

        public GetChangedNodesRequest()
        {
        }

        public GetChangedNodesRequest(Guid filterId)
        {
            this.FilterId = filterId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChangedNodesResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetChangedNodesResponse : ConnectedResponse
    {
        /// <summary>
        /// IsInitialResult is a flag that lets the receiver tell a first result apart from a later
        /// change set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool IsInitialResult;

        /// <summary>
        /// Both position fields are uint. The first gives the zero-or-greater position of the first
        /// returned entity within TotalEntityCount.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public uint IndexOfFirstEntityWithinTotalResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public uint TotalEntityCount;

        /// <summary>
        /// Added and Updated carry full EntityInfo records, each with a UniqueKey, values and a
        /// revision.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=5)]
        public EntityInfoCollection Added;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=6)]
        public EntityInfoCollection Updated;

        /// <summary>
        /// Deleted is only a list of strings, which has the same type as EntityInfo.UniqueKey, so
        /// removed entities are reported by key without their values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=7)]
        public StringCollection Deleted;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseNextRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest {
        /// <summary>
        /// Send the ContinuationPoint from the previous ArchestraBrowseResult here to ask for the
        /// next page.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public ulong ContinuationPoint;
        
        /// <summary>
        /// MaxResult is a ushort, so one page can request at most 65535 results.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ushort MaxResult;
        
        public BrowseNextRequest() {
        }
        
        /// <summary>
        /// This constructor and the parameterless one produce the same message once both fields are
        /// set.
        /// </summary>
        public BrowseNextRequest(ulong continuationPoint, ushort maxResult) {
            this.ContinuationPoint = continuationPoint;
            this.MaxResult = maxResult;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseNextResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult BrowseResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest {
        /// <summary>
        /// Despite the plural name, this field holds a single ArchestraBrowseNode, so each
        /// BrowseRequest starts from one node.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNode NodesToBrowse;
        
        /// <summary>
        /// The ushort type caps a page at 65535 results. If more exist, a later BrowseNextRequest
        /// can fetch them using the returned continuation point.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ushort MaxResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public bool FillUserData;
        
        /// <summary>
        /// AllDescendents is a boolean flag sent to the service in the browse request body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public bool AllDescendents;
        
        public BrowseRequest() {
        }
        
        /// <summary>
        /// Assigns the four fields in the same order as their body-member Order values. Assignment
        /// order has no effect on the wire.
        /// </summary>
        public BrowseRequest(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents) {
            this.NodesToBrowse = nodesToBrowse;
            this.MaxResult = maxResult;
            this.FillUserData = fillUserData;
            this.AllDescendents = allDescendents;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult BrowseResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class DeleteBrowseFilterRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest {
        /// <summary>
        /// The XmlElement attribute flattens the filters into repeated Filters elements whenever
        /// this message is serialized with XmlSerializer.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Filters")]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection Filters;
        
        public DeleteBrowseFilterRequest() {
        }
        
        /// <summary>
        /// Keeps the caller's collection reference rather than a snapshot.
        /// </summary>
        public DeleteBrowseFilterRequest(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters) {
            this.Filters = filters;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class DeleteBrowseFilterResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedResponse {
    }

    /// <summary>
    /// EntityInfo is the per-entity record in GetChangedNodesResponse. It is keyed by the string
    /// UniqueKey and stamped with an int Revision.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class EntityInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string UniqueKey { get; set; }
        
        /// <summary>
        /// Flattened into repeated ValueCollection elements, one per value, with no enclosing
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ValueCollection", Order=1)]
        public virtual ValueCollection ValueCollection { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual int Revision { get; set; }
    }

    public class EntityInfoCollection : ObservableCollection<EntityInfo> {
    }

    /// <summary>
    /// FilterCriteria pairs a name with exactly one BrowseFilterValue, which holds an operator and
    /// its values. FilterExpression.FilterData holds one of these.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class FilterCriteria {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Name { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual BrowseFilterValue FilterValue { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class FilterExpression {
        /// <summary>
        /// FilterExpression refers to itself through both operands, so expressions form a binary
        /// tree of any depth. XmlSerializer walks it recursively and cannot write a tree that loops
        /// back on itself.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual FilterExpression FilterElementLeftOperand { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual FilterExpression FilterElementRightOperand { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual FilterOperator FilterOperator { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual FilterCriteria FilterData { get; set; }
        
        /// <summary>
        /// IsLeafNode is sent as its own element. The type does not check the flag against which of
        /// the operands or FilterData are actually set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual bool IsLeafNode { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class GetAttributeDetailRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest {
        /// <summary>
        /// The attribute is named by a single full-name string. The response returns one
        /// ArchestrAAttribute rather than a list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public string AttributeFullName;
        
        public GetAttributeDetailRequest() {
        }
        
        public GetAttributeDetailRequest(string attributeFullName) {
            this.AttributeFullName = attributeFullName;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class GetAttributeDetailResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedResponse {
        /// <summary>
        /// Carries the attribute with its ID, name and flattened property list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAAttribute Attribute;
    }
}
