namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    using System;
    using System.ServiceModel;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
    using Common = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Common;
    using BaseContracts = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
    using Contracts = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
    using System.ServiceModel.Channels;
    /// <summary>
    /// Class for the IData Service proxy.
    /// </summary>
    public class ASBIDataV2Proxy : ArchestrAServiceProxyBase, IASBIDataV2Proxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        public ASBIDataV2Proxy()
            : base(typeof(ASBIDataV2Proxy))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        /// <param name="innerProxy">Inner channel proxy to use for client calls.</param>
        public ASBIDataV2Proxy(ASBIDataV2ChannelProxy innerProxy)
            : base(innerProxy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name to use when referring to the endpoint in configuration.</param>
        public ASBIDataV2Proxy(string endpointConfigurationName)
            : base(typeof(ASBIDataV2Proxy), endpointConfigurationName)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name to use when referring to the endpoint in configuration</param>
        /// <param name="remoteAddress">The address for the remote endpoint in string form.</param>
        public ASBIDataV2Proxy(string endpointConfigurationName, string remoteAddress)
            : base(typeof(ASBIDataV2Proxy), endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name to use when referring to the endpoint in configuration</param>
        /// <param name="remoteAddress">The address provided as an <see cref="EndpointAddress"/>.</param>
        public ASBIDataV2Proxy(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(typeof(ASBIDataV2Proxy), endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASBIDataV2Proxy"/> class.
        /// </summary>
        /// <param name="binding">The binding controlling the configuration of a WCF endpoint instance.</param>
        /// <param name="remoteAddress">The address for the remote endpoint in string form.</param>
        public ASBIDataV2Proxy(Binding binding, EndpointAddress remoteAddress)
            : base(typeof(ASBIDataV2Proxy), binding, remoteAddress)
        {
        }

        /// <summary> 
        /// Gets the V1 channel proxy that this proxy is wrapping.
        /// </summary>
        public Common.ASBIDataChannelProxy V1InnerProxy
        {
            get
            {
                // The inner proxy field can hold either channel proxy type; the 'as' cast gives
                // null when it holds the V2 type, so at most one of V1InnerProxy and V2InnerProxy
                // is non-null.
                object innerProxy = this.innerProxyField;
                return innerProxy as Common.ASBIDataChannelProxy;
            }
        }

        /// <summary> 
        /// Gets the V2 channel proxy that this proxy is wrapping.
        /// </summary>
        public ASBIDataV2ChannelProxy V2InnerProxy
        {
            get
            {
                // Null when the field holds the V1 channel proxy or nothing. Every operation below
                // tests this property first, so the V2 service is used whenever it is present.
                object innerProxy = this.innerProxyField;
                return innerProxy as ASBIDataV2ChannelProxy;
            }
        }

        /// <summary>
        /// Invokes the IData Read service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances containing data read from an ArchestrA runtime.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeValue"/> instances containing data read from an ArchestrA runtime.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult Read(
            Contracts.ItemIdentityCollection items,
            out Contracts.ItemStatusCollection status,
            out Contracts.RuntimeValueCollection values)
        {
            // The inner call's result is concatenated into a result created here, rather than
            // returned directly, so every branch returns an object this method built.
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            // The out values start as null so they have a defined value if the inner call adds an
            // error but assigns nothing useful.
            status = null;
            values = null;

            // V2 is tested before V1. If the order is reversed, a V2 channel would never be
            // reached, because V1InnerProxy is null for it anyway but the intent of preferring V2
            // would be lost on reordering.
            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.RuntimeValueCollection valuesLocal;
                // The inner proxy writes into locals first. On the V1 branch those locals have V1
                // types and must be converted, and the V2 branch keeps the same shape.
                result.Concatenate(this.V2InnerProxy.Read(items, out statusLocal, out valuesLocal));
                status = statusLocal;
                values = valuesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.ItemIdentityCollection itemsLocal = NamespaceConversions.ConvertToV1(items);

                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.RuntimeValueCollection valuesLocal;
                // The V1 service gets converted copies of the items, and its V1 status and values
                // are converted back. The caller only ever sees V2 contract types.
                result.Concatenate(this.V1InnerProxy.Read(itemsLocal, out statusLocal, out valuesLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
                values = NamespaceConversions.ConvertToV2(valuesLocal);
            }
            else
            {
                // Raised when no inner channel proxy of either version is set. This is an
                // exception, not an error entry in the returned result.
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData Read service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances containing data read from an ArchestrA runtime.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginRead(
            Contracts.ItemIdentityCollection items,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                // The IAsyncResult comes from whichever inner proxy began the call. EndRead must
                // run while the same inner proxy is still in place, because it picks its branch
                // from the current inner proxy.
                result = this.V2InnerProxy.BeginRead(items, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.ItemIdentityCollection itemsLocal = NamespaceConversions.ConvertToV1(items);
                // Only the request items need converting here. Status and values are converted
                // back to V2 in EndRead.
                result = this.V1InnerProxy.BeginRead(itemsLocal, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData Read service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginRead being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <param name="values">Receives a collection of <see cref="Contracts.RuntimeValue"/> instances containing the dats read for each item read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndRead(IAsyncResult result, out Contracts.ItemStatusCollection status, out Contracts.RuntimeValueCollection values)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            values = null;

            // The branch is chosen by the current inner proxy type, not by the IAsyncResult.
            // Swapping the inner proxy between Begin and End would pass the result to a proxy that
            // did not create it.
            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.RuntimeValueCollection valuesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndRead(result, out statusLocal, out valuesLocal));
                status = statusLocal;
                values = valuesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.RuntimeValueCollection valuesLocal;
                // The V1 outputs are converted to V2 only after the inner End call has returned
                // them.
                archestrAResult.Concatenate(this.V1InnerProxy.EndRead(result, out statusLocal, out valuesLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
                values = NamespaceConversions.ConvertToV2(valuesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData WriteUser service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult WriteUser(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            uint writeHandle,
            out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.WriteUser(items, values, user, writeHandle, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.ItemStatusCollection statusLocal;
                // Items, values and the user token are each converted to V1. The client write
                // handle is a plain uint and passes through unchanged.
                result.Concatenate(this.V1InnerProxy.WriteUser(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), writeHandle, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData WriteUser service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginWriteUser(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            uint writeHandle,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginWriteUser(items, values, user, writeHandle, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result = this.V1InnerProxy.BeginWriteUser(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), writeHandle, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData WriteUser service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginWriteUser being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndWriteUser(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndWriteUser(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemStatusCollection statusLocal;
                // The V1 status collection is converted to V2 before it is handed to the caller.
                archestrAResult.Concatenate(this.V1InnerProxy.EndWriteUser(result, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData WriteVerified service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verificationuser credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult WriteVerified(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            uint writeHandle,
            out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.WriteVerified(items, values, user, supervisor, writeHandle, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.ItemStatusCollection statusLocal;
                // Both the user token and the supervisor token are converted separately. A
                // supervisor token on this path is converted like any other token.
                result.Concatenate(this.V1InnerProxy.WriteVerified(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), writeHandle, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData WriteVerified service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verificationuser credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginWriteVerified(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            uint writeHandle,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginWriteVerified(items, values, user, supervisor, writeHandle, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result = this.V1InnerProxy.BeginWriteVerified(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), writeHandle, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData WriteVerified service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginWriteVerified being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndWriteVerified(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndWriteVerified(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemStatusCollection statusLocal;
                // The V1 status collection returned by the verified write is converted to V2 for
                // the caller.
                archestrAResult.Concatenate(this.V1InnerProxy.EndWriteVerified(result, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData WriteSecured service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing login process credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult WriteSecured(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            uint writeHandle,
            out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.WriteSecured(items, values, user, writeHandle, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.ItemStatusCollection statusLocal;
                // The secured write follows the same conversion as WriteUser: V2 arguments are
                // converted to V1, and the V1 status is converted back.
                result.Concatenate(this.V1InnerProxy.WriteSecured(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), writeHandle, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData WriteSecured service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing login process  credentials.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginWriteSecured(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            Contracts.UserToken user,
            uint writeHandle,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginWriteSecured(items, values, user, writeHandle, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result = this.V1InnerProxy.BeginWriteSecured(NamespaceConversions.ConvertToV1(items), NamespaceConversions.ConvertToV1(values), NamespaceConversions.ConvertToV1(user), writeHandle, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData WriteSecured service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginWriteSecured being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndWriteSecured(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndWriteSecured(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemStatusCollection statusLocal;
                // The V1 status collection is converted to V2 before it is returned.
                archestrAResult.Concatenate(this.V1InnerProxy.EndWriteSecured(result, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData WriteConfirmed service operation.
        /// </summary>
        /// <param name="item">An <see cref="Contracts.ItemIdentity"/> instance to write data.</param>
        /// <param name="value">An <see cref="Contracts.RuntimeWriteValue"/> instance specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verification credentials or null.</param>
        /// <param name="valueReceived">Receives a copy of the value received by the server.</param>
        /// <param name="writeToken">When negative, receives the status code of the write request otherwise receives the server assigned write token .</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult WriteConfirmed(
            Contracts.ItemIdentity item,
            Contracts.WriteValue value,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            out Contracts.WriteValue valueReceived,
            out long writeToken)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            valueReceived = null;
            // writeToken starts at 0. The inner call supplies the real value, which per the
            // contract is a status code when negative and a server write token otherwise.
            writeToken = 0;

            if (this.V2InnerProxy != null)
            {
                Contracts.WriteValue valueReceivedLocal;
                long writeTokenLocal;
                result.Concatenate(this.V2InnerProxy.WriteConfirmed(item, value, user, supervisor, out valueReceivedLocal, out writeTokenLocal));
                valueReceived = valueReceivedLocal;
                // The long token is copied unchanged, so a negative status code keeps its meaning.
                writeToken = writeTokenLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                V1.Contracts.WriteValue valueReceivedLocal;
                long writeTokenLocal;
                // Only the object arguments are converted. The returned token is a long, so it
                // needs no conversion between versions.
                result.Concatenate(this.V1InnerProxy.WriteConfirmed(NamespaceConversions.ConvertToV1(item), NamespaceConversions.ConvertToV1(value), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), out valueReceivedLocal, out writeTokenLocal));
                // The value echoed by a V1 server is converted to V2. The token passes through
                // unchanged.
                valueReceived = NamespaceConversions.ConvertToV2(valueReceivedLocal);
                writeToken = writeTokenLocal;
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData WriteConfirmed service operation.
        /// </summary>
        /// <param name="item">An <see cref="Contracts.ItemIdentity"/> instance to write data.</param>
        /// <param name="value">An <see cref="Contracts.RuntimeWriteValue"/> instance specifying data to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verification credentials or null.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginWriteConfirmed(
            Contracts.ItemIdentity item,
            Contracts.WriteValue value,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                // The confirmed-write outputs are only available after EndWriteConfirmed returns.
                result = this.V2InnerProxy.BeginWriteConfirmed(item, value, user, supervisor, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result = this.V1InnerProxy.BeginWriteConfirmed(NamespaceConversions.ConvertToV1(item), NamespaceConversions.ConvertToV1(value), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData WriteConfirmed service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginWriteConfirmed being completed.</param>
        /// <param name="valueReceived">Receives a copy of the value received by the server.</param>
        /// <param name="writeToken">When negative, receives the status code of the write request otherwise receives the server assigned write token .</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndWriteConfirmed(IAsyncResult result, out Contracts.WriteValue valueReceived, out long writeToken)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            valueReceived = null;
            writeToken = 0;

            if (this.V2InnerProxy != null)
            {
                Contracts.WriteValue valueReceivedLocal;
                long writeTokenLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndWriteConfirmed(result, out valueReceivedLocal, out writeTokenLocal));
                valueReceived = valueReceivedLocal;
                writeToken = writeTokenLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.WriteValue valueReceivedLocal;
                long writeTokenLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndWriteConfirmed(result, out valueReceivedLocal, out writeTokenLocal));
                valueReceived = NamespaceConversions.ConvertToV2(valueReceivedLocal);
                // The token is passed back exactly as the inner proxy returned it, so a negative
                // status code is not altered.
                writeToken = writeTokenLocal;
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData ConfirmWrite service operation.
        /// </summary>
        /// <param name="item">The item returned when the write was processed.</param>
        /// <param name="writeToken">Server supplied token representing the write operation on the server.</param>
        /// <param name="value">An <see cref="Contracts.RuntimeWriteValue"/> instance specifying the adjusted value to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing login process credentials or null.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verification credentials or null.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult ConfirmWrite(
            Contracts.ItemIdentity item,
            long writeToken,
            Contracts.WriteValue value,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            uint writeHandle)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                // The writeToken passed here should be the one the server returned from
                // WriteConfirmed. It is forwarded unchanged to either version.
                result.Concatenate(this.V2InnerProxy.ConfirmWrite(item, writeToken, value, user, supervisor, writeHandle));
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result.Concatenate(this.V1InnerProxy.ConfirmWrite(NamespaceConversions.ConvertToV1(item), writeToken, NamespaceConversions.ConvertToV1(value), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), writeHandle));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData ConfirmWrite service operation.
        /// </summary>
        /// <param name="item">The item returned when the write was processed.</param>
        /// <param name="writeToken">Server supplied token representing the write operation on the server.</param>
        /// <param name="value">An <see cref="Contracts.RuntimeWriteValue"/> instance specifying the adjusted value to write.</param>
        /// <param name="user">An <see cref="Contracts.UserToken"/> instance containing login process credentials or null.</param>
        /// <param name="supervisor">An <see cref="Contracts.UserToken"/> instance containing verification credentials or null.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginConfirmWrite(
            Contracts.ItemIdentity item,
            long writeToken,
            Contracts.WriteValue value,
            Contracts.UserToken user,
            Contracts.UserToken supervisor,
            uint writeHandle,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginConfirmWrite(item, writeToken, value, user, supervisor, writeHandle, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v2 to v1
                result = this.V1InnerProxy.BeginConfirmWrite(NamespaceConversions.ConvertToV1(item), writeToken, NamespaceConversions.ConvertToV1(value), NamespaceConversions.ConvertToV1(user), NamespaceConversions.ConvertToV1(supervisor), writeHandle, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData ConfirmWrite service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginConfirmWrite being completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndConfirmWrite(IAsyncResult result)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                archestrAResult.Concatenate(this.V2InnerProxy.EndConfirmWrite(result));
            }
            else if (this.V1InnerProxy != null)
            {
                // No outputs come back from the V1 path, so nothing needs converting here.
                archestrAResult.Concatenate(this.V1InnerProxy.EndConfirmWrite(result));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData PublishWriteComplete service operation.
        /// </summary>
        /// <param name="completeWrites">Collection of <see cref="Contracts.ItemWriteComplete"/> indicating which write operations have completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult PublishWriteComplete(out Contracts.ItemWriteCompleteCollection completeWrites)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            completeWrites = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemWriteCompleteCollection completeWritesLocal;
                result.Concatenate(this.V2InnerProxy.PublishWriteComplete(out completeWritesLocal));
                completeWrites = completeWritesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemWriteCompleteCollection completeWritesLocal;
                result.Concatenate(this.V1InnerProxy.PublishWriteComplete(out completeWritesLocal));
                // The V1 write-complete entries are converted to V2 before they are returned.
                completeWrites = NamespaceConversions.ConvertToV2(completeWritesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData PublishWriteComplete service operation.
        /// </summary>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginPublishWriteComplete(AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginPublishWriteComplete(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // This operation takes no request data, so the V1 call needs no conversion.
                result = this.V1InnerProxy.BeginPublishWriteComplete(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData PublishWriteComplete service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginPublishWriteComplete being completed.</param>
        /// <param name="completeWrites">Collection of <see cref="Contracts.ItemWriteComplete"/> indicating which write operations have completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndPublishWriteComplete(IAsyncResult result, out Contracts.ItemWriteCompleteCollection completeWrites)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            completeWrites = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemWriteCompleteCollection completeWritesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndPublishWriteComplete(result, out completeWritesLocal));
                completeWrites = completeWritesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Handle conversions from v1 to v2
                V1.Contracts.ItemWriteCompleteCollection completeWritesLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndPublishWriteComplete(result, out completeWritesLocal));
                // The V1 write-complete entries are converted to V2 here, after the asynchronous
                // call has finished.
                completeWrites = NamespaceConversions.ConvertToV2(completeWritesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData CreateSubscription service operation.
        /// </summary>
        /// <param name="maxQueueSize">The maximum number of samples in the queue for each monitored item.</param>
        /// <param name="sampleInterval">The default sample interval in mSec when not explicitly specified for monitored item ,.</param>
        /// <param name="subscriptionId">On output, the identifier assigned to the new subscription.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult CreateSubscription(
            long maxQueueSize,
            ulong sampleInterval,
            out long subscriptionId)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            // The subscription id starts at 0 until the inner proxy assigns the real id.
            subscriptionId = 0;

            if (this.V2InnerProxy != null)
            {
                long subscriptionIdLocal;
                result.Concatenate(this.V2InnerProxy.CreateSubscription(maxQueueSize, sampleInterval, out subscriptionIdLocal));
                subscriptionId = subscriptionIdLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                long subscriptionIdLocal;
                // Queue size, sample interval and the returned id are plain numbers, shared by
                // both versions without conversion.
                result.Concatenate(this.V1InnerProxy.CreateSubscription(maxQueueSize, sampleInterval, out subscriptionIdLocal));
                subscriptionId = subscriptionIdLocal;
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData CreateSubscription service operation.
        /// </summary>
        /// <param name="maxQueueSize">The maximum number of samples in the queue for each monitored item.</param>
        /// <param name="sampleInterval">The default sample interval in mSec when not explicitly specified for monitored item ,.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginCreateSubscription(
            long maxQueueSize,
            ulong sampleInterval,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginCreateSubscription(maxQueueSize, sampleInterval, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                result = this.V1InnerProxy.BeginCreateSubscription(maxQueueSize, sampleInterval, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData CreateSubscription service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginCreateSubscription being completed.</param>
        /// <param name="subscriptionId">On output, the identifier assigned to the new subscription.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndCreateSubscription(IAsyncResult result, out long subscriptionId)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            subscriptionId = 0;

            if (this.V2InnerProxy != null)
            {
                long subscriptionIdLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndCreateSubscription(result, out subscriptionIdLocal));
                subscriptionId = subscriptionIdLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                long subscriptionIdLocal;
                // The id is a long in both versions, so the V1 id is usable as-is with the V2
                // subscription calls on this proxy.
                archestrAResult.Concatenate(this.V1InnerProxy.EndCreateSubscription(result, out subscriptionIdLocal));
                subscriptionId = subscriptionIdLocal;
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData SetSubscriptionState service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="newState">Values of the specified state to be set.</param>
        /// <param name="stateToChange"><see cref="StateMask"/> indicating state to be changed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult SetSubscriptionState(
            long subscriptionId,
            Contracts.Variant newState,
            ushort stateToChange)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                result.Concatenate(this.V2InnerProxy.SetSubscriptionState(subscriptionId, newState, stateToChange));
            }
            else if (this.V1InnerProxy != null)
            {
                // Only the state Variant needs converting. The subscription id and the ushort
                // state mask are passed through unchanged.
                result.Concatenate(this.V1InnerProxy.SetSubscriptionState(subscriptionId, NamespaceConversions.ConvertToV1(newState), stateToChange));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData SetSubscriptionState service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="newState">Values of the specified state to be set.</param>
        /// <param name="stateToChange"><see cref="StateMask"/> indicating state to be changed.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginSetSubscriptionState(
            long subscriptionId,
            Contracts.Variant newState,
            ushort stateToChange,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginSetSubscriptionState(subscriptionId, newState, stateToChange, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // The Variant is converted before the call starts. The mask passes through
                // unchanged.
                result = this.V1InnerProxy.BeginSetSubscriptionState(subscriptionId, NamespaceConversions.ConvertToV1(newState), stateToChange, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData SetSubscriptionState service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginSetSubscriptionState being completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndSetSubscriptionState(IAsyncResult result)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                archestrAResult.Concatenate(this.V2InnerProxy.EndSetSubscriptionState(result));
            }
            else if (this.V1InnerProxy != null)
            {
                // No outputs are returned, so the V1 result is concatenated without any
                // conversion.
                archestrAResult.Concatenate(this.V1InnerProxy.EndSetSubscriptionState(result));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData GetSubscriptionState service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="stateToGet"><see cref="StateMask"/> specifying state to get.</param>
        /// <param name="state">Receives the state of the subscription.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Contracts.Variant state)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            state = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.Variant stateLocal;
                result.Concatenate(this.V2InnerProxy.GetSubscriptionState(subscriptionId, stateToGet, out stateLocal));
                state = stateLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.Variant stateLocal;
                // The state mask goes to V1 unchanged. The returned V1 Variant is converted to V2.
                result.Concatenate(this.V1InnerProxy.GetSubscriptionState(subscriptionId, stateToGet, out stateLocal));
                state = NamespaceConversions.ConvertToV2(stateLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData GetSubscriptionState service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="stateToGet"><see cref="StateMask"/> specifying state to get.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginGetSubscriptionState(
            long subscriptionId,
            ushort stateToGet,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginGetSubscriptionState(subscriptionId, stateToGet, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Both arguments are numbers, so they go to V1 unchanged. Conversion of the state
                // happens in EndGetSubscriptionState.
                result = this.V1InnerProxy.BeginGetSubscriptionState(subscriptionId, stateToGet, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData GetSubscriptionState service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginGetSubscriptionState being completed.</param>
        /// <param name="state">Receives the state of the subscription.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndGetSubscriptionState(IAsyncResult result, out Contracts.Variant state)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            state = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.Variant stateLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndGetSubscriptionState(result, out stateLocal));
                state = stateLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.Variant stateLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndGetSubscriptionState(result, out stateLocal));
                // The V1 Variant is converted to V2 for the caller.
                state = NamespaceConversions.ConvertToV2(stateLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData DeleteSubscription service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult DeleteSubscription(long subscriptionId)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                result.Concatenate(this.V2InnerProxy.DeleteSubscription(subscriptionId));
            }
            else if (this.V1InnerProxy != null)
            {
                // The subscription id is passed to V1 without conversion.
                result.Concatenate(this.V1InnerProxy.DeleteSubscription(subscriptionId));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData DeleteSubscription service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginDeleteSubscription(long subscriptionId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginDeleteSubscription(subscriptionId, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                result = this.V1InnerProxy.BeginDeleteSubscription(subscriptionId, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData DeleteSubscription service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginDeleteSubscription being completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndDeleteSubscription(IAsyncResult result)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                archestrAResult.Concatenate(this.V2InnerProxy.EndDeleteSubscription(result));
            }
            else if (this.V1InnerProxy != null)
            {
                archestrAResult.Concatenate(this.V1InnerProxy.EndDeleteSubscription(result));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData AddMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="items">Collection of <see cref="Contracts.MonitoredItem"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="requireId">When true and the item has a 0 item identifier, the operation will fail for that item.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the subscription to the runtime.</param>
        /// <param name="itemCapabilities">Receives a collection of <see cref="Contracts.ItemRegistration"/> instances containing information about the runtime item capabilities.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult AddMonitoredItems(
            long subscriptionId,
            Contracts.MonitoredItemCollection items,
            bool requireId,
            out Contracts.ItemStatusCollection status,
            out Contracts.ItemRegistrationCollection itemCapabilities)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            itemCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                result.Concatenate(this.V2InnerProxy.AddMonitoredItems(subscriptionId, items, requireId, out statusLocal, out itemCapabilitiesLocal));
                status = statusLocal;
                itemCapabilities = itemCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                // The monitored items are converted to V1. requireId is passed through unchanged,
                // so the per-item rule for a zero item identifier still applies on V1.
                result.Concatenate(this.V1InnerProxy.AddMonitoredItems(subscriptionId, NamespaceConversions.ConvertToV1(items), requireId, out statusLocal, out itemCapabilitiesLocal));
                // Both the status and the capability collections are converted back to V2.
                status = NamespaceConversions.ConvertToV2(statusLocal);
                itemCapabilities = NamespaceConversions.ConvertToV2(itemCapabilitiesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData AddMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="items">Collection of <see cref="Contracts.MonitoredItem"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="requireId">When true and the item has a 0 item identifier, the operation will fail for that item.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginAddMonitoredItems(
            long subscriptionId,
            Contracts.MonitoredItemCollection items,
            bool requireId,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginAddMonitoredItems(subscriptionId, items, requireId, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // The items are converted before the asynchronous call starts. The outputs are
                // converted in EndAddMonitoredItems.
                result = this.V1InnerProxy.BeginAddMonitoredItems(subscriptionId, NamespaceConversions.ConvertToV1(items), requireId, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData AddMonitoredItems service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginAddMonitoredItems being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <param name="itemCapabilities">Receives a collection of <see cref="Contracts.ItemRegistration"/> instances showing the runtime capabilities of each item.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndAddMonitoredItems(
            IAsyncResult result,
            out Contracts.ItemStatusCollection status,
            out Contracts.ItemRegistrationCollection itemCapabilities)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            itemCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndAddMonitoredItems(result, out statusLocal, out itemCapabilitiesLocal));
                status = statusLocal;
                itemCapabilities = itemCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndAddMonitoredItems(result, out statusLocal, out itemCapabilitiesLocal));
                // Status and capabilities from V1 are each converted to V2.
                status = NamespaceConversions.ConvertToV2(statusLocal);
                itemCapabilities = NamespaceConversions.ConvertToV2(itemCapabilitiesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData DeleteMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="items">Collection of <see cref="Contracts.MonitoredItem"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the subscription to the runtime.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult DeleteMonitoredItems(long subscriptionId, Contracts.MonitoredItemCollection items, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.DeleteMonitoredItems(subscriptionId, items, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                // The items to remove are converted to V1. Their status is converted back to V2.
                result.Concatenate(this.V1InnerProxy.DeleteMonitoredItems(subscriptionId, NamespaceConversions.ConvertToV1(items), out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData DeleteMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="items">Collection of <see cref="Contracts.MonitoredItem"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginDeleteMonitoredItems(long subscriptionId, Contracts.MonitoredItemCollection items, AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginDeleteMonitoredItems(subscriptionId, items, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                result = this.V1InnerProxy.BeginDeleteMonitoredItems(subscriptionId, NamespaceConversions.ConvertToV1(items), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData DeleteMonitoredItems service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginDeleteMonitoredItems being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the subscription to the runtime.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndDeleteMonitoredItems(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndDeleteMonitoredItems(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndDeleteMonitoredItems(result, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData GetMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="items">Receives a collection of <see cref="Contracts.MonitoredItem"/> instances containing the items being monitored.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult GetMonitoredItems(long subscriptionId, out Contracts.MonitoredItemCollection items)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            items = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.MonitoredItemCollection itemsLocal;
                result.Concatenate(this.V2InnerProxy.GetMonitoredItems(subscriptionId, out itemsLocal));
                items = itemsLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.MonitoredItemCollection itemsLocal;
                result.Concatenate(this.V1InnerProxy.GetMonitoredItems(subscriptionId, out itemsLocal));
                // The monitored items listed by the V1 server are converted to V2.
                items = NamespaceConversions.ConvertToV2(itemsLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData GetMonitoredItems service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginGetMonitoredItems(long subscriptionId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginGetMonitoredItems(subscriptionId, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Only the id is sent, so no conversion is needed before the call.
                result = this.V1InnerProxy.BeginGetMonitoredItems(subscriptionId, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData GetMonitoredItems service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginGetMonitoredItems being completed.</param>
        /// <param name="items">Receives a collection of <see cref="Contracts.MonitoredItem"/> instances containing the items being monitored.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndGetMonitoredItems(IAsyncResult result, out Contracts.MonitoredItemCollection items)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            items = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.MonitoredItemCollection itemsLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndGetMonitoredItems(result, out itemsLocal));
                items = itemsLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.MonitoredItemCollection itemsLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndGetMonitoredItems(result, out itemsLocal));
                // The V1 monitored items are converted to V2 after completion.
                items = NamespaceConversions.ConvertToV2(itemsLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData Publish service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the subscription to the runtime.</param>
        /// <param name="values">Receives the collection of <see cref="Contracts.MonitoredItemValue"/> instances containing that data changes which occurred since the last Publish call.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult Publish(long subscriptionId, out Contracts.ItemStatusCollection status, out Contracts.MonitoredItemValueCollection values)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            values = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.MonitoredItemValueCollection valuesLocal;
                result.Concatenate(this.V2InnerProxy.Publish(subscriptionId, out statusLocal, out valuesLocal));
                status = statusLocal;
                values = valuesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.MonitoredItemValueCollection valuesLocal;
                // Both the status and the changed values returned by V1 are converted to V2.
                result.Concatenate(this.V1InnerProxy.Publish(subscriptionId, out statusLocal, out valuesLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
                values = NamespaceConversions.ConvertToV2(valuesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData Publish service operation.
        /// </summary>
        /// <param name="subscriptionId">Identifier of the subscription being targeted.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginPublish(long subscriptionId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginPublish(subscriptionId, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // Only the subscription id is sent, so no conversion is needed before the call.
                result = this.V1InnerProxy.BeginPublish(subscriptionId, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData Publish service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginPublish being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the subscription to the runtime.</param>
        /// <param name="values">Receives the collection of <see cref="Contracts.MonitoredItemValue"/> instances containing that data changes which occurred since the last Publish call.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndPublish(IAsyncResult result, out Contracts.ItemStatusCollection status, out Contracts.MonitoredItemValueCollection values)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            values = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.MonitoredItemValueCollection valuesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndPublish(result, out statusLocal, out valuesLocal));
                status = statusLocal;
                values = valuesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.MonitoredItemValueCollection valuesLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndPublish(result, out statusLocal, out valuesLocal));
                // The V1 status and values are each converted to V2.
                status = NamespaceConversions.ConvertToV2(statusLocal);
                values = NamespaceConversions.ConvertToV2(valuesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData RegisterItems service operation.
        /// </summary>
        /// <param name="items">Collection of <see cref="Contracts.ItemIdentity"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="requireId">When true, every item it the collection must have a non-zero value otherwise calls will fail.</param>
        /// <param name="registerOnly">When true, calling this operation serves only to prime the runtime item request queue so the item metadata is optimally loaded when the item is referenced later.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <param name="itemCapabilities">Receives contains registration for each item.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult RegisterItems(
            Contracts.ItemIdentityCollection items,
            bool requireId,
            bool registerOnly,
            out Contracts.ItemStatusCollection status,
            out Contracts.ItemRegistrationCollection itemCapabilities)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            itemCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                result.Concatenate(this.V2InnerProxy.RegisterItems(items, requireId, registerOnly, out statusLocal, out itemCapabilitiesLocal));
                status = statusLocal;
                itemCapabilities = itemCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                // The items are converted to V1. requireId and registerOnly are passed through
                // unchanged.
                result.Concatenate(this.V1InnerProxy.RegisterItems(NamespaceConversions.ConvertToV1(items), requireId, registerOnly, out statusLocal, out itemCapabilitiesLocal));
                // Status and registration data from V1 are converted to V2.
                status = NamespaceConversions.ConvertToV2(statusLocal);
                itemCapabilities = NamespaceConversions.ConvertToV2(itemCapabilitiesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData RegisterItems service operation.
        /// </summary>
        /// <param name="items">Collection of <see cref="Contracts.ItemIdentity"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="requireId">When true, every item it the collection must have a non-zero value otherwise calls will fail.</param>
        /// <param name="registerOnly">When true, calling this operation serves only to prime the runtime item request queue so the item metadata is optimally loaded when the item is referenced later.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginRegisterItems(
            Contracts.ItemIdentityCollection items,
            bool requireId,
            bool registerOnly,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginRegisterItems(items, requireId, registerOnly, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                // The items are converted before the call starts. The outputs are converted in
                // EndRegisterItems.
                result = this.V1InnerProxy.BeginRegisterItems(NamespaceConversions.ConvertToV1(items), requireId, registerOnly, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData RegisterItems service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginRegisterItems being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <param name="itemCapabilities">Receives contains registration for each item.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndRegisterItems(IAsyncResult result, out Contracts.ItemStatusCollection status, out Contracts.ItemRegistrationCollection itemCapabilities)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;
            itemCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndRegisterItems(result, out statusLocal, out itemCapabilitiesLocal));
                status = statusLocal;
                itemCapabilities = itemCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                V1.Contracts.ItemRegistrationCollection itemCapabilitiesLocal;
                archestrAResult.Concatenate(this.V1InnerProxy.EndRegisterItems(result, out statusLocal, out itemCapabilitiesLocal));
                // The V1 status and registrations are converted to V2.
                status = NamespaceConversions.ConvertToV2(statusLocal);
                itemCapabilities = NamespaceConversions.ConvertToV2(itemCapabilitiesLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData UnregisterItems service operation.
        /// </summary>
        /// <param name="items">Collection of <see cref="Contracts.ItemIdentity"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult UnregisterItems(
            Contracts.ItemIdentityCollection items,
            out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.UnregisterItems(items, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                // The items to unregister are converted to V1. The returned status is converted
                // back to V2.
                result.Concatenate(this.V1InnerProxy.UnregisterItems(NamespaceConversions.ConvertToV1(items), out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData UnregisterItems service operation.
        /// </summary>
        /// <param name="items">Collection of <see cref="Contracts.ItemIdentity"/> containing data read from an ArchestrA runtime.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginUnregisterItems(
            Contracts.ItemIdentityCollection items,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginUnregisterItems(items, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                result = this.V1InnerProxy.BeginUnregisterItems(NamespaceConversions.ConvertToV1(items), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData UnregisterItems service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned in the begin method being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndUnregisterItems(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndUnregisterItems(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                V1.Contracts.ItemStatusCollection statusLocal;
                // The V1 status is converted to V2.
                archestrAResult.Concatenate(this.V1InnerProxy.EndUnregisterItems(result, out statusLocal));
                status = NamespaceConversions.ConvertToV2(statusLocal);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData Write service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult Write(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            uint writeHandle,
            out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                result.Concatenate(this.V2InnerProxy.Write(items, values, writeHandle, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // The plain Write operation has no V1 counterpart here. A V1 connection gets an
                // error entry in the result instead of an exception, and status stays null.
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData Write service operation.
        /// </summary>
        /// <param name="items">A collection of <see cref="Contracts.ItemIdentity"/> instances to write data.</param>
        /// <param name="values">A collection of <see cref="Contracts.RuntimeWriteValue"/> instances specifying data to write.</param>
        /// <param name="writeHandle">Client provided handle to associate with the Write operation.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginWrite(
            Contracts.ItemIdentityCollection items,
            Contracts.WriteValueCollection values,
            uint writeHandle,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginWrite(items, values, writeHandle, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData Write service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginWrite being completed.</param>
        /// <param name="status">Receives a collection of <see cref="Contracts.ItemStatus"/> instances containing status of the items read.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndWrite(IAsyncResult result, out Contracts.ItemStatusCollection status)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            status = null;

            if (this.V2InnerProxy != null)
            {
                Contracts.ItemStatusCollection statusLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndWrite(result, out statusLocal));
                status = statusLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // On V1, no status is produced, and the result reports that the operation is not
                // available.
                archestrAResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData ActivateUser service operation.
        /// </summary>
        /// <param name="userToken">A <see cref="Contracts.UserToken"/> instance containing NT credentials.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult ActivateUser(Contracts.UserToken userToken)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                result.Concatenate(this.V2InnerProxy.ActivateUser(userToken));
            }
            else if (this.V1InnerProxy != null)
            {
                // ActivateUser exists only on V2. With a V1 connection the caller gets an error
                // entry in the result, not an exception.
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData ActivateUser service operation.
        /// </summary>
        /// <param name="userToken">A <see cref="Contracts.UserToken"/> instance containing user credentials.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginActivateUser(Contracts.UserToken userToken, AsyncCallback callback, object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginActivateUser(userToken, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData ActivateUser service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginActivateUser being completed.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndActivateUser(IAsyncResult result)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);

            if (this.V2InnerProxy != null)
            {
                archestrAResult.Concatenate(this.V2InnerProxy.EndActivateUser(result));
            }
            else if (this.V1InnerProxy != null)
            {
                // On V1, the result carries the not-available error.
                archestrAResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }

        /// <summary>
        /// Invokes the IData ExchangeCapabilities service operation.
        /// </summary>
        /// <param name="clientCapabilities">An XML encoded string indicating the client capabilities.</param>
        /// <param name="serviceCapabilities">Receives An XML encoded string indicating the service capabilities.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities)
        {
            BaseContracts.ArchestrAResult result = BaseContracts.ArchestrAResult.Create(null);
            serviceCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                string serviceCapabilitiesLocal;
                result.Concatenate(this.V2InnerProxy.ExchangeCapabilities(clientCapabilities, out serviceCapabilitiesLocal));
                serviceCapabilities = serviceCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // Capability exchange is only available on V2. On V1, serviceCapabilities stays
                // null and the result carries an error.
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Begins the IData ExchangeCapabilities service operation.
        /// </summary>
        /// <param name="clientCapabilities">An XML encoded string indicating the client capabilities.</param>
        /// <param name="callback">Callback invoked when the asynchronous operation is complete.</param>
        /// <param name="asyncState">User defined value passed to callback.</param>
        /// <returns>An <see cref="IAsyncResult"/> instance.</returns>
        public IAsyncResult BeginExchangeCapabilities(
            string clientCapabilities,
            AsyncCallback callback,
            object asyncState)
        {
            IAsyncResult result = null;

            if (this.V2InnerProxy != null)
            {
                result = this.V2InnerProxy.BeginExchangeCapabilities(clientCapabilities, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>
        /// Ends the IData ExchangeCapabilities service operation.
        /// </summary>
        /// <param name="result">IAsyncResult instance returned from BeginExchangeCapabilities being completed.</param>
        /// <param name="serviceCapabilities">Receives An XML encoded string indicating the service capabilities.</param>
        /// <returns>A <see cref="BaseContracts.ArchestrAResult"/> instance.</returns>
        public BaseContracts.ArchestrAResult EndExchangeCapabilities(IAsyncResult result, out string serviceCapabilities)
        {
            BaseContracts.ArchestrAResult archestrAResult = BaseContracts.ArchestrAResult.Create(null);
            serviceCapabilities = null;

            if (this.V2InnerProxy != null)
            {
                string serviceCapabilitiesLocal;
                archestrAResult.Concatenate(this.V2InnerProxy.EndExchangeCapabilities(result, out serviceCapabilitiesLocal));
                serviceCapabilities = serviceCapabilitiesLocal;
            }
            else if (this.V1InnerProxy != null)
            {
                // On V1, serviceCapabilities stays null and the result reports that the operation
                // is not available.
                archestrAResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Properties.Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestrAResult;
        }
    }
}
