/*
 * Declares the wrapped WCF message contracts for nine entity operations (create, duplicate,
 * rename, check out, undo check out, check in, delete, import and export), along with messages
 * that read an operation's summary, cancel an operation, or fetch per-operation detail. Every
 * request derives from ConnectedRequest and every response from ConnectedResponse. Each response
 * constructor that takes an ArchestrAResult hands it to the base class before setting its own
 * field. Each of the nine operation responses returns just an OperationId Guid, and the summary,
 * cancel and detail requests each take an OperationId Guid, so a value from one can be sent in the
 * other. All wrappers and body members share the namespace urn:msg.config.asb.iom:1, and the
 * WrapperName, Namespace and Order values together fix the XML shape on the wire.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;

namespace SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data
{
    /// <summary>
    /// Request that names one operation by Guid for cancellation. Unlike the summary and detail
    /// requests, it also carries a SecurityToken. With IsWrapped=true its three members are written
    /// as children of a CancelOperationRequest element, in Order 1, 2, 3. Renaming the wrapper,
    /// changing a member namespace or reordering changes the XML, and peers built against the
    /// current shape would no longer read it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelOperationRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CancelOperationRequest : ConnectedRequest
    {
        /// <summary>
        /// Written first in the body. Nothing in this type checks the token for null or empty; it
        /// is a plain carrier.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Same Guid type as the OperationId each operation response below returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// Written last. The locale is passed on as given, with no format check here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Has no body member of its own. Everything it reports comes from the ArchestrAResult held by
    /// the ConnectedResponse base.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelOperationResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CancelOperationResponse : ConnectedResponse
    {
        /// <summary>
        /// Kept next to the result constructor because declaring any constructor removes the one
        /// the compiler would otherwise supply.
        /// </summary>
        public CancelOperationResponse()
        {
        }

        /// <summary>
        /// Passes result straight to base(result), with no null check in this class.
        /// </summary>
        public CancelOperationResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    /// <summary>
    /// Asks for the general summary of one operation. It has no SecurityToken, so the body is just
    /// OperationId at Order 1 and Locale at Order 2.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOperationSummaryRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetOperationSummaryRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Returns an OperationSummary in Status. Like every response in this file, its own member uses
    /// Order=2, while request members start at Order=1.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOperationSummaryResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetOperationSummaryResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public OperationSummary Status;

        /// <summary>
        /// Leaves Status null. A response built this way carries only what the base class holds.
        /// </summary>
        public GetOperationSummaryResponse()
        {
        }

        /// <summary>
        /// The base result is set first through base(result), and then status is stored as given,
        /// so a null status stays null.
        /// </summary>
        public GetOperationSummaryResponse(ArchestrAResult result, OperationSummary status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// The only request in this file with a constructor that fills its fields. The other requests
    /// are populated by assigning their public fields directly. The body order is SecurityToken,
    /// EntityData, Locale.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// One request can describe several entities through this collection. The matching response
        /// still returns a single OperationId, not one per entity.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CreateEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Without this explicit constructor, adding the three-argument constructor below would
        /// make new CreateEntitiesRequest() impossible.
        /// </summary>
        public CreateEntitiesRequest()
        {
        }

        /// <summary>
        /// Stores the three arguments in body order without any null or empty checks. Callers can
        /// still overwrite each public field afterwards.
        /// </summary>
        public CreateEntitiesRequest(string securityToken, CreateEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers a create request with the base result plus an OperationId. That Guid is the input
    /// type of GetCreateEntitiesDetailRequest, GetOperationSummaryRequest and
    /// CancelOperationRequest.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Order=2 sets this member's place among the body members. Changing it alters where the
        /// element appears inside the wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// Leaves OperationId at default(Guid) and the base in the state its parameterless
        /// constructor gives.
        /// </summary>
        public CreateEntitiesResponse()
        {
        }

        /// <summary>
        /// base(result) runs before operationId is copied, so the base state is set when the field
        /// is assigned.
        /// </summary>
        public CreateEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Same layout as CreateEntitiesRequest, but with a DuplicateEntityDataCollection and no
    /// constructors. It is filled by field assignment or an object initializer, and any field left
    /// unset stays null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DuplicateEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DuplicateEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Holds every entity to duplicate in this one request. The response still returns one
        /// OperationId for the whole request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DuplicateEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for a duplicate request. The per-entity outcome is read through
    /// GetDuplicateEntitiesDetailRequest, whose response carries a DuplicateEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DuplicateEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DuplicateEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid) unless it is assigned later.
        /// </summary>
        public DuplicateEntitiesResponse()
        {
        }

        /// <summary>
        /// Same pattern as every operation response here: base(result) first, then operationId.
        /// </summary>
        public DuplicateEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Rename request. The three members and their Orders match the other entity operation
    /// requests, so the wire shape differs only in the wrapper name and the collection type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Entities to rename, as a RenameEntityDataCollection. Nothing here checks that it is
        /// non-null or non-empty.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for a rename request. Detail is requested separately with
    /// GetRenameEntitiesDetailRequest.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public RenameEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public RenameEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Check-out request. It shares the SecurityToken, EntityData, Locale layout at Orders 1 to 3.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckOutEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Entities to check out, as a CheckOutEntityDataCollection, in one message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckOutEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for a check-out request. Its detail type is
    /// CheckOutEntityStatus, read through GetCheckOutEntitiesDetailRequest.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckOutEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public CheckOutEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public CheckOutEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Undo-check-out request, with the same three-member layout. Its collection type is
    /// UndoCheckOutEntityDataCollection.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndoCheckOutEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Each entry describes one entity whose check-out is to be undone. The collection type is
        /// separate from the check-out one, so the two are not interchangeable in code.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UndoCheckOutEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for an undo-check-out request. Detail comes back as
    /// UndoCheckOutEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndoCheckOutEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public UndoCheckOutEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public UndoCheckOutEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Check-in request, with the same layout: SecurityToken, a CheckInEntityDataCollection, then
    /// Locale.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckInEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Entities to check in, all sent in this single message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckInEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for a check-in request. Detail comes back as
    /// CheckInEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckInEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public CheckInEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public CheckInEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Delete request, with the same layout: SecurityToken, a DeleteEntityDataCollection, then
    /// Locale.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Entities to delete. An empty or null collection is sent as is, since this type does no
        /// checks.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DeleteEntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for a delete request. Detail comes back as DeleteEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public DeleteEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public DeleteEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// Unlike the other operation requests, this one carries file paths and options instead of an
    /// entity data collection. That makes four members, with Locale moved to Order=4.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ImportEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Paths travel as plain strings. Nothing in this type checks their form, whether they
        /// exist, or whether the list is empty.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public StringCollection ImportFilePaths;

        /// <summary>
        /// Import options as named values. This type places no limit on which names or how many
        /// entries appear.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public NamedValueCollection Options;

        /// <summary>
        /// Order=4 here, because two members sit between the token and the locale.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for an import request. Detail comes back as ImportEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ImportEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public ImportEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public ImportEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// The widest request in this file, with five body members. Export data comes at Order 2, one
    /// target file path at 3, options at 4 and Locale at 5.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExportEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ExportEntitiesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Unlike the other requests, this field is named ExportData rather than EntityData. Its
        /// element name differs on the wire as well.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ExportEntityDataCollection ExportData;

        /// <summary>
        /// A single destination path, whereas import takes a collection of paths. It is sent as
        /// given with no check here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string ExportFilePath;

        /// <summary>
        /// Export options as named values, in the same collection type the import request uses.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public NamedValueCollection Options;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;
    }

    /// <summary>
    /// Returns only an OperationId for an export request. Detail comes back as ExportEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExportEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ExportEntitiesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// OperationId stays at default(Guid).
        /// </summary>
        public ExportEntitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base, then stores operationId.
        /// </summary>
        public ExportEntitiesResponse(ArchestrAResult result, Guid operationId)
            : base(result)
        {
            this.OperationId = operationId;
        }
    }

    /// <summary>
    /// First of nine detail requests that share one shape: OperationId at Order 1 and Locale at
    /// Order 2, with no SecurityToken. Each detail response returns a status type specific to its
    /// operation instead of the general OperationSummary.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The Guid type that CreateEntitiesResponse returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a CreateEntityStatus, which is specific to create operations. It stays null when
    /// this response is built with the parameterless constructor.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CreateEntityStatus Status;

        public GetCreateEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given, including null.
        /// </summary>
        public GetCreateEntitiesDetailResponse(ArchestrAResult result, CreateEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for a duplicate operation. Apart from the wrapper name, it matches the create
    /// detail request.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDuplicateEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDuplicateEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a DuplicateEntityStatus, which is specific to duplicate operations.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDuplicateEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDuplicateEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DuplicateEntityStatus Status;

        public GetDuplicateEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetDuplicateEntitiesDetailResponse(ArchestrAResult result, DuplicateEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for a rename operation, with the same OperationId and Locale layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a RenameEntityStatus. It stays null with the parameterless constructor.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameEntityStatus Status;

        public GetRenameEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetRenameEntitiesDetailResponse(ArchestrAResult result, RenameEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for a check-out operation, with the same two-member layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckOutEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckOutEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a CheckOutEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckOutEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckOutEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckOutEntityStatus Status;

        public GetCheckOutEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetCheckOutEntitiesDetailResponse(ArchestrAResult result, CheckOutEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for an undo-check-out operation, with the same two-member layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndoCheckOutEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndoCheckOutEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is an UndoCheckOutEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndoCheckOutEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndoCheckOutEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UndoCheckOutEntityStatus Status;

        public GetUndoCheckOutEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetUndoCheckOutEntitiesDetailResponse(ArchestrAResult result, UndoCheckOutEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for a check-in operation, with the same two-member layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckInEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckInEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a CheckInEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckInEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckInEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckInEntityStatus Status;

        public GetCheckInEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetCheckInEntitiesDetailResponse(ArchestrAResult result, CheckInEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for a delete operation, with the same two-member layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is a DeleteEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DeleteEntityStatus Status;

        public GetDeleteEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetDeleteEntitiesDetailResponse(ArchestrAResult result, DeleteEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for an import operation. It keeps the two-member layout even though the
    /// import request itself has four members.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImportEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetImportEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is an ImportEntityStatus.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImportEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetImportEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ImportEntityStatus Status;

        public GetImportEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given.
        /// </summary>
        public GetImportEntitiesDetailResponse(ArchestrAResult result, ImportEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Detail request for an export operation, and the last of the nine. It has the same
    /// OperationId and Locale layout.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetExportEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetExportEntitiesDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;
    }

    /// <summary>
    /// Status is an ExportEntityStatus. Its own member sits at Order=2, like every other response
    /// member in this file.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetExportEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetExportEntitiesDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ExportEntityStatus Status;

        public GetExportEntitiesDetailResponse()
        {
        }

        /// <summary>
        /// Sets the base result, then stores status as given, with no null check.
        /// </summary>
        public GetExportEntitiesDetailResponse(ArchestrAResult result, ExportEntityStatus status)
            : base(result)
        {
            this.Status = status;
        }
    }
}
