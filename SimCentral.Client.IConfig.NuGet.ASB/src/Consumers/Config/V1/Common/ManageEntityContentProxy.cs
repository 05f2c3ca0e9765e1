namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;

    /// <summary>
    /// This service allows configuration of the process data to be retrieved or saved and also allows the retrieval
    /// of content from any source that can provide it.
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ManageEntityContentProxy : ArchestrAServiceProxyBase, IManageEntityContentProxy, IArchestrAServiceProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        public ManageEntityContentProxy()
            : base(typeof(ManageEntityContentChannelProxy))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="solutionName">The solution name for cross solution feed validation.</param>
        /// <param name="securityToken">The security token for request tracing.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration for encryption and decryption.</param>
        public ManageEntityContentProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration) :
            base(typeof(ManageEntityContentChannelProxy), solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="innerProxy">The inner proxy.</param>
        public ManageEntityContentProxy(ManageEntityContentChannelProxy innerProxy)
            : base(innerProxy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name of the endpoint.</param>
        /// <param name="solutionName">The solution name for cross solution feed validation.</param>
        /// <param name="securityToken">The security token for request tracing.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration for encryption and decryption.</param>
        public ManageEntityContentProxy(string endpointConfigurationName, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) :
            base(typeof(ManageEntityContentChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name of the endpoint.</param>
        /// <param name="remoteAddress">The uri of the service endpoint.</param>
        /// <param name="solutionName">The solution name for cross solution feed validation.</param>
        /// <param name="securityToken">The security token for request tracing.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration for encryption and decryption.</param>
        public ManageEntityContentProxy(string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) :
            base(typeof(ManageEntityContentChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name of the endpoint.</param>
        /// <param name="remoteAddress">The service endpoint address for the proxy.</param>
        /// <param name="solutionName">The solution name for cross solution feed validation.</param>
        /// <param name="securityToken">The security token for request tracing.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration for encryption and decryption.</param>
        public ManageEntityContentProxy(string endpointConfigurationName, EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) :
            base(typeof(ManageEntityContentChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntityContentProxy"/> class.
        /// </summary>
        /// <param name="binding">The binding for the endpoint.</param>
        /// <param name="remoteAddress">The service endpoint address for the proxy.</param>
        /// <param name="solutionName">The solution name for cross solution feed validation.</param>
        /// <param name="securityToken">The security token for request tracing.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration for encryption and decryption.</param>
        public ManageEntityContentProxy(Binding binding, EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) :
            base(typeof(ManageEntityContentChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Gets the inner proxy.
        /// </summary>
        /// <value>The inner proxy as an instance of <see cref="ManageEntityContentChannelProxy"/>.</value>
        public new ManageEntityContentChannelProxy InnerProxy => innerProxyField as ManageEntityContentChannelProxy;

        /// <summary>
        /// Cancels an operation
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="operationId">The id of the operation to cancel.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY. Default value is "en-US".
        /// </param>
        public ArchestrAResult CancelOperation(string securityToken, System.Guid operationId, string locale)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.CancelOperation(securityToken, operationId, locale));
            return ret;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="operationId">The id of the operation to cancel.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY. Default value is "en-US".
        /// </param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginCancelOperation(string securityToken, System.Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        public ArchestrAResult EndCancelOperation(IAsyncResult result)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.EndCancelOperation(result));
            return ret;
        }

        /// <summary>
        /// Gets the status of a currently running operation.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY. Default value is "en-US".
        /// </param>
        /// <param name="status">Returns an <see cref="OperationSummary"/> object with the running status of the operation.</param>
        public ArchestrAResult GetOperationSummary(System.Guid operationId, string locale, out OperationSummary status)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.GetOperationSummary(operationId, locale, out status));
            return ret;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY. Default value is "en-US".
        /// </param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetOperationSummary(System.Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetOperationSummary(operationId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="status">Returns an <see cref="OperationSummary"/> object with the running status of the operation.</param>
        public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.EndGetOperationSummary(result, out status));
            return ret;
        }

        /// <summary>
        /// Gets the currently available entity source names.
        /// </summary>
        /// <param name="locale">The optional Locale string in the format xx-YY;: xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="sources">Returns an <see cref="EntitySourceDefinitionCollection"/> collection 
        /// of entity source definition objects.</param>
        public ArchestrAResult GetEntitySources(string locale, out EntitySourceDefinitionCollection sources)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.GetEntitySources(locale, out sources));
            return ret;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US"..</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetEntitySources(string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetEntitySources(locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="sources">Returns an <see cref="EntitySourceDefinitionCollection"/> collection.</param>
        public ArchestrAResult EndGetEntitySources(IAsyncResult result, out EntitySourceDefinitionCollection sources)
        {
            ArchestrAResult ret = ArchestrAResult.Create(null);
            ret.Concatenate(InnerProxy.EndGetEntitySources(result, out sources));
            return ret;
        }

        /// <summary>
        /// Gets a list of data types that exist beneath a given entity source node.
        /// </summary>
        /// <param name="sourceId">The entity source ID this datatype collection is filtered by.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="dataTypes">Returns an <see cref="DataTypeCollection"/> object.
        /// </param>
        public ArchestrAResult GetEntityDataTypes(ushort sourceId, string locale, out DataTypeCollection dataTypes)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetEntityDataTypes(sourceId, locale, out dataTypes));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="sourceId">The entity source ID this datatype collection is filtered by.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetEntityDataTypes(ushort sourceId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetEntityDataTypes(sourceId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="dataTypes">Returns an <see cref="DataTypeCollection"/> collection.</param>
        public ArchestrAResult EndGetEntityDataTypes(IAsyncResult result, out DataTypeCollection dataTypes)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetEntityDataTypes(result, out dataTypes));
            return sr;
        }

        /// <summary>
        /// Gets a list of context definitions that exist beneath an entity source.
        /// </summary>
        /// <param name="sourceId">The entity source ID this context definition collection is filtered by.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="contexts">Returns an <see cref="EntityContextDefinitionCollection"/> object.
        /// </param>
        /// <returns>Result object.</returns>
        public ArchestrAResult GetEntityContexts(ushort sourceId, string locale, out EntityContextDefinitionCollection contexts)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetEntityContexts(sourceId, locale, out contexts));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="sourceId">The entity source ID this context definition collection is filtered by.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetEntityContexts(ushort sourceId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetEntityContexts(sourceId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="contexts">Returns an <see cref="EntityContextDefinitionCollection"/> collection.</param>
        public ArchestrAResult EndGetEntityContexts(IAsyncResult result, out EntityContextDefinitionCollection contexts)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetEntityContexts(result, out contexts));
            return sr;
        }

        /// <summary>
        /// Gets the entity filtering criteria. The query data type informs how much prepackaged filtering is provided. 
        /// For example, using the query data type "ProcessEntityQuery" examines the active framework history to report 
        /// the prepackaged search filters exposed. Using the query data type "ProcessEntity" suggests that the consumer 
        /// has included filters within the query itself and returns the complete unfiltered set. In either case, 
        /// named operands (typically %THIS% and %TEST_PARAM%) can be included in searches to limit data.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="prepackagedFilters">Returns an <see cref="EntityFilterCollection"/> collection 
        /// of the predefined queries.</param>
        /// <param name="nameOperandPairs">Returns an <see cref="EntityFilterValueCollection"/> collection 
        /// of the predefined name-value pairs.</param>
        public ArchestrAResult GetEntitySearchCriteria(
            string securityToken, System.Guid contextId, string locale,
            out EntityFilterCollection prepackagedFilters,
            out EntityFilterValueCollection nameOperandPairs)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetEntitySearchCriteria(securityToken, contextId, locale, out prepackagedFilters, out nameOperandPairs));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetEntitySearchCriteria(string securityToken, System.Guid contextId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetEntitySearchCriteria(securityToken, contextId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="prepackagedFilters">Returns an <see cref="EntityFilterCollection"/> collection</param>
        /// <param name="nameOperandPairs">Returns an <see cref="EntityFilterValueCollection"/> collection.</param>
        public ArchestrAResult EndGetEntitySearchCriteria(
            System.IAsyncResult result,
            out EntityFilterCollection prepackagedFilters,
            out EntityFilterValueCollection nameOperandPairs)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetEntitySearchCriteria(result, out prepackagedFilters, out nameOperandPairs));
            return sr;
        }

        /// <summary>
        /// Gets the handles which match the provided filter.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on.</param>
        /// <param name="filter">An <see cref="EntityFilter"/> object that is sent to the server to browse for specific query or entity
        /// configuration items and to return the Handle IDs.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult GetFilteredEntityHandles(string securityToken, System.Guid contextId, EntityFilter filter, string locale, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetFilteredEntityHandles(securityToken, contextId, filter, locale, out queryId));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on.</param>
        /// <param name="filter">An <see cref="EntityFilter"/> object that is sent to the server to browse for specific query or entity
        /// configuration items and to return the Handle IDs.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetFilteredEntityHandles(string securityToken,
            System.Guid contextId, EntityFilter filter, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetFilteredEntityHandles(securityToken, contextId, filter, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult EndGetFilteredEntityHandles(IAsyncResult result, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetFilteredEntityHandles(result, out queryId));
            return sr;
        }

        /// <summary>
        /// Queries for entity configuration items by performing predefined queries, or custom queries with 
        /// user-specified filter criteria. Only queries and entities available as a child of the rootQueryObject 
        /// node (typically the Tags->network->namespace[0] node) are returned. No configuration data layer objects 
        /// are returned by a query; instead a unique query ID is returned, which must be used in conjunction with 
        /// the server methods described in the 'Working with queries' section to further interact with query results.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on</param>
        /// <param name="desiredProperties">
        ///     List of property names of the data that is to be made available for the handles.
        ///     If this parameter is left null, ALL data available will be returned.
        /// </param>
        /// <param name="filter">An <see cref="EntityFilter"/> object that is sent to the server to browse for specific query or entity
        /// configuration items and to return the Handle IDs.</param>
        /// <param name="desiredDataFormat">The format that the returned entity data is to be formatted in, i.e. List, Table.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult OpenQuery(string securityToken, System.Guid contextId, StringCollection desiredProperties, 
            EntityFilter filter, EntityDataFormat desiredDataFormat, string locale, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.OpenQuery(securityToken, contextId, desiredProperties, 
                filter, desiredDataFormat, locale, out queryId));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="contextId">ID of the context definition this query operates on</param>
        /// <param name="desiredProperties">
        ///     List of property names of the data that is to be made available for the handles.
        ///     If this parameter is left null, ALL data available will be returned.
        /// </param>
        /// <param name="filter">An <see cref="EntityFilter"/> object that is sent to the server to browse for specific query or entity
        /// configuration items and to return the Handle IDs.</param>
        /// <param name="desiredDataFormat">The format that the returned entity data is to be formatted in, i.e. List, Table.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginOpenQuery(string securityToken, System.Guid contextId, StringCollection desiredProperties, 
            EntityFilter filter, EntityDataFormat desiredDataFormat, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginOpenQuery(securityToken, contextId, desiredProperties, filter, 
                desiredDataFormat, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult EndOpenQuery(IAsyncResult result, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndOpenQuery(result, out queryId));
            return sr;
        }


        /// <summary>
        /// Queries for entity configuration items by performing predefined queries, or custom queries with 
        /// user-specified filter criteria. Only queries and entities available as a child of the rootQueryObject 
        /// node (typically the Tags->network->namespace[0] node) are returned. No configuration data layer objects 
        /// are returned by a query; instead a unique query ID is returned, which must be used in conjunction with 
        /// the server methods described in the 'Working with queries' section to further interact with query results.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="handles">The entity sources that need to be queried for data.</param>
        /// <param name="desiredProperties">
        ///     List of property names of the data that is to be made available for the handles.
        ///     If this parameter is left null, ALL data available will be returned.
        /// </param>
        /// <param name="desiredDataFormat">The format that the returned entity data is to be formatted in, i.e. List, Table.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles,
            StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.OpenEntityData(securityToken, handles, desiredProperties,
                desiredDataFormat, locale, out queryId));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="handles">The entity sources that need to be queried for data.</param>
        /// <param name="desiredProperties">
        ///     List of property names of the data that is to be made available for the handles.
        ///     If this parameter is left null, ALL data available will be returned.
        /// </param>
        /// <param name="desiredDataFormat">The format that the returned entity data is to be formatted in, i.e. List, Table.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginOpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties,
            EntityDataFormat desiredDataFormat, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginOpenEntityData(securityToken, handles, desiredProperties, desiredDataFormat,
                locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="queryId">Returns a unique identifier for the query that was opened.</param>
        public ArchestrAResult EndOpenEntityData(IAsyncResult result, out Guid queryId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndOpenEntityData(result, out queryId));
            return sr;
        }



        /// <summary>
        /// Gets the default query ID for a particular query type with the results from all available entity sources.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="queryId">The default ID specified for a query type.</param>
        /// <param name="skip">Number of rows to skip in the query results.</param>
        /// <param name="take">Number of rows to take from the query results (take all = 0).</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="data">Returns an <see cref="EntityData"/> object.</param>
        public ArchestrAResult GetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, out EntityData data)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetEntityData(securityToken, queryId, skip, take, locale, out data));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="queryId">The default ID specified for a query type.</param>
        /// <param name="skip">Number of rows to skip in the query results.</param>
        /// <param name="take">Number of rows to take from the query results (take all = 0).</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetEntityData(securityToken, queryId, skip, take, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="data">Returns an <see cref="EntityData"/> object.</param>
        /// <returns>Result object.</returns>
        public ArchestrAResult EndGetEntityData(IAsyncResult result, out EntityData data)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetEntityData(result, out data));
            return sr;
        }
       
        /// <summary>
        /// Sets entity data on the available entity sources.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="entityData">An <see cref="EntityDataCollection"/> object.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the Set operation.</param>
        public ArchestrAResult SetEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.SetEntityData(securityToken, entityData, locale, out operationId));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="entityData">An <see cref="EntityDataCollection"/> object.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginSetEntityData(string securityToken, EntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginSetEntityData(securityToken, entityData, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the Set operation.</param>
        public ArchestrAResult EndSetEntityData(IAsyncResult result, out Guid operationId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndSetEntityData(result, out operationId));
            return sr;
        }

        /// <summary>
        /// Validates entity data on the available entity sources. If one 
        /// entity source fails validation, the entire Set operation fails. There is no commit stage, so the data are validated 
        /// and either fail or commit (all results succeed or fail).
        /// Note that a common usage pattern is to first call the Set method, and then authenticate one 
        /// or more of the entities indirectly using the Validate operation. This usage ensures that the incremental validation 
        /// steps listed here are not repeated.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="entityData">An <see cref="EntityDataCollection"/> object.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the Validate operation.</param>
        public ArchestrAResult ValidateEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.ValidateEntityData(securityToken, entityData, locale, out operationId));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="entityData">An <see cref="EntityDataCollection"/> object.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        public IAsyncResult BeginValidateEntityData(string securityToken, EntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginValidateEntityData(securityToken, entityData, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the Validate operation.</param>
        /// <returns>Result object.</returns>
        public ArchestrAResult EndValidateEntityData(IAsyncResult result, out Guid operationId)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndValidateEntityData(result, out operationId));
            return sr;
        }

        /// <summary>
        /// Gets the status of the Set operation on all entity sources for a particular operation ID.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// SetEntityData call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="status">Returns a <see cref="SetEntityDataStatus"/> object.</param>
        public ArchestrAResult GetSetEntityDataDetail(Guid operationId, string locale, out SetEntityDataStatus status)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetSetEntityDataDetail(operationId, locale, out status));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// SetEntityData call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetSetEntityDataDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetSetEntityDataDetail(operationId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="status">Returns a <see cref="SetEntityDataStatus"/> object.</param>
        /// <returns>Result object.</returns>
        public ArchestrAResult EndGetSetEntityDataDetail(IAsyncResult result, out SetEntityDataStatus status)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetSetEntityDataDetail(result, out status));
            return sr;
        }

        /// <summary>
        /// Gets the status of the Validate operation on all entity sources for a particular operation ID.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// Validate call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="status">Returns a <see cref="ValidateEntityDataStatus"/> object.</param>
        public ArchestrAResult GetValidateEntityDataDetail(Guid operationId, string locale, out ValidateEntityDataStatus status)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.GetValidateEntityDataDetail(operationId, locale, out status));
            return sr;
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// Validate call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case 
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code 
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        /// <returns>Returns an <see cref="IAsyncResult"/> that represents the result of an asynchronous operation.</returns>
        public IAsyncResult BeginGetValidateEntityDataDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetValidateEntityDataDetail(operationId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="status">Returns a <see cref="ValidateEntityDataStatus"/> object.</param>
        public ArchestrAResult EndGetValidateEntityDataDetail(IAsyncResult result, out ValidateEntityDataStatus status)
        {
            ArchestrAResult sr = ArchestrAResult.Create(null);
            sr.Concatenate(InnerProxy.EndGetValidateEntityDataDetail(result, out status));
            return sr;
        }

        /// <summary>
        /// Closes a query.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="queryId">The default ID specified for a query type.</param>
        public void CloseQuery(string securityToken, Guid queryId)
        {
            InnerProxy.CloseQuery(securityToken, queryId);
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="queryId">The default ID specified for a query type.</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        public IAsyncResult BeginCloseQuery(string securityToken, Guid queryId, AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCloseQuery(securityToken, queryId, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        public void EndCloseQuery(IAsyncResult result)
        {
            InnerProxy.EndCloseQuery(result);
        }

        /// <summary>
        /// Gets all of Descriptors for the object identified by the handle.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="handles">The entity source handles to get the description of.</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the operation.</param>
        public ArchestrAResult GetDescriptors(string securityToken, SourceHandleCollection handles, out Guid operationId)
        {
            return InnerProxy.GetDescriptors(securityToken, handles, out operationId);
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="securityToken">This token identifies the user credentials to the Framework
        /// Server that must permit the user to access the service (for more information about
        /// security tokens, see Logon service method).</param>
        /// <param name="handles">The entity source handles to get the description of.</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        public IAsyncResult BeginGetDescriptors(string securityToken, SourceHandleCollection handles,
            AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetDescriptors(securityToken, handles, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="operationId">Returns the id of the operation which is to follow in order to
        /// verify the success or failure of the operation.</param>
        public ArchestrAResult EndGetDescriptors(IAsyncResult result, out Guid operationId)
        {
            return InnerProxy.EndGetDescriptors(result, out operationId);
        }

        /// <summary>
        /// Gets the status of the GetDescriptors operation on all entity sources for a particular operation ID.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// GetDescriptors call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="status">Returns a <see cref="GetDescriptorsStatus"/> object.</param>
        public ArchestrAResult GetDescriptorsDetails(Guid operationId, string locale, out GetDescriptorsStatus status)
        {
            return InnerProxy.GetDescriptorsDetails(operationId, locale, out status);
        }

        /// <summary>
        /// Begins a service operation.
        /// </summary>
        /// <param name="operationId">The id of the operation that was initiated as a result of issuing the previous
        /// GetDescriptors call.</param>
        /// <param name="locale">The optional Locale string in the format xx-YY; xx is a lower-case
        /// two-letter code derived from ISO 639-1; and YY that is an upper-case two-letter code
        /// derived from ISO 3166. The Default value is "en-US".</param>
        /// <param name="callback">The Begin wrapper method should not include this parameter.</param>
        /// <param name="asyncState">The Begin wrapper method should not include this parameter.</param>
        public IAsyncResult BeginGetDescriptorsDetails(Guid operationId, string locale,
            AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetDescriptorsDetails(operationId, locale, callback, asyncState);
        }

        /// <summary>
        /// Gets the result of a service operation initiated by calling the Begin operation.
        /// </summary>
        /// <param name="result">The Result object parameter. The Begin wrapper method should not include this parameter.</param>
        /// <param name="status">Returns a <see cref="GetDescriptorsStatus"/> object.</param>
        public ArchestrAResult EndGetDescriptorsDetails(IAsyncResult result, out GetDescriptorsStatus status)
        {
            return InnerProxy.EndGetDescriptorsDetails(result, out status);
        }
    }
}
