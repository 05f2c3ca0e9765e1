/*
 * Request and response bodies for a browse service: relationships, node details, browse filters,
 * auto-complete lists, session activation, and registering, counting, polling and dropping
 * filters. Each class is a wrapped message contract. Its body members travel inside one element
 * named by WrapperName, in ascending Order, and every class here uses the same wrapper namespace.
 * Requests derive from ConnectedRequest and responses from ConnectedResponse. Every response has a
 * parameterless constructor and one that takes a result first and passes it to the base, and some
 * of these also fill body members. Several messages carry a Guid FilterId: both RegisterFilter
 * messages, the GetTotalCount, UnregisterFilter and GetChangedNodes requests, and the
 * GetTotalCount and UnregisterFilter responses.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts
{
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
        /// <summary>
        /// Response body members in this file start at Order 2 and request members start at Order
        /// 1. WCF writes wrapped body parts in ascending Order, so renumbering a member moves its
        /// element inside the wrapper that the other side reads.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestraRelationshipCollection Relationships;

        /// <summary>
        /// Neither constructor sets Relationships, so it stays null until it is assigned.
        /// </summary>
        public GetRelationshipsResponse()
        {
        }

        /// <summary>
        /// Hands the result to ConnectedResponse and sets nothing else. The same pattern holds for
        /// every response below whose constructor takes only a result.
        /// </summary>
        public GetRelationshipsResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// A collection of unsigned 64-bit ids, so one request can name several nodes at once.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public UInt64Collection NodeID;

        /// <summary>
        /// A bool body member, so it is false unless the sender sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool FillUserData;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Holds the entities returned for the requested nodes as a collection, and is null until
        /// assigned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestrAEntityCollection Entity;

        public GetNodeDetailResponse()
        {
        }

        public GetNodeDetailResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// A collection, so one request can add several filters.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public BrowseFilterCollection Filters;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
        public AddBrowseFilterResponse()
        {
        }

        public AddBrowseFilterResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
        /// <summary>
        /// Of the same type as AddBrowseFilterRequest.Filters, so a list read here can be sent back
        /// in an add request unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public BrowseFilterCollection Filters;

        public GetBrowseFiltersResponse()
        {
        }

        public GetBrowseFiltersResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// A single filter, unlike the collection that AddBrowseFilterRequest carries.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public BrowseFilter Filter;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
        public SelectBrowseFilterResponse()
        {
        }

        public SelectBrowseFilterResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
        /// <summary>
        /// Names the nodes by a browse-node collection instead of the numeric ids of
        /// GetNodeDetailRequest.NodeID. Both requests are answered with an entity collection.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public ArchestraBrowseNodeCollection NodeUniqueID;

        /// <summary>
        /// Defaults to false when unset, as in GetNodeDetailRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool FillUserData;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
        /// <summary>
        /// Of the same collection type as GetNodeDetailResponse.Entity, so code that reads one
        /// response can read the other.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ArchestrAEntityCollection Entity;

        public GetNodeDetailExResponse()
        {
        }

        public GetNodeDetailExResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetAutoCompleteListResponse : ConnectedResponse
    {
        /// <summary>
        /// The entries returned. Nothing here ties the number of entries to TotalCount.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public AutoCompleteInfoCollection AutoCompleteList;

        /// <summary>
        /// A signed int, unlike the uint TotalCount of GetTotalCountResponse. It is sent separately
        /// from AutoCompleteList, so it need not equal that list's Count.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public int TotalCount;

        public GetAutoCompleteListResponse()
        {
        }

        public GetAutoCompleteListResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSessionRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class ActivateSessionRequest : ConnectedRequest
    {
        /// <summary>
        /// Carried as an opaque string, and nothing in this class parses or checks it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public string SecurityToken;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSessionResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class ActivateSessionResponse : ConnectedResponse
    {
        public ActivateSessionResponse()
        {
        }

        public ActivateSessionResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTotalCountRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetTotalCountRequest : ConnectedRequest
    {
        /// <summary>
        /// Names the filter whose count is wanted. The response repeats it in its own FilterId.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTotalCountResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetTotalCountResponse : ConnectedResponse
    {
        /// <summary>
        /// Repeats the request's filter id, so a caller with several filters can tell which count
        /// this is.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public Guid FilterId;

        /// <summary>
        /// Unsigned, so the count can't be negative.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public uint TotalCount;

        public GetTotalCountResponse()
        {
        }

        /// <summary>
        /// Sets both body members as well as the base result. For example, new
        /// GetTotalCountResponse(result, id, 125) yields FilterId = id and TotalCount = 125.
        /// </summary>
        public GetTotalCountResponse(ArchestrAResult result, Guid filterId, uint totalCount)
            : base(result)
        {
            this.FilterId = filterId;
            this.TotalCount = totalCount;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class RegisterFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// The id that this registration is made under. The response returns a FilterId of its own
        /// through its constructor.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;

        /// <summary>
        /// The sort properties, passed as one collection.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SortPropertyCollection SortOrder;

        /// <summary>
        /// Property names as a StringCollection, which is an ObservableCollection of string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public StringCollection PropertiesToInclude;

        /// <summary>
        /// Unsigned, so no negative limit can be sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public uint MaxResults;

        /// <summary>
        /// The XmlElement attribute marks the text as an xs:duration for the XML serializer. The
        /// SuggestedPollIntervalTimeSpan property of this partial class converts it to and from
        /// TimeSpan and reads a null or empty value as TimeSpan.Zero. For example, setting 90
        /// seconds stores "PT1M30S".
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string SuggestedPollInterval;

        /// <summary>
        /// Two separate FilterExpression members go in Order 6 and 7. Either can be set without the
        /// other.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=6)]
        public FilterExpression FilterCriteria;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=7)]
        public FilterExpression CursorCriteria;

        /// <summary>
        /// Unsigned, and nothing here checks it against MaxResults.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=8)]
        public uint RowNumber;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class RegisterFilterResponse : ConnectedResponse
    {
        /// <summary>
        /// Set only by the two-argument constructor. The parameterless one leaves it as the default
        /// Guid.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public Guid FilterId;

        public RegisterFilterResponse()
        {
        }

        /// <summary>
        /// Stores filterId next to the result that is passed to the base.
        /// </summary>
        public RegisterFilterResponse(ArchestrAResult result, Guid filterId)
            : base(result)
        {
            this.FilterId = filterId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class UnregisterFilterRequest : ConnectedRequest
    {
        /// <summary>
        /// Identifies the filter that the request drops.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class UnregisterFilterResponse : ConnectedResponse
    {
        /// <summary>
        /// Repeats the id of the filter that was dropped.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public Guid FilterId;

        public UnregisterFilterResponse()
        {
        }

        /// <summary>
        /// Same shape as RegisterFilterResponse's constructor: the result goes to the base and the
        /// id goes to FilterId.
        /// </summary>
        public UnregisterFilterResponse(ArchestrAResult result, Guid filterId)
            : base(result)
        {
            this.FilterId = filterId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChangedNodesRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetChangedNodesRequest : ConnectedRequest
    {
        /// <summary>
        /// Identifies the filter whose changes are requested.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public Guid FilterId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetChangedNodesResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public partial class GetChangedNodesResponse : ConnectedResponse
    {
        /// <summary>
        /// A bool body member, so it reads false unless the sender sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public bool IsInitialResult;

        /// <summary>
        /// Both counts are uint. Nothing here checks that this index lies below TotalEntityCount.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public uint IndexOfFirstEntityWithinTotalResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public uint TotalEntityCount;

        /// <summary>
        /// Added and Updated carry full entity info, while Deleted carries only strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=5)]
        public EntityInfoCollection Added;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=6)]
        public EntityInfoCollection Updated;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=7)]
        public StringCollection Deleted;

        public GetChangedNodesResponse()
        {
        }

        /// <summary>
        /// Stores every argument as given, with no null checks, so a null collection passes into
        /// the message unchanged.
        /// </summary>
        public GetChangedNodesResponse(ArchestrAResult result, bool isInitialResult, uint indexOfFirstEntityWithinTotalResults, uint totalEntityCount, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted)
            : base(result)
        {
            this.IsInitialResult = isInitialResult;
            this.IndexOfFirstEntityWithinTotalResults = indexOfFirstEntityWithinTotalResults;
            this.TotalEntityCount = totalEntityCount;
            this.Added = added;
            this.Updated = updated;
            this.Deleted = deleted;
        }
    }
}
