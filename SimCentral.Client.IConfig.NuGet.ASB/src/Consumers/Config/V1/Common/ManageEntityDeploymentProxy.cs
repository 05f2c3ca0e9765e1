#pragma warning disable 1591

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common {
    
    
    /// <summary>
    /// Defines the Port type for configuration integration operations.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ManageEntityDeploymentProxy : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.ArchestrAServiceProxyBase, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IManageEntityDeploymentProxy, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy {

        /// <summary>
        /// Use this constructor when using the default endpoint settings for one of the asyncronous channels.
        /// </summary>
        public ManageEntityDeploymentProxy() : 
                base(typeof(ManageEntityDeploymentChannelProxy)) {
        }

        /// <summary>
        /// Creates a proxy object and uses configuration settings for one of the async channels and sets the security and localization settings.
        /// </summary>
        /// <param name="solutionName">Configure a name to help identify the backgroud-worker-thread that is responsible for calling this proxy's methods.</param>
        /// <param name="securityToken">A token allowing access to the ArchestrA service</param>
        /// <param name="cryptographicConfiguration">The encryption password that must match the encryption password used by the service's ArchestrACryptographicWcfBehavior.<br />This parameter can be null if the default encryption password is still being used.</param>
        public ManageEntityDeploymentProxy(string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ManageEntityDeploymentChannelProxy), solutionName, securityToken, cryptographicConfiguration) {
        }

        /// <summary>
        /// Constructor to use an existing proxy object. Due to limitations of the Microsoft WCF stack, the innerProxy.CryptographicCofiguration and innerProxy.LocaleId cannot be examined and reconfigured on an pre-existing inner proxy object.
        /// </summary>
        /// <param name="innerProxy">An innerProxy object representing an authenticated and localized connection.</param>
        public ManageEntityDeploymentProxy(ManageEntityDeploymentChannelProxy innerProxy) : 
                base(innerProxy) {
        }

        /// <summary>
        /// Uses the supplied configuration name to configure the Async proxy. Also sets the cryptographicConfiguration.
        /// </summary>
        /// <param name="endpointConfigurationName">This configuration name must match an endpoint in your app.config file, and it will be used to configure the endpoint for this connection. Typically this is "NetTcpBinding_IMyWebService"</param>
        /// <param name="solutionName">Configure a name to help identify the backgroud-worker-thread that is responsible for calling this proxy's methods.</param>
        /// <param name="securityToken">A token allowing access to the ArchestrA service</param>
        /// <param name="cryptographicConfiguration">The encryption password that must match the encryption password used by the service's ArchestrACryptographicWcfBehavior.<br />This parameter can be null if the default encryption password is still being used.</param>
        public ManageEntityDeploymentProxy(string endpointConfigurationName, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityDeploymentChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration) {
        }

        /// <summary>
        /// Creates a proxy object using the given configuration name and remote address settings and sets the security and localication settings.
        /// </summary>
        /// <param name="endpointConfigurationName">This configuration name must match an endpoint in your app.config file, and it will be used to configure the endpoint for this connection. Typically this is "NetTcpBinding_IMyWebService"</param>
        /// <param name="remoteAddress">The remote URI of the IArchestraWebService job.</param>
        /// <param name="solutionName">Configure a name to help identify the backgroud-worker-thread that is responsible for calling this proxy's methods.</param>
        /// <param name="securityToken">A token allowing access to the ArchestrA service</param>
        /// <param name="cryptographicConfiguration">The encryption password that must match the encryption password used by the service's ArchestrACryptographicWcfBehavior.<br />This parameter can be null if the default encryption password is still being used.</param>
        public ManageEntityDeploymentProxy(string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityDeploymentChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }

        /// <summary>
        /// Creates an async proxy object using the given configuration name and remote address settings and sets the security and localication settings.
        /// </summary>
        /// <param name="endpointConfigurationName">This configuration name must match an endpoint in your app.config file, and it will be used to configure the endpoint for this connection. Typically this is "NetTcpBinding_IMyWebService"</param>
        /// <param name="remoteAddress">The remote URI of the IArchestraWebService job.</param>
        /// <param name="solutionName">Configure a name to help identify the backgroud-worker-thread that is responsible for calling this proxy's methods.</param>
        /// <param name="securityToken">A token allowing access to the ArchestrA service</param>
        /// <param name="cryptographicConfiguration">The encryption password that must match the encryption password used by the service's ArchestrACryptographicWcfBehavior.<br />This parameter can be null if the default encryption password is still being used.</param>
        public ManageEntityDeploymentProxy(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityDeploymentChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }

        /// <summary>
        /// Constructs a proxy object with provided binding configuration, endpoint address and security/localization settings.
        /// </summary>
        /// <param name="binding">The binding configuration to use for the proxy's outgoing messages.</param>
        /// <param name="remoteAddress">The endpoint to send messages to.</param>
        /// <param name="solutionName">Configure a name to help identify the backgroud-worker-thread that is responsible for calling this proxy's methods.</param>
        /// <param name="securityToken">A token allowing access to the ArchestrA service</param>
        /// <param name="cryptographicConfiguration">The encryption password that must match the encryption password used by the service's ArchestrACryptographicWcfBehavior.<br />This parameter can be null if the default encryption password is still being used.</param>
        public ManageEntityDeploymentProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityDeploymentChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ManageEntityDeploymentChannelProxy InnerProxyV1 {
            get {
                System.Object inner = this.innerProxyField;
                return inner as ManageEntityDeploymentChannelProxy;
            }
        }

        #region Functions and Operations
    
        /// <summary>
        /// Method to cancel an operation.
        /// </summary>
        /// <remarks>
        /// <p>
        /// It is important that the client call this method in combination with 
        /// the other methods described below in order to get the status of specified
        /// operation and if the Finished property is true call the respective output
        /// methods to retrieve the response object. 
        /// </p>
        /// <p>
        /// Once the operation id is returned to client the client should not call the 
        /// original method anymore. The call to original method will create a new 
        /// request entry to the server. The original method may return immediately with 
        /// any output parameter values because these values are not determined until 
        /// the request processing is complete.
        /// </p>
        /// <p>
        /// The client must only call the input method if the original method call is 
        /// successful, otherwise just call the original method again when the status
        /// of operation indicates client can send the request again.
        /// </p>
        /// <p>
        /// Calling this method with an operation, which is finished or could not be 
        /// located, will throw ArchestraFault with reason.
        /// a) OperationNotFinished – In case if the operation is not finished yet
        /// b) OperationAlreadyCompleted – In case operation is finished
        /// c) OperationExpired – The operation status is no longer available.
        /// </p>
        /// </remarks>
        /// <param name="securityToken">
        /// Authentication token.
        /// </param>
        /// <param name="operationId">
        /// Operation id via which the client should query for status of the operation.
        /// </param>
        /// <param name="locale">
        /// Locale (en-US, de-DE and etc).
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult CancelOperation(string securityToken, System.Guid operationId, string locale) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            if (this.InnerProxyV1 != null) {
                result.Concatenate(this.InnerProxyV1.CancelOperation(securityToken, operationId, locale));
            }
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the CancelOperation operation.
        /// </summary>
        /// <param name="securityToken">Authentication token.</param>
        /// <param name="operationId">Operation id via which the client should query for status of the operation.</param>
        /// <param name="locale">Locale (en-US, de-DE and etc).</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public System.IAsyncResult BeginCancelOperation(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a CancelOperation operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginCancelOperation(string,System.Guid,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndCancelOperation(System.IAsyncResult result) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxyV1.EndCancelOperation(result));
            return archestrAResult;
        }
    
        /// <summary>
        /// Method to get status details of an operation.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The client can invoke the exponential back-off algorithm to call this method.
        /// </p>
        /// <p>
        /// Additionally, the client can call CancelOperation to attempt cancelation of the
        /// specified operation, which is in progress.
        /// </p>
        /// <p>
        /// The term "operation" generically refers to the original method request that is 
        /// not finished yet and to which this operation is referring.
        /// </p>
        /// </remarks>
        /// <param name="securityToken">
        /// Authentication token.
        /// </param>
        /// <param name="operationId">
        /// Operation id via which the client should query for status of the operation.
        /// </param>
        /// <param name="locale">
        /// Locale (en-US, de-DE and etc).
        /// </param>
        /// <param name="status">
        /// The current status that is provided back to the calling client.
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetOperationSummary(string securityToken, System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary status) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusNotReferenced;
            result.Concatenate(this.InnerProxyV1.GetOperationSummary(securityToken, operationId, locale, out statusNotReferenced));
            status = statusNotReferenced;
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the GetOperationSummary operation.
        /// </summary>
        /// <param name="securityToken">Authentication token.</param>
        /// <param name="operationId">Operation id via which the client should query for status of the operation.</param>
        /// <param name="locale">Locale (en-US, de-DE and etc).</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public System.IAsyncResult BeginGetOperationSummary(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginGetOperationSummary(securityToken, operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a GetOperationSummary operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginGetOperationSummary(string,System.Guid,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <param name="status">A summary of the operation.</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  ArchestrA.Services.OperationNotFound, ArchestrA.Services.OperationNotFinished.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetOperationSummary(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary status) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusNotReferenced;
            archestrAResult.Concatenate(this.InnerProxyV1.EndGetOperationSummary(result, out statusNotReferenced));
            status = statusNotReferenced;
            return archestrAResult;
        }
    
        /// <summary>
        /// Requests the deployment of an item.
        /// </summary>
        /// <param name="securityToken">
        /// Authentication token.
        /// </param>
        /// <param name="handles">
        /// The in-memory source handle associated with the item to be deployed.
        /// </param>
        /// <param name="options">
        /// Deploy options.
        /// </param>
        /// <param name="locale">
        /// Client's preferred locale.
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Deploy(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployOptions options, string locale, out System.Guid operationId) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            System.Guid operationIdNotReferenced;
            result.Concatenate(this.InnerProxyV1.Deploy(securityToken, handles, options, locale, out operationIdNotReferenced));
            operationId = operationIdNotReferenced;
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the Deploy operation.
        /// </summary>
        /// <param name="securityToken">Authentication token.</param>
        /// <param name="handles">The in-memory source handle associated with the item to be deployed.</param>
        /// <param name="options">Deploy options.</param>
        /// <param name="locale">Client's preferred locale.</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public System.IAsyncResult BeginDeploy(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployOptions options, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginDeploy(securityToken, handles, options, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a Deploy operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginDeploy(string,ArchestrA.Services.IntegrationData.IO.SourceHandleCollection,ArchestrA.Services.IntegrationData.IO.Deploy.DeployOptions,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <param name="operationId">The operation Id that is used to query for the status of the Deploy operation.</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndDeploy(System.IAsyncResult result, out System.Guid operationId) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            System.Guid operationIdNotReferenced;
            archestrAResult.Concatenate(this.InnerProxyV1.EndDeploy(result, out operationIdNotReferenced));
            operationId = operationIdNotReferenced;
            return archestrAResult;
        }
    
        /// <summary>
        /// Gets the deployment detail status of an operation.
        /// </summary>
        /// <param name="securityToken">
        /// Authentication token
        /// </param>
        /// <param name="operationId">
        /// Operation id
        /// </param>
        /// <param name="locale">
        /// Client's preferred locale.
        /// </param>
        /// <param name="status">
        /// Deployment status
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetDeployDetailStatus(string securityToken, System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployStatus status) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployStatus statusNotReferenced;
            result.Concatenate(this.InnerProxyV1.GetDeployDetailStatus(securityToken, operationId, locale, out statusNotReferenced));
            status = statusNotReferenced;
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the GetDeployDetailStatus operation.
        /// </summary>
        /// <param name="securityToken">Authentication token</param>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Client's preferred locale.</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public System.IAsyncResult BeginGetDeployDetailStatus(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginGetDeployDetailStatus(securityToken, operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a GetDeployDetailStatus operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginGetDeployDetailStatus(string,System.Guid,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <param name="status">Deployment status</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetDeployDetailStatus(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployStatus status) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeployStatus statusNotReferenced;
            archestrAResult.Concatenate(this.InnerProxyV1.EndGetDeployDetailStatus(result, out statusNotReferenced));
            status = statusNotReferenced;
            return archestrAResult;
        }
    
        /// <summary>
        /// Requests the undeployment of an item.
        /// </summary>
        /// <param name="securityToken">
        /// Authentication token.
        /// </param>
        /// <param name="handles">
        /// Unique identification of item to undeploy.
        /// </param>
        /// <param name="options">
        /// Undeploy entity options.
        /// </param>
        /// <param name="locale">
        /// Client's preferred locale.
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        /// <remarks>
        /// <table>
        /// <tbody>
        /// <tr>
        /// <td>The source identifier can be either a .ID file to Undeploy file or a .*Undeploy.StatusId, which contains the .ID file path.</td>
        /// </tr>
        /// </tbody>
        /// </table>
        /// </remarks>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Undeploy(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployOptions options, string locale, out System.Guid operationId) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            System.Guid operationIdNotReferenced;
            result.Concatenate(this.InnerProxyV1.Undeploy(securityToken, handles, options, locale, out operationIdNotReferenced));
            operationId = operationIdNotReferenced;
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the Undeploy operation.
        /// </summary>
        /// <param name="securityToken">Authentication token.</param>
        /// <param name="handles">Unique identification of item to undeploy.</param>
        /// <param name="options">Undeploy entity options.</param>
        /// <param name="locale">Client's preferred locale.</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        /// <remarks>
        /// <table>
        /// <tbody>
        /// <tr>
        /// <td>The source identifier can be either a .ID file to Undeploy file or a .*Undeploy.StatusId, which contains the .ID file path.</td>
        /// </tr>
        /// </tbody>
        /// </table>
        /// </remarks>
        public System.IAsyncResult BeginUndeploy(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployOptions options, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginUndeploy(securityToken, handles, options, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a Undeploy operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginUndeploy(string,ArchestrA.Services.IntegrationData.IO.SourceHandleCollection,ArchestrA.Services.IntegrationData.IO.Undeploy.UndeployOptions,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <param name="operationId">The operation Id that is used to query for the status of the Undeploy operation.</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndUndeploy(System.IAsyncResult result, out System.Guid operationId) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            System.Guid operationIdNotReferenced;
            archestrAResult.Concatenate(this.InnerProxyV1.EndUndeploy(result, out operationIdNotReferenced));
            operationId = operationIdNotReferenced;
            return archestrAResult;
        }
    
        /// <summary>
        /// Gets the undeployment status of an operation.
        /// </summary>
        /// <param name="securityToken">
        /// Authentication token
        /// </param>
        /// <param name="operationId">
        /// Operation id
        /// </param>
        /// <param name="locale">
        /// Client's preferred locale.
        /// </param>
        /// <param name="status">
        /// Undeploy status
        /// </param>
        /// <exception cref="System.ServiceModel.FaultException{ArchestrA.Services.ArchestraFault}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetUndeployDetailStatus(string securityToken, System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployStatus status) {
            var result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployStatus statusNotReferenced;
            result.Concatenate(this.InnerProxyV1.GetUndeployDetailStatus(securityToken, operationId, locale, out statusNotReferenced));
            status = statusNotReferenced;
            return result;
        }
        
        /// <summary>
        /// Begins the asyncronous execution of the GetUndeployDetailStatus operation.
        /// </summary>
        /// <param name="securityToken">Authentication token</param>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Client's preferred locale.</param>
        /// <param name="callback">The optional callback to invoke whenever the client operation completes.</param>
        /// <param name="asyncState">Stores any state neccessary for execution.</param>
        /// <returns>IAsyncResult for tracking the valid active client operation.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public System.IAsyncResult BeginGetUndeployDetailStatus(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxyV1.BeginGetUndeployDetailStatus(securityToken, operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// Asyncronously interprets the result of a GetUndeployDetailStatus operation.        
        /// </summary>
        /// <param name="result">An <see cref="IAsyncResult"/> tracking a previously <see cref="BeginGetUndeployDetailStatus(string,System.Guid,string,System.AsyncCallback,object)">Begun Async Operation</see>.</param>
        /// <param name="status">Undeploy status</param>
        /// <returns>Async operation result.</returns>
        /// <exception cref="System.ServiceModel.FaultException{<ArchestrAFault>}">
        ///  For list of Reasons, see <see cref="ArchestrA.Services.ArchestraFaultType"/>.
        /// </exception>
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetUndeployDetailStatus(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployStatus status) {
            var archestrAResult = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndeployStatus statusNotReferenced;
            archestrAResult.Concatenate(this.InnerProxyV1.EndGetUndeployDetailStatus(result, out statusNotReferenced));
            status = statusNotReferenced;
            return archestrAResult;
        }
        #endregion
    }
}

#pragma warning restore 1591
