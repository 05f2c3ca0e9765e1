/*
 * Defines the WCF message contracts of the configuration service: request classes derived from
 * ConnectedRequest and response classes derived from ConnectedResponse. Each is wrapped in an
 * element named after the class in the urn:msg.config.asb.iom:1 namespace, and its body members
 * are written in ascending Order. Many operations answer only with an OperationId, which the
 * matching Get…Detail(s) request sends back to read an OperationSummary-derived status. OpenQuery
 * and GetFilteredEntityHandles return a QueryId that CloseQueryRequest takes. Change monitoring
 * returns a SubscriptionId that GetMonitoredChanges, FreeMonitoredChangesBatch and
 * TerminateChangeMonitoring send back, and GetMonitoredChanges adds a BatchId for
 * FreeMonitoredChangesBatch. Poll timeouts travel as xs:duration text converted with XmlConvert.
 */
using System;
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;

namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data
{
    /// <summary>
    /// Starts adding shapes from the AddShapeData items. The AddShapeResponse holds an OperationId
    /// that GetAddShapeDetailRequest sends back to obtain an AddShapeStatus. IsWrapped puts all
    /// three body members inside one AddShapeRequest element in the message namespace.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddShapeRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class AddShapeRequest : ConnectedRequest
    {
        /// <summary>
        /// Order numbers set the element sequence inside the wrapper. Renumbering, or inserting a
        /// member between existing numbers, changes the layout the service receives, whereas a
        /// member given a higher Order goes last without moving the others.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The constructor stores the caller's collection itself, not a copy, so items added to it
        /// before the call is made are sent too.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public AddShapeDataCollection ShapeData;

        /// <summary>
        /// Sent exactly as given. Neither constructor fills in a default, so it stays null unless
        /// the caller supplies a value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        /// <summary>
        /// Declaring this keeps a parameterless constructor, which C# drops once another
        /// constructor exists. It leaves SecurityToken, ShapeData and Locale null.
        /// </summary>
        public AddShapeRequest()
        {
        }

        /// <summary>
        /// Copies the three arguments into the fields with no check, so null or empty values pass
        /// through unchanged.
        /// </summary>
        public AddShapeRequest(string securityToken, AddShapeDataCollection shapeData, string locale)
        {
            this.SecurityToken = securityToken;
            this.ShapeData = shapeData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Requests a backup to FilePath with Options. The BackupResponse OperationId is later sent in
    /// GetBackupDetailsRequest to read a BackupStatus. Its body layout matches RestoreRequest
    /// member for member, so only the wrapper name tells the two apart.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="BackupRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class BackupRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Sent as plain text; nothing here checks or normalises the path.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string FilePath;

        /// <summary>
        /// NamedValueCollection resolves through this file's using directives, not through
        /// System.Collections.Specialized, which is not imported here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public NamedValueCollection Options;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        /// <summary>
        /// Leaves all four fields null until the caller assigns them.
        /// </summary>
        public BackupRequest()
        {
        }

        /// <summary>
        /// Assigns the four arguments in body order, with no validation or defaulting.
        /// </summary>
        public BackupRequest(string securityToken, string filePath, NamedValueCollection options, string locale)
        {
            this.SecurityToken = securityToken;
            this.FilePath = filePath;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Sends back a QueryId obtained from OpenQueryResponse or GetFilteredEntityHandlesResponse,
    /// carrying only the token beside it.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CloseQueryRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CloseQueryRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Guid is a value type, so the parameterless constructor leaves this as Guid.Empty, which
        /// is still written into the message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;

        public CloseQueryRequest()
        {
        }

        /// <summary>
        /// Assigns the token and QueryId with no check, so Guid.Empty and a null token are both
        /// accepted.
        /// </summary>
        public CloseQueryRequest(string securityToken, Guid queryId)
        {
            this.SecurityToken = securityToken;
            this.QueryId = queryId;
        }
    }

    /// <summary>
    /// Sends associations to create. CreateAssociationsResponse returns an OperationId for
    /// GetCreateAssociationsDetailsRequest, which yields a CreateAssociationsStatus.
    /// DeleteAssociationsRequest and ValidateAssociationsRequest have the identical two-member
    /// body.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateAssociationsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateAssociationsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The fully qualified name refers to the same AssociationCollection that the
        /// Entities.V1.Data using directive already brings in.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection Associations;

        public CreateAssociationsRequest()
        {
        }

        /// <summary>
        /// Stores both arguments as given, so a null collection is accepted here.
        /// </summary>
        public CreateAssociationsRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection associations)
        {
            this.SecurityToken = securityToken;
            this.Associations = associations;
        }
    }

    /// <summary>
    /// Has the same token-plus-AssociationCollection body as CreateAssociationsRequest, so only the
    /// DeleteAssociationsRequest wrapper name selects the delete.
    /// GetDeleteAssociationsDetailsRequest reads its outcome by OperationId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteAssociationsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteAssociationsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection Associations;

        public DeleteAssociationsRequest()
        {
        }

        public DeleteAssociationsRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection associations)
        {
            this.SecurityToken = securityToken;
            this.Associations = associations;
        }
    }

    /// <summary>
    /// Deploys the items named by Handles using DeployOptions, and DeployResponse returns an
    /// OperationId. UndeployRequest has the same four-slot layout, with UndeployOptions in place of
    /// DeployOptions.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeployRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeployRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SourceHandleCollection Handles;

        /// <summary>
        /// DeployOptions is an XmlType-mapped data class, and the constructor accepts null for it
        /// like every other argument.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public DeployOptions Options;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        public DeployRequest()
        {
        }

        /// <summary>
        /// Assigns all four fields in body order without checks.
        /// </summary>
        public DeployRequest(string securityToken, SourceHandleCollection handles, DeployOptions options, string locale)
        {
            this.SecurityToken = securityToken;
            this.Handles = handles;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Names one batch of monitored changes. SubscriptionId comes from a change-monitoring
    /// response, and BatchId from the GetMonitoredChangesResponse that delivered the batch.
    /// FreeMonitoredChangesBatchResponse declares no body members of its own.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="FreeMonitoredChangesBatchRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class FreeMonitoredChangesBatchRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The fully qualified System.Guid is the same type as the Guid used elsewhere through the
        /// System using directive.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid SubscriptionId;

        /// <summary>
        /// Left as Guid.Empty by the parameterless constructor; the field is sent whether or not it
        /// was set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public System.Guid BatchId;

        /// <summary>
        /// Leaves both Guids as Guid.Empty and the token null.
        /// </summary>
        public FreeMonitoredChangesBatchRequest()
        {
        }

        public FreeMonitoredChangesBatchRequest(string securityToken, System.Guid subscriptionId, System.Guid batchId)
        {
            this.SecurityToken = securityToken;
            this.SubscriptionId = subscriptionId;
            this.BatchId = batchId;
        }
    }

    /// <summary>
    /// Reads the outcome of an add-shape operation using the OperationId from AddShapeResponse.
    /// Unlike AddShapeRequest it sends no SecurityToken, so OperationId takes Order 1.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAddShapeDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAddShapeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        /// <summary>
        /// Leaves OperationId as Guid.Empty and Locale null.
        /// </summary>
        public GetAddShapeDetailRequest()
        {
        }

        public GetAddShapeDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Declares no body members, so the wrapper carries only what ConnectedRequest contributes.
    /// GetAssociationTypesResponse answers with an AssociationTypeCollection.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociationTypesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAssociationTypesRequest : ConnectedRequest
    {
    }

    /// <summary>
    /// Asks for the associations of the given handles and answers directly with an
    /// AssociationCollection in GetAssociationsResponse, rather than with an OperationId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociationsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAssociationsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Uses the fully qualified SourceHandleCollection from Base.V3.Data, the same type that
        /// DeployRequest and UndeployRequest name through the using directive.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection Handles;

        /// <summary>
        /// A StringCollection from Common.Collections holding association type names, passed
        /// through as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection AssociationTypeNames;

        /// <summary>
        /// A bool value member. The parameterless constructor leaves it false, and false is what
        /// the service then receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public bool IncludeInheritedAssociations;

        public GetAssociationsRequest()
        {
        }

        public GetAssociationsRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection associationTypeNames, bool includeInheritedAssociations)
        {
            this.SecurityToken = securityToken;
            this.Handles = handles;
            this.AssociationTypeNames = associationTypeNames;
            this.IncludeInheritedAssociations = includeInheritedAssociations;
        }
    }

    /// <summary>
    /// Reads the BackupStatus of the operation whose OperationId BackupResponse returned.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBackupDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetBackupDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetBackupDetailsRequest()
        {
        }

        public GetBackupDetailsRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the CreateAssociationsStatus for the OperationId returned by
    /// CreateAssociationsResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateAssociationsDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateAssociationsDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public System.Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetCreateAssociationsDetailsRequest()
        {
        }

        public GetCreateAssociationsDetailsRequest(System.Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the DeleteAssociationsStatus for the OperationId returned by
    /// DeleteAssociationsResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteAssociationsDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteAssociationsDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public System.Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetDeleteAssociationsDetailsRequest()
        {
        }

        public GetDeleteAssociationsDetailsRequest(System.Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Second step of the descriptor lookup: it sends the OperationId from GetDescriptorsResponse
    /// and gets a GetDescriptorsStatus back in GetDescriptorsDetailsResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDescriptorsDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDescriptorsDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetDescriptorsDetailsRequest()
        {
        }

        public GetDescriptorsDetailsRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// First step of the descriptor lookup: it sends the handles and receives only an OperationId.
    /// Unlike most requests here, it has no Locale member.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDescriptorsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDescriptorsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SourceHandleCollection Handles;

        public GetDescriptorsRequest()
        {
        }

        /// <summary>
        /// Stores the token and handles as given; there is no locale argument to pass.
        /// </summary>
        public GetDescriptorsRequest(string securityToken, SourceHandleCollection handles)
        {
            this.SecurityToken = securityToken;
            this.Handles = handles;
        }
    }

    /// <summary>
    /// Asks for the context definitions of one entity source. GetEntityContextsResponse returns
    /// them as an EntityContextDefinitionCollection.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityContextsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityContextsRequest : ConnectedRequest
    {
        /// <summary>
        /// ushort limits the value to 0 through 65535. The parameterless constructor leaves 0,
        /// which is sent as is.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public ushort SourceId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetEntityContextsRequest()
        {
        }

        /// <summary>
        /// Takes the source id as a ushort, so an int needs an explicit cast at the call site. In
        /// an unchecked context that cast wraps: (ushort)70000 is 70000 - 65536 = 4464.
        /// </summary>
        public GetEntityContextsRequest(ushort sourceId, string locale)
        {
            this.SourceId = sourceId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Same SourceId-plus-Locale body as GetEntityContextsRequest, with a DataTypeCollection in the
    /// response.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataTypesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataTypesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public ushort SourceId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetEntityDataTypesRequest()
        {
        }

        public GetEntityDataTypesRequest(ushort sourceId, string locale)
        {
            this.SourceId = sourceId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Sends a ContextId and gets back two lists in GetEntitySearchCriteriaResponse:
    /// PrepackagedFilters and NameOperandPairs.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntitySearchCriteriaRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntitySearchCriteriaRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid ContextId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public GetEntitySearchCriteriaRequest()
        {
        }

        /// <summary>
        /// Stores the three arguments in body order without checks.
        /// </summary>
        public GetEntitySearchCriteriaRequest(string securityToken, Guid contextId, string locale)
        {
            this.SecurityToken = securityToken;
            this.ContextId = contextId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Declares no body members of its own. Its response returns a single EntityShapeModifier
    /// rather than a collection.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityShapeModifiersRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityShapeModifiersRequest : ConnectedRequest
    {
    }

    /// <summary>
    /// Carries neither SecurityToken nor Locale, so Handles sits at Order 1. GetEntityShapeResponse
    /// returns an EntityCollection.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityShapeRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityShapeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public SourceHandleCollection Handles;

        /// <summary>
        /// Names the items wanted for each handle as a StringCollection; a null value is passed
        /// through unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public StringCollection ItemsOfInterest;

        public GetEntityShapeRequest()
        {
        }

        /// <summary>
        /// Stores the handles and items of interest; neither is checked.
        /// </summary>
        public GetEntityShapeRequest(SourceHandleCollection handles, StringCollection itemsOfInterest)
        {
            this.Handles = handles;
            this.ItemsOfInterest = itemsOfInterest;
        }
    }

    /// <summary>
    /// Locale is the only body member. The response lists the sources as an
    /// EntitySourceDefinitionCollection.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntitySourcesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntitySourcesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string Locale;

        public GetEntitySourcesRequest()
        {
        }

        /// <summary>
        /// A null locale is stored as null.
        /// </summary>
        public GetEntitySourcesRequest(string locale)
        {
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Applies an EntityFilter within a context and returns a QueryId, the same kind of identifier
    /// that OpenQueryResponse returns and CloseQueryRequest sends back. OpenQueryRequest extends
    /// this body with DesiredProperties and DesiredDataFormat, which moves Locale from Order 4 to
    /// Order 6.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilteredEntityHandlesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetFilteredEntityHandlesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid ContextId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public EntityFilter Filter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        public GetFilteredEntityHandlesRequest()
        {
        }

        /// <summary>
        /// Assigns token, context, filter and locale in body order, accepting nulls.
        /// </summary>
        public GetFilteredEntityHandlesRequest(string securityToken, Guid contextId, EntityFilter filter, string locale)
        {
            this.SecurityToken = securityToken;
            this.ContextId = contextId;
            this.Filter = filter;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the ModifyAssociationStatus for the OperationId returned by
    /// ModifyAssociationsResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModifyAssociationsDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetModifyAssociationsDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public System.Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetModifyAssociationsDetailsRequest()
        {
        }

        public GetModifyAssociationsDetailsRequest(System.Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Fetches the changes for a subscription. GetMonitoredChangesResponse returns them with a
    /// BatchId, which FreeMonitoredChangesBatchRequest later sends together with this
    /// SubscriptionId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredChangesRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetMonitoredChangesRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// Comes from RequestChangeMonitoringResponse or RequestPersistentChangeMonitoringResponse;
        /// it is Guid.Empty if left unset.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public GetMonitoredChangesRequest()
        {
        }

        public GetMonitoredChangesRequest(string securityToken, Guid subscriptionId, string locale)
        {
            this.SecurityToken = securityToken;
            this.SubscriptionId = subscriptionId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the RemoveShapeStatus for the OperationId returned by RemoveShapeResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRemoveShapeDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRemoveShapeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetRemoveShapeDetailRequest()
        {
        }

        public GetRemoveShapeDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the RenameShapeStatus for the OperationId returned by RenameShapeResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameShapeDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameShapeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetRenameShapeDetailRequest()
        {
        }

        public GetRenameShapeDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the RestoreStatus for the OperationId returned by RestoreResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRestoreDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRestoreDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetRestoreDetailsRequest()
        {
        }

        public GetRestoreDetailsRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads a SetEntityDataStatus by OperationId, with the same OperationId-plus-Locale body as
    /// the other detail requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSetEntityDataDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetSetEntityDataDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetSetEntityDataDetailRequest()
        {
        }

        public GetSetEntityDataDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Unlike the other detail requests, it sends a SecurityToken at Order 1. That moves
    /// OperationId to Order 2 and Locale to Order 3. Its response carries an UndeployStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndeployDetailStatusRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndeployDetailStatusRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public GetUndeployDetailStatusRequest()
        {
        }

        /// <summary>
        /// The argument order follows the body Order: token, operation id, then locale.
        /// </summary>
        public GetUndeployDetailStatusRequest(string securityToken, Guid operationId, string locale)
        {
            this.SecurityToken = securityToken;
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the UpdateShapeStatus for the OperationId returned by UpdateShapeResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpdateShapeDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUpdateShapeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetUpdateShapeDetailRequest()
        {
        }

        public GetUpdateShapeDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the ValidateAssociationStatus for the OperationId returned by
    /// ValidateAssociationsResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidateAssociationsDetailsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetValidateAssociationsDetailsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public System.Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetValidateAssociationsDetailsRequest()
        {
        }

        public GetValidateAssociationsDetailsRequest(System.Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Reads the ValidateEntityDataStatus for the OperationId returned by
    /// ValidateEntityDataResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidateEntityDataDetailRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetValidateEntityDataDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public Guid OperationId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string Locale;

        public GetValidateEntityDataDetailRequest()
        {
        }

        public GetValidateEntityDataDetailRequest(Guid operationId, string locale)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Sends ModifyAssociationData items. ModifyAssociationsResponse returns the OperationId used
    /// by GetModifyAssociationsDetailsRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyAssociationsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ModifyAssociationsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        /// <summary>
        /// The constructor keeps the caller's ModifyAssociationDataCollection instance, so edits
        /// made to it before sending are included.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationDataCollection Modifications;

        public ModifyAssociationsRequest()
        {
        }

        public ModifyAssociationsRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationDataCollection modifications)
        {
            this.SecurityToken = securityToken;
            this.Modifications = modifications;
        }
    }

    /// <summary>
    /// Opens a query over one context using the largest request body here, six members.
    /// OpenQueryResponse returns a QueryId that CloseQueryRequest sends back.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenQueryRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenQueryRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid ContextId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public EntityFilter Filter;

        /// <summary>
        /// Property names wanted in the results, as a StringCollection; null is passed through
        /// unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public StringCollection DesiredProperties;

        /// <summary>
        /// An EntityDataFormat value chosen by the caller; the constructor applies no default.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public EntityDataFormat DesiredDataFormat;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=6)]
        public string Locale;

        public OpenQueryRequest()
        {
        }

        /// <summary>
        /// Assigns the six arguments in body order with no validation.
        /// </summary>
        public OpenQueryRequest(string securityToken, Guid contextId, EntityFilter filter, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale)
        {
            this.SecurityToken = securityToken;
            this.ContextId = contextId;
            this.Filter = filter;
            this.DesiredProperties = desiredProperties;
            this.DesiredDataFormat = desiredDataFormat;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Sends RemoveShapeData items. RemoveShapeResponse returns the OperationId that is read back
    /// through GetRemoveShapeDetailRequest. The AddShape, RemoveShape, RenameShape and UpdateShape
    /// requests share this token, collection and locale layout.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveShapeRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RemoveShapeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RemoveShapeDataCollection ShapeData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public RemoveShapeRequest()
        {
        }

        public RemoveShapeRequest(string securityToken, RemoveShapeDataCollection shapeData, string locale)
        {
            this.SecurityToken = securityToken;
            this.ShapeData = shapeData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Same layout as RemoveShapeRequest, but with a RenameShapeDataCollection.
    /// GetRenameShapeDetailRequest reads the outcome.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameShapeRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameShapeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameShapeDataCollection ShapeData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public RenameShapeRequest()
        {
        }

        public RenameShapeRequest(string securityToken, RenameShapeDataCollection shapeData, string locale)
        {
            this.SecurityToken = securityToken;
            this.ShapeData = shapeData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Starts change monitoring for ItemsToMonitor. RequestChangeMonitoringResponse returns an
    /// ActualMinimumPollTimeout and the SubscriptionId used by the GetMonitoredChanges,
    /// FreeMonitoredChangesBatch and TerminateChangeMonitoring requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RequestChangeMonitoringRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RequestChangeMonitoringRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public MonitoredConfigurationItemCollection ItemsToMonitor;

        /// <summary>
        /// Held as xs:duration text rather than as a TimeSpan. Only the full constructor converts
        /// it, so code using the parameterless constructor must write the duration string itself;
        /// otherwise it stays null.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string RequestedMinimumPollTimeout;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        /// <summary>
        /// Leaves every field null, including the duration string.
        /// </summary>
        public RequestChangeMonitoringRequest()
        {
        }

        /// <summary>
        /// Takes the timeout as a TimeSpan and converts it, while every other argument is stored as
        /// given.
        /// </summary>
        public RequestChangeMonitoringRequest(string securityToken, MonitoredConfigurationItemCollection itemsToMonitor, TimeSpan requestedMinimumPollTimeout, string locale)
        {
            this.SecurityToken = securityToken;
            this.ItemsToMonitor = itemsToMonitor;
            // XmlConvert.ToString writes an ISO 8601 duration: TimeSpan.FromSeconds(90) becomes
            // "PT1M30S", TimeSpan.Zero becomes "PT0S", and a negative span gets a leading minus.
            this.RequestedMinimumPollTimeout = System.Xml.XmlConvert.ToString(requestedMinimumPollTimeout);
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Persistent form of RequestChangeMonitoringRequest: it has the same members plus
    /// LastChangesReceivedAt at Order 4, which pushes Locale to Order 5. Its response returns the
    /// same SubscriptionId and ActualMinimumPollTimeout pair.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RequestPersistentChangeMonitoringRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RequestPersistentChangeMonitoringRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection ItemsToMonitor;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string RequestedMinimumPollTimeout;

        /// <summary>
        /// A DateTime value. The parameterless constructor leaves DateTime.MinValue, and that value
        /// is still sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public System.DateTime LastChangesReceivedAt;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=5)]
        public string Locale;

        public RequestPersistentChangeMonitoringRequest()
        {
        }

        /// <summary>
        /// Unlike the non-persistent constructor, it also takes lastChangesReceivedAt, which is
        /// stored unchanged along with its DateTime Kind.
        /// </summary>
        public RequestPersistentChangeMonitoringRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, System.DateTime lastChangesReceivedAt, string locale)
        {
            this.SecurityToken = securityToken;
            this.ItemsToMonitor = itemsToMonitor;
            // Uses the same duration conversion as RequestChangeMonitoringRequest:
            // TimeSpan.FromMinutes(5) is stored as "PT5M".
            this.RequestedMinimumPollTimeout = System.Xml.XmlConvert.ToString(requestedMinimumPollTimeout);
            this.LastChangesReceivedAt = lastChangesReceivedAt;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Mirrors BackupRequest member for member. RestoreResponse returns the OperationId that is
    /// read back through GetRestoreDetailsRequest to get a RestoreStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RestoreRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RestoreRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public string FilePath;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public NamedValueCollection Options;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        public RestoreRequest()
        {
        }

        public RestoreRequest(string securityToken, string filePath, NamedValueCollection options, string locale)
        {
            this.SecurityToken = securityToken;
            this.FilePath = filePath;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Sends back the SubscriptionId that a change-monitoring response returned, with only the
    /// token beside it and no Locale member.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="TerminateChangeMonitoringRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class TerminateChangeMonitoringRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid SubscriptionId;

        public TerminateChangeMonitoringRequest()
        {
        }

        /// <summary>
        /// Stores the token and subscription id; Guid.Empty is accepted.
        /// </summary>
        public TerminateChangeMonitoringRequest(string securityToken, Guid subscriptionId)
        {
            this.SecurityToken = securityToken;
            this.SubscriptionId = subscriptionId;
        }
    }

    /// <summary>
    /// Same four-slot body as DeployRequest, but with UndeployOptions. UndeployResponse returns an
    /// OperationId that GetUndeployDetailStatusRequest sends, alongside a token, to obtain an
    /// UndeployStatus.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndeployRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndeployRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SourceHandleCollection Handles;

        /// <summary>
        /// An XmlType-mapped UndeployOptions; null is accepted by the constructor.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public UndeployOptions Options;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=4)]
        public string Locale;

        public UndeployRequest()
        {
        }

        public UndeployRequest(string securityToken, SourceHandleCollection handles, UndeployOptions options, string locale)
        {
            this.SecurityToken = securityToken;
            this.Handles = handles;
            this.Options = options;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Carries a token, an UpdateShapeDataCollection and a locale, as the other shape requests do.
    /// GetUpdateShapeDetailRequest reads the outcome by OperationId.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateShapeRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UpdateShapeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UpdateShapeDataCollection ShapeData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public UpdateShapeRequest()
        {
        }

        public UpdateShapeRequest(string securityToken, UpdateShapeDataCollection shapeData, string locale)
        {
            this.SecurityToken = securityToken;
            this.ShapeData = shapeData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Same body as CreateAssociationsRequest. ValidateAssociationsResponse returns an OperationId
    /// for GetValidateAssociationsDetailsRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateAssociationsRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ValidateAssociationsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection Associations;

        public ValidateAssociationsRequest()
        {
        }

        public ValidateAssociationsRequest(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection associations)
        {
            this.SecurityToken = securityToken;
            this.Associations = associations;
        }
    }

    /// <summary>
    /// Sends an EntityDataCollection to validate. ValidateEntityDataResponse returns the
    /// OperationId that is read back through GetValidateEntityDataDetailRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateEntityDataRequest", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ValidateEntityDataRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=1)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityDataCollection EntityData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string Locale;

        public ValidateEntityDataRequest()
        {
        }

        /// <summary>
        /// Stores the token, entity data and locale as given.
        /// </summary>
        public ValidateEntityDataRequest(string securityToken, EntityDataCollection entityData, string locale)
        {
            this.SecurityToken = securityToken;
            this.EntityData = entityData;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// None of the response classes declares an Order 1 member; their body members begin at Order
    /// 2. The OperationId here is what GetAddShapeDetailRequest sends back.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddShapeResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class AddShapeResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BackupResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class BackupResponse : ConnectedResponse
    {
        /// <summary>
        /// Sent back in GetBackupDetailsRequest to read the BackupStatus.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateAssociationsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class CreateAssociationsResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetCreateAssociationsDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteAssociationsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeleteAssociationsResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetDeleteAssociationsDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeployResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class DeployResponse : ConnectedResponse
    {
        /// <summary>
        /// Identifies the deploy operation started by DeployRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    /// <summary>
    /// Declares no body members of its own.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="FreeMonitoredChangesBatchResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class FreeMonitoredChangesBatchResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAddShapeDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAddShapeDetailResponse : ConnectedResponse
    {
        /// <summary>
        /// An AddShapeStatus, which derives from OperationSummary like the status member of every
        /// detail response here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public AddShapeStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociationTypesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAssociationTypesResponse : ConnectedResponse
    {
        /// <summary>
        /// The AssociationTypeCollection from Entities.V1.Data, named in full here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationTypeCollection AssociationTypes;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociationsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetAssociationsResponse : ConnectedResponse
    {
        /// <summary>
        /// Returned directly with no OperationId step, unlike CreateAssociations and the other
        /// association changes.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.AssociationCollection Associations;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBackupDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetBackupDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public BackupStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCreateAssociationsDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetCreateAssociationsDetailsResponse : ConnectedResponse
    {
        /// <summary>
        /// Named in full; it is the same CreateAssociationsStatus declared in the data namespace.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateAssociationsStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeleteAssociationsDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDeleteAssociationsDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteAssociationsStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDescriptorsDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDescriptorsDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public GetDescriptorsStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDescriptorsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetDescriptorsResponse : ConnectedResponse
    {
        /// <summary>
        /// Holds only an OperationId; the descriptors themselves come back through
        /// GetDescriptorsDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityContextsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityContextsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityContextDefinitionCollection Contexts;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityDataTypesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityDataTypesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public DataTypeCollection DataTypes;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntitySearchCriteriaResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntitySearchCriteriaResponse : ConnectedResponse
    {
        /// <summary>
        /// Orders 2 and 3 keep PrepackagedFilters ahead of NameOperandPairs in the reply.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityFilterCollection PrepackagedFilters;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public EntityFilterValueCollection NameOperandPairs;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityShapeModifiersResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityShapeModifiersResponse : ConnectedResponse
    {
        /// <summary>
        /// A single EntityShapeModifier object, not a collection.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityShapeModifier ModifierDefinition;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntityShapeResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntityShapeResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntityCollection Entities;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEntitySourcesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetEntitySourcesResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public EntitySourceDefinitionCollection Sources;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilteredEntityHandlesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetFilteredEntityHandlesResponse : ConnectedResponse
    {
        /// <summary>
        /// The same kind of QueryId that OpenQueryResponse returns, and likewise passed to
        /// CloseQueryRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModifyAssociationsDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetModifyAssociationsDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredChangesResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetMonitoredChangesResponse : ConnectedResponse
    {
        /// <summary>
        /// The changes of one batch; the BatchId at Order 3 identifies them for
        /// FreeMonitoredChangesBatchRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection Changes;

        /// <summary>
        /// Sent back together with the SubscriptionId in FreeMonitoredChangesBatchRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public System.Guid BatchId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRemoveShapeDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRemoveShapeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RemoveShapeStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRenameShapeDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRenameShapeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RenameShapeStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRestoreDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetRestoreDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public RestoreStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSetEntityDataDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetSetEntityDataDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SetEntityDataStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUndeployDetailStatusResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUndeployDetailStatusResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UndeployStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUpdateShapeDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetUpdateShapeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public UpdateShapeStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidateAssociationsDetailsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetValidateAssociationsDetailsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateAssociationStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidateEntityDataDetailResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class GetValidateEntityDataDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public ValidateEntityDataStatus Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyAssociationsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ModifyAssociationsResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetModifyAssociationsDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="OpenQueryResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class OpenQueryResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid QueryId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveShapeResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RemoveShapeResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetRemoveShapeDetailRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RenameShapeResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RenameShapeResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetRenameShapeDetailRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RequestChangeMonitoringResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RequestChangeMonitoringResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for the GetMonitoredChanges, FreeMonitoredChangesBatch and TerminateChangeMonitoring
        /// requests.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid SubscriptionId;

        /// <summary>
        /// Raw xs:duration text as received, such as "PT30S"; read it through
        /// ActualMinimumPollTimeoutTimeSpan to get a TimeSpan.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string ActualMinimumPollTimeout;

        /// <summary>
        /// A computed property with no MessageBodyMember attribute, so it is not part of the
        /// message. It reparses the string on each read.
        /// </summary>
        public System.TimeSpan ActualMinimumPollTimeoutTimeSpan
        {
            // Null or empty text maps to TimeSpan.Zero. Otherwise XmlConvert.ToTimeSpan parses it,
            // so "PT1M30S" gives 90 seconds and malformed text throws FormatException.
            get { return string.IsNullOrEmpty(this.ActualMinimumPollTimeout) ? System.TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(this.ActualMinimumPollTimeout); }
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RequestPersistentChangeMonitoringResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RequestPersistentChangeMonitoringResponse : ConnectedResponse
    {
        /// <summary>
        /// Plays the same role as the non-persistent SubscriptionId, but is obtained from a
        /// persistent monitoring request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=3)]
        public string ActualMinimumPollTimeout;

        /// <summary>
        /// Uses the same conversion as RequestChangeMonitoringResponse: "PT2M" reads as two
        /// minutes, and a null or empty string as TimeSpan.Zero.
        /// </summary>
        public System.TimeSpan ActualMinimumPollTimeoutTimeSpan
        {
            get { return string.IsNullOrEmpty(this.ActualMinimumPollTimeout) ? System.TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(this.ActualMinimumPollTimeout); }
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RestoreResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class RestoreResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetRestoreDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UndeployResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UndeployResponse : ConnectedResponse
    {
        /// <summary>
        /// Sent back in GetUndeployDetailStatusRequest, which, unlike the other detail requests,
        /// also carries a SecurityToken.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateShapeResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class UpdateShapeResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetUpdateShapeDetailRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateAssociationsResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ValidateAssociationsResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetValidateAssociationsDetailsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public System.Guid OperationId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateEntityDataResponse", WrapperNamespace="urn:msg.config.asb.iom:1", IsWrapped=true)]
    public class ValidateEntityDataResponse : ConnectedResponse
    {
        /// <summary>
        /// Key for GetValidateEntityDataDetailRequest, which returns a ValidateEntityDataStatus.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.config.asb.iom:1", Order=2)]
        public Guid OperationId;
    }
}
