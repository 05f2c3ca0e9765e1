/*
 * Defines the request and response message contracts for three calls that open, page through and
 * write entity data. The open request names the entities by SourceHandle and asks for chosen
 * properties in a chosen EntityDataFormat and locale, and its response carries a QueryId Guid. The
 * get request carries a QueryId Guid with Skip and Take integers, so an open and its later gets
 * form a paged read of one query. The set request sends a collection of EntityData and gets back
 * an OperationId Guid. Every response passes its ArchestrAResult to the ConnectedResponse base
 * constructor.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;

namespace SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this class's code, and EditorBrowsable
    /// Advanced can hide it from editor completion lists. IsWrapped=true puts all body members
    /// inside one element named by WrapperName in the given namespace.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenEntityDataRequest : ConnectedRequest
    {
        /// <summary>
        /// Order fixes the position of each body member inside the wrapper element, so renumbering
        /// or reordering members changes the message layout that both ends of the channel must
        /// agree on.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Identifies, by source, key and name path, the entities whose data the query should open.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SourceHandleCollection Handles;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public StringCollection DesiredProperties;

        /// <summary>
        /// If a caller never sets this field it keeps the enum's default, EntityList, because that
        /// is the first member of EntityDataFormat.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public EntityDataFormat DesiredDataFormat;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenEntityDataResponse : ConnectedResponse
    {
        /// <summary>
        /// Body members here start at Order 2. They are positioned relative to any members the
        /// ConnectedResponse base contributes.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;

        /// <summary>
        /// Leaves QueryId at its default so that the serializer or a caller can create the message
        /// and fill it in afterwards.
        /// </summary>
        public OpenEntityDataResponse()
        {
        }

        /// <summary>
        /// Hands the result to the base class and stores the Guid that identifies the opened query.
        /// </summary>
        public OpenEntityDataResponse(ArchestrAResult result, Guid queryId)
            : base(result)
        {
            this.QueryId = queryId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;

        /// <summary>
        /// Skip and Take are plain integers with no range check in this class, so negative or zero
        /// values reach the receiver unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public int Skip;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public int Take;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityData Data;

        public GetEntityDataResponse()
        {
        }

        /// <summary>
        /// Stores the returned EntityData without copying it, so the response and the caller share
        /// one instance.
        /// </summary>
        public GetEntityDataResponse(ArchestrAResult result, EntityData data)
            : base(result)
        {
            this.Data = data;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class SetEntityDataRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Holds every entity's data to write in one request. A null or empty collection is passed
        /// through as it is.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class SetEntityDataResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        public SetEntityDataResponse()
        {
        }

        /// <summary>
        /// Hands the result to the base class and stores the Guid that identifies the write
        /// operation.
        /// </summary>
        public SetEntityDataResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }
}
