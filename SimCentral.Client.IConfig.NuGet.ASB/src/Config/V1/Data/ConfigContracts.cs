/*
 * Declares the V1 configuration service messages and the data they carry. Each change (create,
 * duplicate, rename, check out, undo check-out, check in, delete, import, export) starts with a
 * request holding a security token, its input and a locale. Its response carries an OperationId.
 * That id is then sent in the matching Get...DetailRequest for a status of that operation's own
 * type, in GetOperationSummaryRequest for a general summary, or in CancelOperationRequest. Entity
 * data is read in two steps: OpenEntityDataRequest yields a QueryId, which GetEntityDataRequest
 * then reads with Skip and Take.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DuplicateEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckOutEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndoCheckOutEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckInEntityData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ExportEntityData
    {
    }

    /// <summary>
    /// Holds the items a CreateEntitiesRequest carries. As an ObservableCollection, it raises
    /// change events when items are added, removed or replaced. It can be empty, and nothing in the
    /// request stops a caller from leaving it null.
    /// </summary>
    public class CreateEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CreateEntityData>
    {
    }

    /// <summary>
    /// The input list of a DuplicateEntitiesRequest, one DuplicateEntityData per entity to
    /// duplicate. Its order is the order in which the items are added.
    /// </summary>
    public class DuplicateEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<DuplicateEntityData>
    {
    }

    /// <summary>
    /// The input list of a RenameEntitiesRequest. It adds nothing to ObservableCollection, so the
    /// typed class serves only to give the message member a distinct type.
    /// </summary>
    public class RenameEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<RenameEntityData>
    {
    }

    /// <summary>
    /// The input list of a CheckOutEntitiesRequest. Items may repeat, because the collection itself
    /// checks nothing.
    /// </summary>
    public class CheckOutEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CheckOutEntityData>
    {
    }

    /// <summary>
    /// The input list of an UndoCheckOutEntitiesRequest, kept separate from the check-out list even
    /// though both are plain ObservableCollections.
    /// </summary>
    public class UndoCheckOutEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<UndoCheckOutEntityData>
    {
    }

    /// <summary>
    /// The input list of a CheckInEntitiesRequest. Because it is observable, a bound view sees each
    /// change made before the request is sent.
    /// </summary>
    public class CheckInEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CheckInEntityData>
    {
    }

    /// <summary>
    /// The input list of a DeleteEntitiesRequest. It enforces no uniqueness or size limit.
    /// </summary>
    public class DeleteEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<DeleteEntityData>
    {
    }

    /// <summary>
    /// The selection list of an ExportEntitiesRequest. Unlike the others, the request member that
    /// holds it is named ExportData, not EntityData.
    /// </summary>
    public class ExportEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<ExportEntityData>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DuplicateEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckOutEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndoCheckOutEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckInEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ImportEntityStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ExportEntityStatus : OperationSummary
    {
    }

    /// <summary>
    /// Names a running operation by its id so that the service can cancel it. The wrapper element
    /// is CancelOperationRequest in the message namespace, and its three body members are written
    /// in their Order values, 1 to 3.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelOperationRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CancelOperationRequest : ConnectedRequest
    {
        /// <summary>
        /// The only token in the group of messages that take an OperationId; the detail and summary
        /// requests send none.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The id returned in the response of the request that started the operation. Guid.Empty is
        /// sent unchanged if the caller never sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        /// <summary>
        /// Sent last in the body. Nothing here checks it or gives it a default.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves the token and locale null and OperationId at Guid.Empty, so a caller can fill the
        /// fields one by one.
        /// </summary>
        public CancelOperationRequest()
        {
        }

        /// <summary>
        /// Stores the three arguments without checking them, so null strings and an empty Guid pass
        /// through into the message.
        /// </summary>
        public CancelOperationRequest(string securityToken, Guid operationId, string locale)
        {
            this.SecurityToken = securityToken;
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Declares no body members of its own, so its wrapped body holds only what ConnectedResponse
    /// contributes.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelOperationResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CancelOperationResponse : ConnectedResponse
    {
    }

    /// <summary>
    /// Asks for a general OperationSummary of any operation by its id, without naming the
    /// operation's kind, unlike the Get...DetailRequest messages.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOperationSummaryRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetOperationSummaryRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from any of the change responses in this file, including import, export and
        /// SetEntityData.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Carried after the id, at Order 2. No security token comes before it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves OperationId at Guid.Empty and Locale null until they are set.
        /// </summary>
        public GetOperationSummaryRequest()
        {
        }

        /// <summary>
        /// Copies both arguments as given, with no validation.
        /// </summary>
        public GetOperationSummaryRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers GetOperationSummaryRequest. Since every ...EntityStatus class here derives from
    /// OperationSummary, the Status field's type can hold any of them.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOperationSummaryResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetOperationSummaryResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 is the lowest order declared in this class; no member here takes Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public OperationSummary Status;
    }

    /// <summary>
    /// Starts creation of the entities in EntityData. Its response gives only an OperationId, and
    /// the per-operation result is later read with GetCreateEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// First body member, as in every change request in this file.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2, between the token and the locale. Nothing here checks whether it is null or
        /// empty.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CreateEntityDataCollection EntityData;

        /// <summary>
        /// Last body member of this request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves all three members unset: null token, null collection and null locale.
        /// </summary>
        public CreateEntitiesRequest()
        {
        }

        /// <summary>
        /// Assigns the given collection itself to EntityData, so later changes to that collection
        /// object are visible through the request.
        /// </summary>
        public CreateEntitiesRequest(string securityToken, CreateEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Holds the id that GetCreateEntitiesDetailRequest, GetOperationSummaryRequest and
    /// CancelOperationRequest take.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Placed at Order 2 in the wrapped body. It is Guid.Empty unless the response sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts duplication of the entities described in EntityData. It has the same token, data and
    /// locale layout as the create request, with its own wrapper name.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DuplicateEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DuplicateEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1, before the data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2. Each DuplicateEntityData is one item in the list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DuplicateEntityDataCollection EntityData;

        /// <summary>
        /// Order 3, after the data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Creates an empty message whose members are all null.
        /// </summary>
        public DuplicateEntitiesRequest()
        {
        }

        /// <summary>
        /// Stores the arguments unchanged and in the order of the body members.
        /// </summary>
        public DuplicateEntitiesRequest(string securityToken, DuplicateEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id that GetDuplicateEntitiesDetailRequest later takes to read a
    /// DuplicateEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DuplicateEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DuplicateEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// The only body member declared here, at Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts renaming the entities listed in EntityData. Its reply is again just an OperationId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2. An empty list is a valid collection value here; what the service does with it
        /// is not decided in this class.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameEntityDataCollection EntityData;

        /// <summary>
        /// Order 3 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves every member null for member-by-member setup.
        /// </summary>
        public RenameEntitiesRequest()
        {
        }

        /// <summary>
        /// Copies the three arguments without checks.
        /// </summary>
        public RenameEntitiesRequest(string securityToken, RenameEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id to pass to GetRenameEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Placed at Order 2; this class declares nothing at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts checking out the entities in EntityData. Check-out, undo check-out and check-in each
    /// have their own request, data list, response and detail messages.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckOutEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Sent first in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Sent second. The typed CheckOutEntityDataCollection keeps check-out items apart from the
        /// other kinds at compile time.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckOutEntityDataCollection EntityData;

        /// <summary>
        /// Sent third.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Builds the message with null members.
        /// </summary>
        public CheckOutEntitiesRequest()
        {
        }

        /// <summary>
        /// Stores the arguments as given.
        /// </summary>
        public CheckOutEntitiesRequest(string securityToken, CheckOutEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id that GetCheckOutEntitiesDetailRequest takes.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckOutEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the wrapped body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts undoing a check-out for the entities in EntityData. It mirrors
    /// CheckOutEntitiesRequest but uses its own wrapper name and data type.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndoCheckOutEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2. Its type is UndoCheckOutEntityDataCollection, not the check-out list, so the
        /// two cannot be swapped by mistake.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UndoCheckOutEntityDataCollection EntityData;

        /// <summary>
        /// Order 3.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves all members null.
        /// </summary>
        public UndoCheckOutEntitiesRequest()
        {
        }

        /// <summary>
        /// Assigns the three arguments with no validation.
        /// </summary>
        public UndoCheckOutEntitiesRequest(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id for GetUndoCheckOutEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndoCheckOutEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2; Guid.Empty until it is set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts checking in the entities in EntityData. Its status is later read as a
    /// CheckInEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckInEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2, the typed check-in list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckInEntityDataCollection EntityData;

        /// <summary>
        /// Order 3 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Creates the message with unset members.
        /// </summary>
        public CheckInEntitiesRequest()
        {
        }

        /// <summary>
        /// Copies the arguments into the fields one by one.
        /// </summary>
        public CheckInEntitiesRequest(string securityToken, CheckInEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id for GetCheckInEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CheckInEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// The single body member declared here, at Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts deleting the entities in EntityData and answers with an OperationId, like the other
    /// change requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2, the list of DeleteEntityData items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DeleteEntityDataCollection EntityData;

        /// <summary>
        /// Order 3.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves token, data and locale null.
        /// </summary>
        public DeleteEntitiesRequest()
        {
        }

        /// <summary>
        /// Stores the arguments without checks.
        /// </summary>
        public DeleteEntitiesRequest(string securityToken, DeleteEntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id for GetDeleteEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Placed at Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts an import from files rather than from typed entity data. It is the one change request
    /// with four body members and no ...EntityData list.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ImportEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1, ahead of the paths.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2. The paths are plain strings, and nothing here checks that they exist or are
        /// unique.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public StringCollection ImportFilePaths;

        /// <summary>
        /// Order 3. Named values are passed through to the service as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public NamedValueCollection Options;

        /// <summary>
        /// Order 4, the last member in this request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        /// <summary>
        /// Leaves all four members null.
        /// </summary>
        public ImportEntitiesRequest()
        {
        }

        /// <summary>
        /// Copies paths, options and locale without validation, in body order.
        /// </summary>
        public ImportEntitiesRequest(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale)
        {
            this.SecurityToken = securityToken;
            this.ImportFilePaths = importFilePaths;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id for GetImportEntitiesDetailRequest, whose status type is ImportEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ImportEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the wrapped body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Starts an export of the entities selected in ExportData to a single file path, with optional
    /// named values. At five members, it is the largest change request here.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExportEntitiesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ExportEntitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2. Unlike the other change requests, this member is named ExportData.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ExportEntityDataCollection ExportData;

        /// <summary>
        /// Order 3. It is one path, not a list like the import request's ImportFilePaths.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string ExportFilePath;

        /// <summary>
        /// Order 4, the named option values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public NamedValueCollection Options;

        /// <summary>
        /// Order 5, sent last.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;

        /// <summary>
        /// Leaves every member null.
        /// </summary>
        public ExportEntitiesRequest()
        {
        }

        /// <summary>
        /// Assigns the five arguments in the order of the body members, with no checks.
        /// </summary>
        public ExportEntitiesRequest(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale)
        {
            this.SecurityToken = securityToken;
            this.ExportData = exportData;
            this.ExportFilePath = exportFilePath;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns the id for GetExportEntitiesDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExportEntitiesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ExportEntitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Reads the create-specific status of an operation started by CreateEntitiesRequest. It
    /// carries only the id and the locale, with no token.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a CreateEntitiesResponse, at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves OperationId at Guid.Empty and Locale null.
        /// </summary>
        public GetCreateEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Stores both arguments unchanged.
        /// </summary>
        public GetCreateEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Carries a CreateEntityStatus. That type derives from OperationSummary, so it holds the
    /// general summary plus whatever the create status adds.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the wrapped body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CreateEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of a duplicate operation by its id. Every Get...DetailRequest here has the
    /// same two-member layout and differs only in its wrapper name.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDuplicateEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDuplicateEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a DuplicateEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Builds the request with default members.
        /// </summary>
        public GetDuplicateEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Copies id and locale.
        /// </summary>
        public GetDuplicateEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with a DuplicateEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDuplicateEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDuplicateEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DuplicateEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of a rename operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a RenameEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Default members: Guid.Empty and null.
        /// </summary>
        public GetRenameEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Copies both arguments as given.
        /// </summary>
        public GetRenameEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with a RenameEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of a check-out operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckOutEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckOutEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a CheckOutEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves both members at their defaults.
        /// </summary>
        public GetCheckOutEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Stores the id and locale without checks.
        /// </summary>
        public GetCheckOutEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with a CheckOutEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckOutEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckOutEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckOutEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of an undo check-out operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndoCheckOutEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndoCheckOutEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from an UndoCheckOutEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Creates the request with default members.
        /// </summary>
        public GetUndoCheckOutEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Copies both arguments.
        /// </summary>
        public GetUndoCheckOutEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with an UndoCheckOutEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndoCheckOutEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndoCheckOutEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UndoCheckOutEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of a check-in operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckInEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckInEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a CheckInEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves the id empty and the locale null.
        /// </summary>
        public GetCheckInEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Stores both arguments unchanged.
        /// </summary>
        public GetCheckInEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with a CheckInEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCheckInEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCheckInEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public CheckInEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of a delete operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from a DeleteEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Default members only.
        /// </summary>
        public GetDeleteEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Copies id and locale as given.
        /// </summary>
        public GetDeleteEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with a DeleteEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DeleteEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of an import operation by its id. Import has a status type but no data type
    /// of its own here.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImportEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetImportEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from an ImportEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves both members at their defaults.
        /// </summary>
        public GetImportEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Stores both arguments unchanged.
        /// </summary>
        public GetImportEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with an ImportEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImportEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetImportEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ImportEntityStatus Status;
    }

    /// <summary>
    /// Reads the status of an export operation by its id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetExportEntitiesDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetExportEntitiesDetailRequest : ConnectedRequest
    {
        /// <summary>
        /// The id from an ExportEntitiesResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Builds the request with default members.
        /// </summary>
        public GetExportEntitiesDetailRequest()
        {
        }

        /// <summary>
        /// Copies both arguments.
        /// </summary>
        public GetExportEntitiesDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with an ExportEntityStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetExportEntitiesDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetExportEntitiesDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ExportEntityStatus Status;
    }

    /// <summary>
    /// Opens a query over the entities named by Handles, with the properties and data format the
    /// caller wants. It returns a QueryId, not data, and the data is then read with
    /// GetEntityDataRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenEntityDataRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1. GetEntityDataRequest sends a token again for each read.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2, the handles of the entities to read.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SourceHandleCollection Handles;

        /// <summary>
        /// Order 3, the property names to return. It is the same StringCollection type that the
        /// import request uses for its file paths.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public StringCollection DesiredProperties;

        /// <summary>
        /// Order 4. EntityDataFormat is passed through as set; the parameterless constructor leaves
        /// it at the enum's default value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public EntityDataFormat DesiredDataFormat;

        /// <summary>
        /// Order 5, the last body member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;

        /// <summary>
        /// Leaves the reference members null and DesiredDataFormat at its default.
        /// </summary>
        public OpenEntityDataRequest()
        {
        }

        /// <summary>
        /// Assigns all five arguments in body order without validation.
        /// </summary>
        public OpenEntityDataRequest(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale)
        {
            this.SecurityToken = securityToken;
            this.Handles = handles;
            this.DesiredProperties = desiredProperties;
            this.DesiredDataFormat = desiredDataFormat;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Answers with the QueryId that later GetEntityDataRequest messages name.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenEntityDataResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2; Guid.Empty until it is set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;
    }

    /// <summary>
    /// Reads from the query opened by OpenEntityDataRequest, with Skip and Take choosing the part
    /// to return. It answers with EntityData directly instead of starting an operation.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1; it is sent again on every read of the query.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The id from an OpenEntityDataResponse, at Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;

        /// <summary>
        /// Order 3. It is stored as given, so negative values are not rejected here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public int Skip;

        /// <summary>
        /// Order 4. Like Skip, it is not range-checked in this class.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public int Take;

        /// <summary>
        /// Order 5.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;

        /// <summary>
        /// Leaves Skip and Take at zero and the other members at their defaults.
        /// </summary>
        public GetEntityDataRequest()
        {
        }

        /// <summary>
        /// Copies all five arguments unchanged, including any negative Skip or Take.
        /// </summary>
        public GetEntityDataRequest(string securityToken, Guid queryId, int skip, int take, string locale)
        {
            this.SecurityToken = securityToken;
            this.QueryId = queryId;
            this.Skip = skip;
            this.Take = take;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns entity data for the requested part of the query in one body member.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 in the wrapped body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityData Data;
    }

    /// <summary>
    /// Writes the entities in EntityData. Unlike the reads, it is answered with an OperationId,
    /// like the other changes, so its progress is followed through GetOperationSummaryRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class SetEntityDataRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Order 2, an EntityDataCollection rather than one of the typed ...EntityDataCollection
        /// lists declared here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityDataCollection EntityData;

        /// <summary>
        /// Order 3.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Leaves all members null.
        /// </summary>
        public SetEntityDataRequest()
        {
        }

        /// <summary>
        /// Stores the arguments as given, with no checks.
        /// </summary>
        public SetEntityDataRequest(string securityToken, EntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Returns an OperationId. No Get...DetailRequest in this file is specific to it, so
    /// GetOperationSummaryRequest reads its status.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class SetEntityDataResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2; Guid.Empty unless it is set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }
}
