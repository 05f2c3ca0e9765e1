namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;
    using Data = SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using ServiceModel = System.ServiceModel;

    /// <summary>
    /// Provides a Channel Proxy to consume the ManageEntityShape service.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    public class ManageEntityShapeChannelProxy : ArchestrAServiceChannelProxyBase<IManageEntityShape>, IManageEntityShape, IManageEntityShapeProxy
    {
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the ManageEntityShapeChannelProxy class.
        /// </summary>
        /// <param name="solutionName">The name of the consumer Solution that is connecting to the proxy.</param>
        /// <param name="securityToken">The security token required for consuming system API.</param>
        /// <param name="cryptographicConfiguration">The certificate name used to encrypt or decrypt values.</param>
        // ReSharper disable once TooManyDependencies
        public ManageEntityShapeChannelProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
            : base(solutionName, securityToken, cryptographicConfiguration)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the ManageEntityShapeChannelProxy class.
        /// </summary>
        /// <param name="solutionName">The name of the consumer Solution that is connecting to the proxy.</param>
        /// <param name="securityToken">The security token required for consuming system API.</param>
        /// <param name="binding">The service binding class instance that describes the binding elements to use for communication to the service.</param>
        /// <param name="remoteAddress">The address to connect to.</param>
        /// <param name="cryptographicConfiguration">The certificate name used to encrypt or decrypt values.</param>
        public ManageEntityShapeChannelProxy(string solutionName, string securityToken, ServiceModel::Channels.Binding binding, ServiceModel::EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null)
            : base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
        {
        }

        #endregion

        #region CancelOperation

        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="request">The <see cref="Data.CancelOperationRequest"/> request.</param>
        /// <returns>A <see cref="Data.CancelOperationResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.CancelOperationResponse IManageEntityShape.CancelOperation(Data.CancelOperationRequest request)
        {
            return this.Channel.CancelOperation(request);
        }

        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="operationId"><see cref="Guid"/> of the operation to cancel.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.CancelOperationRequest(securityToken, operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.CancelOperationResponse serviceResponse = (this as IManageEntityShape).CancelOperation(request);

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginCancelOperation
        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="request">The <see cref="Data.CancelOperationRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginCancelOperation(Data.CancelOperationRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginCancelOperation(request, callback, asyncState);
        }

        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="operationId"><see cref="Guid"/> of the operation to cancel.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.CancelOperationRequest(securityToken, operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginCancelOperation(request, callback, asyncState);
        }
        #endregion

        #region EndCancelOperation
        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.CancelOperationResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.CancelOperationResponse IManageEntityShape.EndCancelOperation(IAsyncResult result)
        {
            return this.Channel.EndCancelOperation(result);
        }

        /// <summary>
        /// Interface contract for cancelling an outstanding long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndCancelOperation (IAsyncResult result)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.CancelOperationResponse serviceResponse = (this as IManageEntityShape).EndCancelOperation(result);

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetOperationSummary

        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetOperationSummaryRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetOperationSummaryResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetOperationSummaryResponse IManageEntityShape.GetOperationSummary(Data.GetOperationSummaryRequest request)
        {
            return this.Channel.GetOperationSummary(request);
        }

        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="status">The <see cref="OperationSummary"/> content.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetOperationSummaryRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetOperationSummaryResponse serviceResponse = (this as IManageEntityShape).GetOperationSummary(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetOperationSummary
        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetOperationSummaryRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetOperationSummary(Data.GetOperationSummaryRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetOperationSummary(request, callback, asyncState);
        }

        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetOperationSummaryRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetOperationSummary(request, callback, asyncState);
        }
        #endregion

        #region EndGetOperationSummary
        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetOperationSummaryResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetOperationSummaryResponse IManageEntityShape.EndGetOperationSummary(IAsyncResult result)
        {
            return this.Channel.EndGetOperationSummary(result);
        }

        /// <summary>
        /// Interface contract for the status of a long running <see cref="Guid"/>.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="status">The <see cref="OperationSummary"/> content.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetOperationSummary (IAsyncResult result, out OperationSummary status)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetOperationSummaryResponse serviceResponse = (this as IManageEntityShape).EndGetOperationSummary(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetEntityShapeModifiers

        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetEntityShapeModifiersRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetEntityShapeModifiersResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetEntityShapeModifiersResponse IManageEntityShape.GetEntityShapeModifiers(Data.GetEntityShapeModifiersRequest request)
        {
            return this.Channel.GetEntityShapeModifiers(request);
        }

        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="modifierDefinition">The <see cref="Data.EntityShapeModifier"/> containing all the modifier for a specific interface.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetEntityShapeModifiers(out Data.EntityShapeModifier modifierDefinition)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetEntityShapeModifiersRequest();

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetEntityShapeModifiersResponse serviceResponse = (this as IManageEntityShape).GetEntityShapeModifiers(request);

            modifierDefinition = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                modifierDefinition = serviceResponse.ModifierDefinition;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetEntityShapeModifiers
        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetEntityShapeModifiersRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetEntityShapeModifiers(Data.GetEntityShapeModifiersRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntityShapeModifiers(request, callback, asyncState);
        }

        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetEntityShapeModifiers(AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetEntityShapeModifiersRequest();

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetEntityShapeModifiers(request, callback, asyncState);
        }
        #endregion

        #region EndGetEntityShapeModifiers
        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetEntityShapeModifiersResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetEntityShapeModifiersResponse IManageEntityShape.EndGetEntityShapeModifiers(IAsyncResult result)
        {
            return this.Channel.EndGetEntityShapeModifiers(result);
        }

        /// <summary>
        /// Get All the Modifier on a Entity Shape including the optional ones.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="modifierDefinition">The <see cref="Data.EntityShapeModifier"/> containing all the modifier for a specific interface.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetEntityShapeModifiers (IAsyncResult result, out Data.EntityShapeModifier modifierDefinition)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetEntityShapeModifiersResponse serviceResponse = (this as IManageEntityShape).EndGetEntityShapeModifiers(result);

            modifierDefinition = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                modifierDefinition = serviceResponse.ModifierDefinition;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetEntityShape

        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="request">The <see cref="Data.GetEntityShapeRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetEntityShapeResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetEntityShapeResponse IManageEntityShape.GetEntityShape(Data.GetEntityShapeRequest request)
        {
            return this.Channel.GetEntityShape(request);
        }

        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="handles">The <see cref="SourceHandleCollection"/> containing the collection specifying the entities to return the id.</param>
        /// <param name="itemsOfInterest">The optional collection of properties to return in the entities.</param>
        /// <param name="entities">The <see cref="EntityCollection"/> instance containing the collection of <see cref="Entity"/> entities.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetEntityShape(SourceHandleCollection handles, StringCollection itemsOfInterest, out EntityCollection entities)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetEntityShapeRequest(handles, itemsOfInterest);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetEntityShapeResponse serviceResponse = (this as IManageEntityShape).GetEntityShape(request);

            entities = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                entities = serviceResponse.Entities;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetEntityShape
        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="request">The <see cref="Data.GetEntityShapeRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetEntityShape(Data.GetEntityShapeRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntityShape(request, callback, asyncState);
        }

        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="handles">The <see cref="SourceHandleCollection"/> containing the collection specifying the entities to return the id.</param>
        /// <param name="itemsOfInterest">The optional collection of properties to return in the entities.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetEntityShape(SourceHandleCollection handles, StringCollection itemsOfInterest, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetEntityShapeRequest(handles, itemsOfInterest);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetEntityShape(request, callback, asyncState);
        }
        #endregion

        #region EndGetEntityShape
        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetEntityShapeResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetEntityShapeResponse IManageEntityShape.EndGetEntityShape(IAsyncResult result)
        {
            return this.Channel.EndGetEntityShape(result);
        }

        /// <summary>
        /// Returns the ids for the specified handles including the specified properties within the items of interest collection. For repositories that support branch instances, this method assumes same-branch versions of the handles. 
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="entities">The <see cref="EntityCollection"/> instance containing the collection of <see cref="Entity"/> entities.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetEntityShape (IAsyncResult result, out EntityCollection entities)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetEntityShapeResponse serviceResponse = (this as IManageEntityShape).EndGetEntityShape(result);

            entities = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                entities = serviceResponse.Entities;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region AddShape

        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="request">The <see cref="Data.AddShapeRequest"/> request.</param>
        /// <returns>A <see cref="Data.AddShapeResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.AddShapeResponse IManageEntityShape.AddShape(Data.AddShapeRequest request)
        {
            return this.Channel.AddShape(request);
        }

        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.AddShapeData"/> that describes the shape to add.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult AddShape(string securityToken, Data.AddShapeDataCollection shapeData, string locale, out Guid operationId)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.AddShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.AddShapeResponse serviceResponse = (this as IManageEntityShape).AddShape(request);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginAddShape
        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="request">The <see cref="Data.AddShapeRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginAddShape(Data.AddShapeRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginAddShape(request, callback, asyncState);
        }

        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.AddShapeData"/> that describes the shape to add.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginAddShape(string securityToken, Data.AddShapeDataCollection shapeData, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.AddShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginAddShape(request, callback, asyncState);
        }
        #endregion

        #region EndAddShape
        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.AddShapeResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.AddShapeResponse IManageEntityShape.EndAddShape(IAsyncResult result)
        {
            return this.Channel.EndAddShape(result);
        }

        /// <summary>
        /// Add one or more shapes to the repository.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndAddShape (IAsyncResult result, out Guid operationId)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.AddShapeResponse serviceResponse = (this as IManageEntityShape).EndAddShape(result);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region RemoveShape

        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="request">The <see cref="Data.RemoveShapeRequest"/> request.</param>
        /// <returns>A <see cref="Data.RemoveShapeResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.RemoveShapeResponse IManageEntityShape.RemoveShape(Data.RemoveShapeRequest request)
        {
            return this.Channel.RemoveShape(request);
        }

        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.RemoveShapeData"/> that describes the shape to remove.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult RemoveShape(string securityToken, Data.RemoveShapeDataCollection shapeData, string locale, out Guid operationId)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.RemoveShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.RemoveShapeResponse serviceResponse = (this as IManageEntityShape).RemoveShape(request);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginRemoveShape
        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="request">The <see cref="Data.RemoveShapeRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginRemoveShape(Data.RemoveShapeRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginRemoveShape(request, callback, asyncState);
        }

        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.RemoveShapeData"/> that describes the shape to remove.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginRemoveShape(string securityToken, Data.RemoveShapeDataCollection shapeData, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.RemoveShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginRemoveShape(request, callback, asyncState);
        }
        #endregion

        #region EndRemoveShape
        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.RemoveShapeResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.RemoveShapeResponse IManageEntityShape.EndRemoveShape(IAsyncResult result)
        {
            return this.Channel.EndRemoveShape(result);
        }

        /// <summary>
        /// Remove a shape from the repository.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndRemoveShape (IAsyncResult result, out Guid operationId)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.RemoveShapeResponse serviceResponse = (this as IManageEntityShape).EndRemoveShape(result);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region UpdateShape

        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="request">The <see cref="Data.UpdateShapeRequest"/> request.</param>
        /// <returns>A <see cref="Data.UpdateShapeResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.UpdateShapeResponse IManageEntityShape.UpdateShape(Data.UpdateShapeRequest request)
        {
            return this.Channel.UpdateShape(request);
        }

        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.UpdateShapeData"/> that describes the shape change to apply to an entity.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult UpdateShape(string securityToken, Data.UpdateShapeDataCollection shapeData, string locale, out Guid operationId)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.UpdateShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.UpdateShapeResponse serviceResponse = (this as IManageEntityShape).UpdateShape(request);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginUpdateShape
        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="request">The <see cref="Data.UpdateShapeRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginUpdateShape(Data.UpdateShapeRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginUpdateShape(request, callback, asyncState);
        }

        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.UpdateShapeData"/> that describes the shape change to apply to an entity.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginUpdateShape(string securityToken, Data.UpdateShapeDataCollection shapeData, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.UpdateShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginUpdateShape(request, callback, asyncState);
        }
        #endregion

        #region EndUpdateShape
        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.UpdateShapeResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.UpdateShapeResponse IManageEntityShape.EndUpdateShape(IAsyncResult result)
        {
            return this.Channel.EndUpdateShape(result);
        }

        /// <summary>
        /// Update the shape of an entity.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndUpdateShape (IAsyncResult result, out Guid operationId)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.UpdateShapeResponse serviceResponse = (this as IManageEntityShape).EndUpdateShape(result);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region RenameShape

        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="request">The <see cref="Data.RenameShapeRequest"/> request.</param>
        /// <returns>A <see cref="Data.RenameShapeResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.RenameShapeResponse IManageEntityShape.RenameShape(Data.RenameShapeRequest request)
        {
            return this.Channel.RenameShape(request);
        }

        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.RenameShapeData"/> that describes the shape to rename.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult RenameShape(string securityToken, Data.RenameShapeDataCollection shapeData, string locale, out Guid operationId)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.RenameShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.RenameShapeResponse serviceResponse = (this as IManageEntityShape).RenameShape(request);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginRenameShape
        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="request">The <see cref="Data.RenameShapeRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginRenameShape(Data.RenameShapeRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginRenameShape(request, callback, asyncState);
        }

        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="securityToken">Authentication token, <see cref="string.Empty"/> if not relevant.</param>
        /// <param name="shapeData">The <see cref="Data.RenameShapeData"/> that describes the shape to rename.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginRenameShape(string securityToken, Data.RenameShapeDataCollection shapeData, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.RenameShapeRequest(securityToken, shapeData, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginRenameShape(request, callback, asyncState);
        }
        #endregion

        #region EndRenameShape
        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.RenameShapeResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.RenameShapeResponse IManageEntityShape.EndRenameShape(IAsyncResult result)
        {
            return this.Channel.EndRenameShape(result);
        }

        /// <summary>
        /// Rename an entity shape.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="operationId">The <see cref="Guid"/> of the operation. May be used to retrieve informational messages and/or cancel operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndRenameShape (IAsyncResult result, out Guid operationId)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.RenameShapeResponse serviceResponse = (this as IManageEntityShape).EndRenameShape(result);
            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                operationId = serviceResponse.OperationId;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetAddShapeDetail

        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetAddShapeDetailRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetAddShapeDetailResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetAddShapeDetailResponse IManageEntityShape.GetAddShapeDetail(Data.GetAddShapeDetailRequest request)
        {
            return this.Channel.GetAddShapeDetail(request);
        }

        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="status">The <see cref="Data.AddShapeStatus"/>object containing the status of the operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetAddShapeDetail(Guid operationId, string locale, out Data.AddShapeStatus status)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetAddShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetAddShapeDetailResponse serviceResponse = (this as IManageEntityShape).GetAddShapeDetail(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetAddShapeDetail
        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetAddShapeDetailRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetAddShapeDetail(Data.GetAddShapeDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetAddShapeDetail(request, callback, asyncState);
        }

        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetAddShapeDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetAddShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetAddShapeDetail(request, callback, asyncState);
        }
        #endregion

        #region EndGetAddShapeDetail
        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetAddShapeDetailResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetAddShapeDetailResponse IManageEntityShape.EndGetAddShapeDetail(IAsyncResult result)
        {
            return this.Channel.EndGetAddShapeDetail(result);
        }

        /// <summary>
        /// Returns detail about the specified add shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="status">The <see cref="Data.AddShapeStatus"/>object containing the status of the operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetAddShapeDetail (IAsyncResult result, out Data.AddShapeStatus status)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetAddShapeDetailResponse serviceResponse = (this as IManageEntityShape).EndGetAddShapeDetail(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetRemoveShapeDetail

        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetRemoveShapeDetailRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetRemoveShapeDetailResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetRemoveShapeDetailResponse IManageEntityShape.GetRemoveShapeDetail(Data.GetRemoveShapeDetailRequest request)
        {
            return this.Channel.GetRemoveShapeDetail(request);
        }

        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="status">The <see cref="Data.RemoveShapeStatus"/>object containing the status of the operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetRemoveShapeDetail(Guid operationId, string locale, out Data.RemoveShapeStatus status)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetRemoveShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetRemoveShapeDetailResponse serviceResponse = (this as IManageEntityShape).GetRemoveShapeDetail(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetRemoveShapeDetail
        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetRemoveShapeDetailRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetRemoveShapeDetail(Data.GetRemoveShapeDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetRemoveShapeDetail(request, callback, asyncState);
        }

        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetRemoveShapeDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetRemoveShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetRemoveShapeDetail(request, callback, asyncState);
        }
        #endregion

        #region EndGetRemoveShapeDetail
        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetRemoveShapeDetailResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetRemoveShapeDetailResponse IManageEntityShape.EndGetRemoveShapeDetail(IAsyncResult result)
        {
            return this.Channel.EndGetRemoveShapeDetail(result);
        }

        /// <summary>
        /// Returns detail about the specified remove shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="status">The <see cref="Data.RemoveShapeStatus"/>object containing the status of the operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetRemoveShapeDetail (IAsyncResult result, out Data.RemoveShapeStatus status)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetRemoveShapeDetailResponse serviceResponse = (this as IManageEntityShape).EndGetRemoveShapeDetail(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetUpdateShapeDetail

        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetUpdateShapeDetailRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetUpdateShapeDetailResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetUpdateShapeDetailResponse IManageEntityShape.GetUpdateShapeDetail(Data.GetUpdateShapeDetailRequest request)
        {
            return this.Channel.GetUpdateShapeDetail(request);
        }

        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="status">The <see cref="Data.UpdateShapeStatus"/>object containing the status of the operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetUpdateShapeDetail(Guid operationId, string locale, out Data.UpdateShapeStatus status)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetUpdateShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetUpdateShapeDetailResponse serviceResponse = (this as IManageEntityShape).GetUpdateShapeDetail(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetUpdateShapeDetail
        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetUpdateShapeDetailRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetUpdateShapeDetail(Data.GetUpdateShapeDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetUpdateShapeDetail(request, callback, asyncState);
        }

        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetUpdateShapeDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetUpdateShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetUpdateShapeDetail(request, callback, asyncState);
        }
        #endregion

        #region EndGetUpdateShapeDetail
        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetUpdateShapeDetailResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetUpdateShapeDetailResponse IManageEntityShape.EndGetUpdateShapeDetail(IAsyncResult result)
        {
            return this.Channel.EndGetUpdateShapeDetail(result);
        }

        /// <summary>
        /// Returns detail about the specified update shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="status">The <see cref="Data.UpdateShapeStatus"/>object containing the status of the operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetUpdateShapeDetail (IAsyncResult result, out Data.UpdateShapeStatus status)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetUpdateShapeDetailResponse serviceResponse = (this as IManageEntityShape).EndGetUpdateShapeDetail(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion

        #region GetRenameShapeDetail

        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetRenameShapeDetailRequest"/> request.</param>
        /// <returns>A <see cref="Data.GetRenameShapeDetailResponse"/> instance containing the <see cref="ArchestrAResult"/> result message.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetRenameShapeDetailResponse IManageEntityShape.GetRenameShapeDetail(Data.GetRenameShapeDetailRequest request)
        {
            return this.Channel.GetRenameShapeDetail(request);
        }

        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="status">The <see cref="Data.RenameShapeStatus"/>object containing the status of the operation.</param>
        /// <returns><see cref="ArchestrAResult"/> operation status or failure.</returns>
        public ArchestrAResult GetRenameShapeDetail(Guid operationId, string locale, out Data.RenameShapeStatus status)
        {
            // Create the result object
            var result = ArchestrAResult.Create();

            var request = new Data.GetRenameShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            // Call the service contract
            Data.GetRenameShapeDetailResponse serviceResponse = (this as IManageEntityShape).GetRenameShapeDetail(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                result.Concatenate(serviceResponse.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidResponse);
            }

            // Return the result
            return result;
        }
        #endregion

        #region BeginGetRenameShapeDetail
        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="request">The <see cref="Data.GetRenameShapeDetailRequest"/> request.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>The <see cref="IAsyncResult"/> instance registering the invoked method.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityShape.BeginGetRenameShapeDetail(Data.GetRenameShapeDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetRenameShapeDetail(request, callback, asyncState);
        }

        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="operationId"><see cref="Guid"/> of the operation.</param>
        /// <param name="locale">Locale to apply when interpreting text fields.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">The async state object.</param>
        /// <returns>
        /// The <see cref="IAsyncResult"/> instance registering the invoked method.
        /// </returns>
        public IAsyncResult BeginGetRenameShapeDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new Data.GetRenameShapeDetailRequest(operationId, locale);

            // Sign the request
            SystemAuthentication.Sign(request, this.ConnectionId);

            return (this as IManageEntityShape).BeginGetRenameShapeDetail(request, callback, asyncState);
        }
        #endregion

        #region EndGetRenameShapeDetail
        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <returns>
        /// A <see cref="Data.GetRenameShapeDetailResponse" /> instance containing the <see cref="ArchestrAResult" /> result message.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Data.GetRenameShapeDetailResponse IManageEntityShape.EndGetRenameShapeDetail(IAsyncResult result)
        {
            return this.Channel.EndGetRenameShapeDetail(result);
        }

        /// <summary>
        /// Returns detail about the specified rename shape operation.
        /// </summary>
        /// <param name="result">The <see cref="IAsyncResult" /> result.</param>
        /// <param name="status">The <see cref="Data.RenameShapeStatus"/>object containing the status of the operation.</param>
        /// <returns>
        /// <see cref="ArchestrAResult" /> operation status or failure.
        /// </returns>
        public ArchestrAResult EndGetRenameShapeDetail (IAsyncResult result, out Data.RenameShapeStatus status)
        {
            // Create the result object
            var asyncResult = ArchestrAResult.Create();

            // Call the service contract
            Data.GetRenameShapeDetailResponse serviceResponse = (this as IManageEntityShape).EndGetRenameShapeDetail(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(serviceResponse))
            {
                status = serviceResponse.Status;

                // Copy Result messages
                asyncResult.Concatenate(serviceResponse.Result);
            }
            else
            {
                asyncResult.AddErrorMessage(Resources.InvalidResponse);
            }
            // Return the result
            return asyncResult;
        }
        #endregion
    }
}
