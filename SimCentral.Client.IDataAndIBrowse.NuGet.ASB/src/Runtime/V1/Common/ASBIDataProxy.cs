using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Common
{
    /// <summary>
    /// Proxy for Runtime IData ASB requests.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ASBIDataProxy : 
	            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common.ArchestrAServiceProxyBase
    {
        /// <summary>
        /// Creates the proxy object.
        /// </summary>
        public ASBIDataProxy() 
			: base(typeof(ASBIDataProxy)) 
		{
        }

        /// <summary>
        /// Creates the proxy object.
        /// </summary>
        /// <param name="innerProxy">The channel object.</param>
        public ASBIDataProxy(ASBIDataChannelProxy innerProxy) 
			: base((object)innerProxy) 
		{
        }

        /// <summary>
        /// Creates a new proxy.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration to use.</param>
        public ASBIDataProxy(string endpointConfigurationName) 
			: base(typeof(ASBIDataProxy), endpointConfigurationName) 
		{
        }

        /// <summary>
        /// Creates a new proxy.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration to use.</param>
        /// <param name="remoteAddress">The address of the server.</param>
        public ASBIDataProxy(
                    string endpointConfigurationName, 
                    string remoteAddress) 
			: base(
                    typeof(ASBIDataProxy), 
                    endpointConfigurationName, 
                    remoteAddress) 
		{
        }

        /// <summary>
        /// Creates a new proxy.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration to use.</param>
        /// <param name="remoteAddress">
        ///  The address of the server.
        /// </param>
        public ASBIDataProxy(
                    string endpointConfigurationName, 
                    System.ServiceModel.EndpointAddress remoteAddress) 
			: base(
                    typeof(ASBIDataProxy), 
                    endpointConfigurationName, 
                    remoteAddress) 
		{
        }

        /// <summary>
        /// Creates a new proxy.
        /// </summary>
        /// <param name="binding">The SOAP binding to use to communicate with the server.</param>
        /// <param name="remoteAddress">
        ///  The address of the server.
        /// </param>
        public ASBIDataProxy(
                    System.ServiceModel.Channels.Binding binding, 
                    System.ServiceModel.EndpointAddress remoteAddress) 
			: base(
                    typeof(ASBIDataProxy), 
                    binding, 
                    remoteAddress) 
		{
        }
        
        /// <summary>
        /// Access the inner proxy on the proxy.
        /// </summary>
		public ASBIDataChannelProxy InnerProxy
		{
			get
			{
				object innerProxy = this.innerProxyField;
				return innerProxy as ASBIDataChannelProxy;
			}
		}
		
		/// <summary>
        /// Synchronous implementation of the operation Read.
		/// </summary>
		/// <remarks>
		/// Calls the Read operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Read(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection values)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection values2;
            invokeResult.Concatenate(this.InnerProxy.Read(
                        items, 
                        out status1, 
                        out values2));

            status = status1;

            values = values2;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation Read.
		/// </summary>
		/// <remarks>
		/// Calls the Read operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginRead(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginRead(items, callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation Read.
		/// </summary>
		/// <remarks>
		/// Calls the Read operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndRead(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection values)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection values2;
            invokeResult.Concatenate(this.InnerProxy.EndRead(
                                result, 
                                out status1, 
                                out values2));

            status = status1;

            values = values2;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation WriteUser.
		/// </summary>
		/// <remarks>
		/// Calls the WriteUser operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteUser(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    uint writeHandle, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.WriteUser(
                        items, 
                        values, 
                        user, 
                        writeHandle, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation WriteUser.
		/// </summary>
		/// <remarks>
		/// Calls the WriteUser operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginWriteUser(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    uint writeHandle, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginWriteUser(
                        items, 
                        values, 
                        user, 
                        writeHandle, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation WriteUser.
		/// </summary>
		/// <remarks>
		/// Calls the WriteUser operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteUser(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndWriteUser(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation WriteVerified.
		/// </summary>
		/// <remarks>
		/// Calls the WriteVerified operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteVerified(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    uint writeHandle, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.WriteVerified(
                        items, 
                        values, 
                        user, 
                        supervisor, 
                        writeHandle, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation WriteVerified.
		/// </summary>
		/// <remarks>
		/// Calls the WriteVerified operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginWriteVerified(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    uint writeHandle, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginWriteVerified(
                        items, 
                        values, 
                        user, 
                        supervisor, 
                        writeHandle, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation WriteVerified.
		/// </summary>
		/// <remarks>
		/// Calls the WriteVerified operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteVerified(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndWriteVerified(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation WriteSecured.
		/// </summary>
		/// <remarks>
		/// Calls the WriteSecured operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteSecured(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    uint writeHandle, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.WriteSecured(
                        items, 
                        values, 
                        user, 
                        writeHandle, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation WriteSecured.
		/// </summary>
		/// <remarks>
		/// Calls the WriteSecured operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginWriteSecured(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    uint writeHandle, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginWriteSecured(
                        items, 
                        values, 
                        user, 
                        writeHandle, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation WriteSecured.
		/// </summary>
		/// <remarks>
		/// Calls the WriteSecured operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteSecured(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndWriteSecured(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation WriteConfirmed.
		/// </summary>
		/// <remarks>
		/// Calls the WriteConfirmed operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteConfirmed(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity item, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue value, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue valueReceived, 
                    out long writeToken)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue valueReceived1;
            long writeToken2;
            invokeResult.Concatenate(this.InnerProxy.WriteConfirmed(
                        item, 
                        value, 
                        user, 
                        supervisor, 
                        out valueReceived1, 
                        out writeToken2));

            valueReceived = valueReceived1;

            writeToken = writeToken2;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation WriteConfirmed.
		/// </summary>
		/// <remarks>
		/// Calls the WriteConfirmed operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginWriteConfirmed(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity item, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue value, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginWriteConfirmed(
                        item, 
                        value, 
                        user, 
                        supervisor, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation WriteConfirmed.
		/// </summary>
		/// <remarks>
		/// Calls the WriteConfirmed operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteConfirmed(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue valueReceived, 
                                out long writeToken)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue valueReceived1;
            long writeToken2;
            invokeResult.Concatenate(this.InnerProxy.EndWriteConfirmed(
                                result, 
                                out valueReceived1, 
                                out writeToken2));

            valueReceived = valueReceived1;

            writeToken = writeToken2;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation ConfirmWrite.
		/// </summary>
		/// <remarks>
		/// Calls the ConfirmWrite operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult ConfirmWrite(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity item, 
                    long writeToken, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue value, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    uint writeHandle)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.ConfirmWrite(
                        item, 
                        writeToken, 
                        value, 
                        user, 
                        supervisor, 
                        writeHandle));
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation ConfirmWrite.
		/// </summary>
		/// <remarks>
		/// Calls the ConfirmWrite operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginConfirmWrite(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity item, 
                    long writeToken, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue value, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken user, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken supervisor, 
                    uint writeHandle, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginConfirmWrite(
                        item, 
                        writeToken, 
                        value, 
                        user, 
                        supervisor, 
                        writeHandle, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation ConfirmWrite.
		/// </summary>
		/// <remarks>
		/// Calls the ConfirmWrite operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndConfirmWrite(
                                System.IAsyncResult result)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.EndConfirmWrite(
                                result));
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation PublishWriteComplete.
		/// </summary>
		/// <remarks>
		/// Calls the PublishWriteComplete operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult PublishWriteComplete(
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection completeWrites)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection completeWrites1;
            invokeResult.Concatenate(this.InnerProxy.PublishWriteComplete(
                        out completeWrites1));

            completeWrites = completeWrites1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation PublishWriteComplete.
		/// </summary>
		/// <remarks>
		/// Calls the PublishWriteComplete operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginPublishWriteComplete(
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginPublishWriteComplete(callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation PublishWriteComplete.
		/// </summary>
		/// <remarks>
		/// Calls the PublishWriteComplete operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndPublishWriteComplete(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection completeWrites)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection completeWrites1;
            invokeResult.Concatenate(this.InnerProxy.EndPublishWriteComplete(
                                result, 
                                out completeWrites1));

            completeWrites = completeWrites1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation CreateSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the CreateSubscription operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult CreateSubscription(
                    long maxQueueSize, 
                    ulong sampleInterval, 
                    out long subscriptionId)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            long subscriptionId1;
            invokeResult.Concatenate(this.InnerProxy.CreateSubscription(
                        maxQueueSize, 
                        sampleInterval, 
                        out subscriptionId1));

            subscriptionId = subscriptionId1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation CreateSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the CreateSubscription operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginCreateSubscription(
                    long maxQueueSize, 
                    ulong sampleInterval, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginCreateSubscription(
                        maxQueueSize, 
                        sampleInterval, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation CreateSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the CreateSubscription operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndCreateSubscription(
                                System.IAsyncResult result, 
                                out long subscriptionId)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            long subscriptionId1;
            invokeResult.Concatenate(this.InnerProxy.EndCreateSubscription(
                                result, 
                                out subscriptionId1));

            subscriptionId = subscriptionId1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation SetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the SetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult SetSubscriptionState(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant newState, 
                    ushort stateToChange)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.SetSubscriptionState(
                        subscriptionId, 
                        newState, 
                        stateToChange));
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation SetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the SetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginSetSubscriptionState(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant newState, 
                    ushort stateToChange, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginSetSubscriptionState(
                        subscriptionId, 
                        newState, 
                        stateToChange, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation SetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the SetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndSetSubscriptionState(
                                System.IAsyncResult result)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.EndSetSubscriptionState(
                                result));
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation GetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the GetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult GetSubscriptionState(
                    long subscriptionId, 
                    ushort stateToGet, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant state)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant state1;
            invokeResult.Concatenate(this.InnerProxy.GetSubscriptionState(
                        subscriptionId, 
                        stateToGet, 
                        out state1));

            state = state1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation GetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the GetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginGetSubscriptionState(
                    long subscriptionId, 
                    ushort stateToGet, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginGetSubscriptionState(
                        subscriptionId, 
                        stateToGet, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation GetSubscriptionState.
		/// </summary>
		/// <remarks>
		/// Calls the GetSubscriptionState operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndGetSubscriptionState(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant state)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant state1;
            invokeResult.Concatenate(this.InnerProxy.EndGetSubscriptionState(
                                result, 
                                out state1));

            state = state1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation DeleteSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteSubscription operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult DeleteSubscription(
                    long subscriptionId)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.DeleteSubscription(
                        subscriptionId));
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation DeleteSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteSubscription operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginDeleteSubscription(
                    long subscriptionId, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginDeleteSubscription(subscriptionId, callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation DeleteSubscription.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteSubscription operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndDeleteSubscription(
                                System.IAsyncResult result)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            invokeResult.Concatenate(this.InnerProxy.EndDeleteSubscription(
                                result));
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation AddMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the AddMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult AddMonitoredItems(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items, 
                    bool requireId, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities2;
            invokeResult.Concatenate(this.InnerProxy.AddMonitoredItems(
                        subscriptionId, 
                        items, 
                        requireId, 
                        out status1, 
                        out itemCapabilities2));

            status = status1;

            itemCapabilities = itemCapabilities2;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation AddMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the AddMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginAddMonitoredItems(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items, 
                    bool requireId, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginAddMonitoredItems(
                        subscriptionId, 
                        items, 
                        requireId, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation AddMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the AddMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndAddMonitoredItems(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities2;
            invokeResult.Concatenate(this.InnerProxy.EndAddMonitoredItems(
                                result, 
                                out status1, 
                                out itemCapabilities2));

            status = status1;

            itemCapabilities = itemCapabilities2;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation DeleteMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult DeleteMonitoredItems(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.DeleteMonitoredItems(
                        subscriptionId, 
                        items, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation DeleteMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginDeleteMonitoredItems(
                    long subscriptionId, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginDeleteMonitoredItems(
                        subscriptionId, 
                        items, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation DeleteMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the DeleteMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndDeleteMonitoredItems(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndDeleteMonitoredItems(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation GetMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the GetMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult GetMonitoredItems(
                    long subscriptionId, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items1;
            invokeResult.Concatenate(this.InnerProxy.GetMonitoredItems(
                        subscriptionId, 
                        out items1));

            items = items1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation GetMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the GetMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginGetMonitoredItems(
                    long subscriptionId, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginGetMonitoredItems(subscriptionId, callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation GetMonitoredItems.
		/// </summary>
		/// <remarks>
		/// Calls the GetMonitoredItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndGetMonitoredItems(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection items1;
            invokeResult.Concatenate(this.InnerProxy.EndGetMonitoredItems(
                                result, 
                                out items1));

            items = items1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation Publish.
		/// </summary>
		/// <remarks>
		/// Calls the Publish operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Publish(
                    long subscriptionId, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection values)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection values2;
            invokeResult.Concatenate(this.InnerProxy.Publish(
                        subscriptionId, 
                        out status1, 
                        out values2));

            status = status1;

            values = values2;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation Publish.
		/// </summary>
		/// <remarks>
		/// Calls the Publish operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginPublish(
                    long subscriptionId, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginPublish(subscriptionId, callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation Publish.
		/// </summary>
		/// <remarks>
		/// Calls the Publish operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndPublish(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection values)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection values2;
            invokeResult.Concatenate(this.InnerProxy.EndPublish(
                                result, 
                                out status1, 
                                out values2));

            status = status1;

            values = values2;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation RegisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the RegisterItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult RegisterItems(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    bool requireId, 
                    bool registerOnly, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities2;
            invokeResult.Concatenate(this.InnerProxy.RegisterItems(
                        items, 
                        requireId, 
                        registerOnly, 
                        out status1, 
                        out itemCapabilities2));

            status = status1;

            itemCapabilities = itemCapabilities2;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation RegisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the RegisterItems operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginRegisterItems(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    bool requireId, 
                    bool registerOnly, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginRegisterItems(
                        items, 
                        requireId, 
                        registerOnly, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation RegisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the RegisterItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndRegisterItems(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection itemCapabilities2;
            invokeResult.Concatenate(this.InnerProxy.EndRegisterItems(
                                result, 
                                out status1, 
                                out itemCapabilities2));

            status = status1;

            itemCapabilities = itemCapabilities2;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation UnregisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the UnregisterItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult UnregisterItems(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.UnregisterItems(
                        items, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation UnregisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the UnregisterItems operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginUnregisterItems(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginUnregisterItems(items, callback, asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation UnregisterItems.
		/// </summary>
		/// <remarks>
		/// Calls the UnregisterItems operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndUnregisterItems(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndUnregisterItems(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}

		/// <summary>
        /// Synchronous implementation of the operation WriteBasic.
		/// </summary>
		/// <remarks>
		/// Calls the WriteBasic operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteBasic(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    uint writeHandle, 
                    out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.WriteBasic(
                        items, 
                        values, 
                        writeHandle, 
                        out status1));

            status = status1;
            return invokeResult;
		}
		
		/// <summary>
		/// Called to begin an asynchronous operation for operation WriteBasic.
		/// </summary>
		/// <remarks>
		/// Calls the WriteBasic operation on the InnerProxy.
		/// </remarks>
        public System.IAsyncResult BeginWriteBasic(
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection items, 
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection values, 
                    uint writeHandle, 
                    System.AsyncCallback callback, 
                    object asyncState)
		{
            return this.InnerProxy.BeginWriteBasic(
                        items, 
                        values, 
                        writeHandle, 
                        callback, 
                        asyncState);
		}

		/// <summary>
		/// Called to complete an asynchronous operation for operation WriteBasic.
		/// </summary>
		/// <remarks>
		/// Calls the WriteBasic operation on the InnerProxy.
		/// </remarks>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteBasic(
                                System.IAsyncResult result, 
                                out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status)
		{
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult invokeResult = 
					SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection status1;
            invokeResult.Concatenate(this.InnerProxy.EndWriteBasic(
                                result, 
                                out status1));

            status = status1;
            return invokeResult;
		}
    }
}
