namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;

    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;

    /// <summary>Supplies the proxy for the Browse service. </summary>
    public class BrowseHierarchiesProxy : ArchestrAServiceProxyBase, IBrowseHierarchiesProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class.
        /// </summary>
        /// <param name="sharedKeySelector">
        /// This is the shared secret for the ASB secured registration service, usually the computer name. 
        /// Or it could be the 512-bit shared key used by the AES 128-bit cbc encrypt/decrypt cryptography.
        /// The length of the shared key needs to be 8 for DES and at least 64 hex digits for the AES or The Dojo proprietary encrypt/decrypt cryptography options.
        /// </param>
        /// <param name="sharedKeySelectorType">
        /// Defines what to do with the shared secret. If SharedSecret then use it as the ASB secured registration service shared secret.
        /// If DES|Aes128|Aes192|Aes256|Dojo then use the shared secret as a 512-bit shared key used by the cryptography.
        /// Defaults to SharedSecret
        /// </param>
        /// <param name="cryptographicConfiguration">
        /// This object is the cryptographic configuration on the registered endpoints if null the default is used.
        /// </param>
        public BrowseHierarchiesProxy(string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration)
            : base(typeof(BrowseHierarchiesChannelProxy), sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class. This is used when the v3 channel will be used. The proxy will discover the common channel for v1/v2 if
        /// the consumer used this constructor.
        /// </summary>
        /// <param name="innerProxy">
        /// The inner proxy.
        /// </param>
        public BrowseHierarchiesProxy(BrowseHierarchiesChannelProxy innerProxy)
            : base(innerProxy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">
        /// Name of the endpoint configuration in the app.config.
        /// </param>
        /// <param name="sharedKeySelector">
        /// This is the shared secret for the ASB secured registration service, usually the computer name. 
        /// Or it could be the 512-bit shared key used by the AES 128-bit cbc encrypt/decrypt cryptography.
        /// The length of the shared key needs to be 8 for DES and at least 64 hex digits for the AES or The Dojo proprietary encrypt/decrypt cryptography options.
        /// </param>
        /// <param name="sharedKeySelectorType">
        /// Defines what to do with the shared secret. If SharedSecret then use it as the ASB secured registration service shared secret.
        /// If DES|Aes128|Aes192|Aes256|Dojo then use the shared secret as a 512-bit shared key used by the cryptography.
        /// Defaults to SharedSecret
        /// </param>
        /// <param name="cryptographicConfiguration">
        /// This object is the cryptographic configuration on the registered endpoints if null the default is used.
        /// </param>
        public BrowseHierarchiesProxy(string endpointConfigurationName, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
            : base(typeof(BrowseHierarchiesChannelProxy), endpointConfigurationName, sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class for v3, overriding the endpoint
        /// configuration from the configuration file.
        /// </summary>
        /// <param name="endpointConfigurationName">
        /// Name of the endpoint configuration in the app.config.
        /// </param>
        /// <param name="remoteAddress">
        /// The remote Address.
        /// </param>
        /// <param name="sharedKeySelector">
        /// This is the shared secret for the ASB secured registration service, usually the computer name. 
        /// Or it could be the 512-bit shared key used by the AES 128-bit cbc encrypt/decrypt cryptography.
        /// The length of the shared key needs to be 8 for DES and at least 64 hex digits for the AES or The Dojo proprietary encrypt/decrypt cryptography options.
        /// </param>
        /// <param name="sharedKeySelectorType">
        /// Defines what to do with the shared secret. If SharedSecret then use it as the ASB secured registration service shared secret.
        /// If DES|Aes128|Aes192|Aes256|Dojo then use the shared secret as a 512-bit shared key used by the cryptography.
        /// Defaults to SharedSecret
        /// </param>
        /// <param name="cryptographicConfiguration">
        /// This object is the cryptographic configuration on the registered endpoints if null the default is used.
        /// </param>
        public BrowseHierarchiesProxy(string endpointConfigurationName, string remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
            : base(typeof(BrowseHierarchiesChannelProxy), endpointConfigurationName, remoteAddress, sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class for v3, overriding the endpoint
        /// configuration from the configuration file.
        /// </summary>
        /// <param name="endpointConfigurationName">
        /// Name of the endpoint configuration in the app.config.
        /// </param>
        /// <param name="remoteAddress">
        /// The remote Address.
        /// </param>
        /// <param name="sharedKeySelector">
        /// This is the shared secret for the ASB secured registration service, usually the computer name. 
        /// Or it could be the 512-bit shared key used by the AES 128-bit cbc encrypt/decrypt cryptography.
        /// The length of the shared key needs to be 8 for DES and at least 64 hex digits for the AES or The Dojo proprietary encrypt/decrypt cryptography options.
        /// </param>
        /// <param name="sharedKeySelectorType">
        /// Defines what to do with the shared secret. If SharedSecret then use it as the ASB secured registration service shared secret.
        /// If DES|Aes128|Aes192|Aes256|Dojo then use the shared secret as a 512-bit shared key used by the cryptography.
        /// Defaults to SharedSecret
        /// </param>
        /// <param name="cryptographicConfiguration">
        /// This object is the cryptographic configuration on the registered endpoints if null the default is used.
        /// </param>
        public BrowseHierarchiesProxy(string endpointConfigurationName, EndpointAddress remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
            : base(typeof(BrowseHierarchiesChannelProxy), endpointConfigurationName, remoteAddress, sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseHierarchiesProxy"/> class.
        /// </summary>
        /// <param name="binding">
        /// The binding
        /// </param>
        /// <param name="remoteAddress">
        /// The remote Address. 
        /// </param>
        /// <param name="sharedKeySelector">
        /// This is the shared secret for the ASB secured registration service, usually the computer name. 
        /// Or it could be the 512-bit shared key used by the AES 128-bit cbc encrypt/decrypt cryptography.
        /// The length of the shared key needs to be 8 for DES and at least 64 hex digits for the AES or The Dojo proprietary encrypt/decrypt cryptography options.
        /// </param>
        /// <param name="sharedKeySelectorType">
        /// Defines what to do with the shared secret. If SharedSecret then use it as the ASB secured registration service shared secret.
        /// If DES|Aes128|Aes192|Aes256|Dojo then use the shared secret as a 512-bit shared key used by the cryptography.
        /// Defaults to SharedSecret
        /// </param>
        /// <param name="cryptographicConfiguration">
        /// This object is the cryptographic configuration on the registered endpoints if null the default is used.
        /// </param>
        public BrowseHierarchiesProxy(Binding binding, EndpointAddress remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
            : base(typeof(BrowseHierarchiesChannelProxy), binding, remoteAddress, sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration)
        {
        }

        /// <summary>
        /// Gets the v1 inner proxy.
        /// </summary>
        /// <value>
        /// The v1 inner proxy.
        /// </value>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common.ASBIBrowseChannelProxy V1InnerProxy
        {
            // The three version accessors read the same field with an "as" cast, so at most one of
            // them is non-null; which one decides every dispatch below.
            get
            {
                return innerProxyField as SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common.ASBIBrowseChannelProxy;
            }
        }

        /// <summary>
        /// Gets the v2 inner proxy.
        /// </summary>
        /// <value>
        /// The v2 inner proxy.
        /// </value>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Common.BrowseHierarchiesChannelProxy V2InnerProxy
        {
            get
            {
                return innerProxyField as SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Common.BrowseHierarchiesChannelProxy;
            }
        }

        /// <summary>
        /// Gets the V3 inner proxy.
        /// </summary>
        /// <value>
        /// The V3 inner proxy.
        /// </value>
        public BrowseHierarchiesChannelProxy V3InnerProxy
        {
            // Checked first in every method, so a channel that is a V3 proxy is never treated as
            // an older one even if the older types were related.
            get
            {
                return innerProxyField as BrowseHierarchiesChannelProxy;
            }
        }

        /// <summary>Gets a collection of all the available relationships.</summary>
        /// <param name="relationships">List of available relationships.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships)
        {
            // Results are gathered by concatenation into a fresh result so the shape of the
            // returned object is the same whichever channel version answered.
            var result = ArchestrAResult.Create();
            // Null is the output when the call throws before assignment; for V1 and V2 it is
            // whatever the conversion yields for the returned collection.
            relationships = null;

            if (V3InnerProxy != null)
            {
                ArchestraRelationshipCollection tempRelationships;
                result.Concatenate(this.V3InnerProxy.GetRelationships(out tempRelationships));
                relationships = tempRelationships;
            }
            else if (this.V2InnerProxy != null)
            {
                Browse.V2.Contracts.ArchestraRelationshipCollection tempRelationships;
                // The older result and the older collection are converted separately: the status
                // goes through one ConvertToV3 overload and the payload through another.
                result.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.GetRelationships(out tempRelationships)));
                relationships = NamespaceConversions.ConvertToV3(tempRelationships);
            }
            else if (this.V1InnerProxy != null)
            {
                Browse.V1.Contracts.ArchestraRelationshipCollection tempRelationships;
                result.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.GetRelationships(out tempRelationships)));
                relationships = NamespaceConversions.ConvertToV3(tempRelationships);
            }
            else
            {
                // Reached only when no inner channel of any known version was set up; unlike the
                // unsupported-operation cases this throws instead of returning a failed result.
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return result;
        }

        /// <summary>Gets a collection of all the available relationships.</summary>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method. </param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginGetRelationships(AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                // Begin methods pass the caller's callback and state straight through, so the
                // matching End method must be called on this same proxy so it picks the same
                // channel version.
                asyncResult = this.V3InnerProxy.BeginGetRelationships(callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginGetRelationships(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginGetRelationships(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginGetRelationships(System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding Consumers.BaseClasses.Common.(v1: WindowsUser|Anonymous)[IBrowse|IData]ChannelProxy.BeginGetRelationships() call. </param>
        /// <param name="relationships">List of available relationships.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetRelationships(IAsyncResult result, out ArchestraRelationshipCollection relationships)
        {
            var archestraResult = ArchestrAResult.Create();
            relationships = null;

            if (V3InnerProxy != null)
            {
                ArchestraRelationshipCollection tempRelationships;
                // The IAsyncResult must come from the Begin call on the same channel version; the
                // version is chosen again here from the current inner proxy, not from the result.
                archestraResult.Concatenate(this.V3InnerProxy.EndGetRelationships(result, out tempRelationships));
                relationships = tempRelationships;
            }
            else if (this.V2InnerProxy != null)
            {
                Browse.V2.Contracts.ArchestraRelationshipCollection tempRelationships;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndGetRelationships(result, out tempRelationships)));
                relationships = NamespaceConversions.ConvertToV3(tempRelationships);
            }
            else if (this.V1InnerProxy != null)
            {
                Browse.V1.Contracts.ArchestraRelationshipCollection tempRelationships;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndGetRelationships(result, out tempRelationships)));
                relationships = NamespaceConversions.ConvertToV3(tempRelationships);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Performs a basic Browse operation for nodes. </summary>
        /// <param name="nodesToBrowse">The node(s) associated with the browse operation(s). It is possible to perform multiple browse operations at once, where only one node per operation is allowed.</param>
        /// <param name="maxResult">The maximum number of relationships to be returned per browse operation. A value of 0 means that the server should limit the number of returned results in an implementation specific manner. A value greater than one can be used if the server should send back all available results without applying an arbitrary limit.</param>
        /// <param name="fillUserData">Include user data (%UserDefinedAttributes%) in the result set.</param>
        /// <param name="allDescendents">TRUE if browse should return all descendents from the requested node. If FALSE the hierarchy will expand one node at a time. Defaults to FALSE. Used by the Quick Client to display a node hierarchy tree when browsing.</param>
        /// <param name="browseResult">The browse result.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure. </returns>
        public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult)
        {
            var archestraResult = ArchestrAResult.Create();
            browseResult = null;

            if (V3InnerProxy != null)
            {
                ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(this.V3InnerProxy.Browse(nodesToBrowse, maxResult, fillUserData, allDescendents, out tempBrowseResult));
                browseResult = tempBrowseResult;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestraBrowseResult tempBrowseResult;
                // The request node is converted down to the older contract before sending and the
                // result converted up afterwards, so callers only ever handle V3 types.
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                                                this.V2InnerProxy.Browse(NamespaceConversions.ConvertToV2(nodesToBrowse), maxResult, fillUserData, allDescendents, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                                                this.V1InnerProxy.Browse(NamespaceConversions.ConvertToV1(nodesToBrowse), maxResult, fillUserData, allDescendents, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Performs a basic Browse operation for nodes. </summary>
        /// <param name="nodesToBrowse">The node(s) associated with the browse operation(s). It is possible to perform multiple browse operations at once, where only one node per operation is allowed.</param>
        /// <param name="maxResult">The maximum number of relationships to be returned per browse operation. A value of 0 means that the server should limit the number of returned results in an implementation specific manner. A value greater than one can be used if the server should send back all available results without applying an arbitrary limit.</param>
        /// <param name="fillUserData">Include user data (%UserDefinedAttributes%) in the result set.</param>
        /// <param name="allDescendents">TRUE if browse should return all descendents from the requested node. If FALSE the hierarchy will expand one node at a time. Defaults to FALSE. Used by the Quick Client to display a node hierarchy tree when browsing.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method. </param>
        /// <returns>An System.IAsyncResult indicating the success or failure. </returns>
        public IAsyncResult BeginBrowse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginBrowse(nodesToBrowse, maxResult, fillUserData, allDescendents, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                // Only the node argument needs conversion; the numeric and flag arguments share
                // the same types across versions.
                asyncResult = this.V2InnerProxy.BeginBrowse(NamespaceConversions.ConvertToV2(nodesToBrowse), maxResult, fillUserData, allDescendents, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginBrowse(NamespaceConversions.ConvertToV1(nodesToBrowse), maxResult, fillUserData, allDescendents, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginBrowse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.Browse.V2.Contracts.ArchestraBrowseOperation,System.UInt16,System.Boolean,System.Boolean,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding Consumers.BaseClasses.Common.(v1: WindowsUser|Anonymous)[IBrowse|IData]ChannelProxy.BeginBrowse() call. </param>
        /// <param name="browseResult">If successful, returns the result of browse.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure. </returns>
        public ArchestrAResult EndBrowse(IAsyncResult result, out ArchestraBrowseResult browseResult)
        {
            var archestraResult = ArchestrAResult.Create();
            browseResult = null;

            if (V3InnerProxy != null)
            {
                ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(this.V3InnerProxy.EndBrowse(result, out tempBrowseResult));
                browseResult = tempBrowseResult;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndBrowse(result, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndBrowse(result, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets additional results of a previous browse operation.</summary>
        /// <param name="continuationPoint">A continuation point that identifies the browse operation for which additional results should be retrieved.</param>
        /// <param name="maxResult">The maximum number of Browse results to be returned. A value of 0 means that the server should limit the number of returned results in an implementation specific manner. </param>
        /// <param name="browseResult">The browse result.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult BrowseNext(UInt64 continuationPoint, UInt16 maxResult, out ArchestraBrowseResult browseResult)
        {
            var archestraResult = ArchestrAResult.Create();
            browseResult = null;

            if (V3InnerProxy != null)
            {
                ArchestraBrowseResult tempBrowseResult;
                // The continuation point is a plain number passed unchanged to every version, so
                // it must come from a browse done through the same channel version.
                archestraResult.Concatenate(this.V3InnerProxy.BrowseNext(continuationPoint, maxResult, out tempBrowseResult));
                browseResult = tempBrowseResult;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                    this.V2InnerProxy.BrowseNext(continuationPoint, maxResult, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                    this.V1InnerProxy.BrowseNext(continuationPoint, maxResult, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets additional results of a previous browse operation.</summary>
        /// <param name="continuationPoint">A continuation point that identifies the browse operation for which additional results should be retrieved.</param>
        /// <param name="maxResult">The maximum number of Browse results to be returned. A value of 0 means that the server should limit the number of returned results in an implementation specific manner. </param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method. </param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginBrowseNext(UInt64 continuationPoint, UInt16 maxResult, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginBrowseNext(continuationPoint, maxResult, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginBrowseNext(continuationPoint, maxResult, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginBrowseNext(continuationPoint, maxResult, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginBrowseNext(System.UInt64,System.UInt16,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding Consumers.BaseClasses.Common.(v1: WindowsUser|Anonymous)[IBrowse|IData]ChannelProxy.BeginBrowseNext() call. </param>
        /// <param name="browseResult">The browse result.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndBrowseNext(IAsyncResult result, out ArchestraBrowseResult browseResult)
        {
            var archestraResult = ArchestrAResult.Create();
            browseResult = null;

            if (V3InnerProxy != null)
            {
                ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(this.V3InnerProxy.EndBrowseNext(result, out tempBrowseResult));
                browseResult = tempBrowseResult;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndBrowseNext(result, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult tempBrowseResult;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndBrowseNext(result, out tempBrowseResult)));
                browseResult = NamespaceConversions.ConvertToV3(tempBrowseResult);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the details about the nodes.</summary>
        /// <param name="nodeID">The unique identifier of the nodes.</param>
        /// <param name="fillUserData">Include user data(UserDefinedAttributes) as part of the result set?  True - to include user data in the result set.</param>
        /// <param name="entity">If successful, the detail about the node(s).</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity)
        {
            var archestraResult = ArchestrAResult.Create();
            entity = null;

            if (V3InnerProxy != null)
            {
                ArchestrAEntityCollection tempEntity;
                // Node ids are a shared collection type, so they go to older channels without
                // conversion; only the returned entities are converted.
                archestraResult.Concatenate(this.V3InnerProxy.GetNodeDetail(nodeID, fillUserData, out tempEntity));
                entity = tempEntity;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(
                    NamespaceConversions.ConvertToV3(this.V2InnerProxy.GetNodeDetail(nodeID, fillUserData, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(
                    NamespaceConversions.ConvertToV3(this.V1InnerProxy.GetNodeDetail(nodeID, fillUserData, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the details about the nodes.</summary>
        /// <param name="nodeID">The unique identifier of the nodes.</param>
        /// <param name="fillUserData">Include user data(UserDefinedAttributes) as part of the result set? True - to include user data in the result set.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method. </param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginGetNodeDetail(UInt64Collection nodeID, bool fillUserData, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetNodeDetail(nodeID, fillUserData, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginGetNodeDetail(nodeID, fillUserData, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginGetNodeDetail(nodeID, fillUserData, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.UInt64Collection,System.Boolean,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.UInt64Collection,System.Boolean,System.AsyncCallback,System.Object) call.</param>
        /// <param name="entity">If successful, the detail about the node(s).</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetNodeDetail(IAsyncResult result, out ArchestrAEntityCollection entity)
        {
            var archestraResult = ArchestrAResult.Create();
            entity = null;

            if (V3InnerProxy != null)
            {
                ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(this.V3InnerProxy.EndGetNodeDetail(result, out tempEntity));
                entity = tempEntity;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndGetNodeDetail(result, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndGetNodeDetail(result, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Adds a Browse Filter to the Node Browse service, which uses criteria to filter the results later retrieved by GetChangedNodes</summary>
        /// <param name="filters">One or more filters</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.AddBrowseFilter(filters));
            }
            else if (this.V2InnerProxy != null)
            {
                // Filters are converted down for the request, and the returned status converted
                // back to V3.
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.AddBrowseFilter(NamespaceConversions.ConvertToV2(filters))));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.AddBrowseFilter(NamespaceConversions.ConvertToV1(filters))));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Adds a Browse Filter to the Node Browse service, which uses criteria to filter the results later retrieved by GetChangedNodes</summary>
        /// <param name="filters">One or more filters</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginAddBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginAddBrowseFilter(filters, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginAddBrowseFilter(NamespaceConversions.ConvertToV2(filters), callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginAddBrowseFilter(NamespaceConversions.ConvertToV1(filters), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.[Browse|Data].V2.Contracts.BrowseFilterCollection,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.[Browse|Data].V2.Contracts.BrowseFilterCollection,System.AsyncCallback,System.Object) call.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndAddBrowseFilter(IAsyncResult result)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.EndAddBrowseFilter(result));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndAddBrowseFilter(result)));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndAddBrowseFilter(result)));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Deletes one or more Browse Filters from the Node Browse service</summary>
        /// <param name="filters">One or more filters</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.DeleteBrowseFilter(filters));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.DeleteBrowseFilter(NamespaceConversions.ConvertToV2(filters))));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.DeleteBrowseFilter(NamespaceConversions.ConvertToV1(filters))));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Deletes one or more Browse Filters from the Node Browse service</summary>
        /// <param name="filters">One or more filters</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginDeleteBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginDeleteBrowseFilter(filters, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginDeleteBrowseFilter(NamespaceConversions.ConvertToV2(filters), callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginDeleteBrowseFilter(NamespaceConversions.ConvertToV1(filters), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.Browse.V2.Contracts.BrowseFilterCollection,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData]ChannelProxy.BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.Browse.V2.Contracts.BrowseFilterCollection,System.AsyncCallback,System.Object) call.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndDeleteBrowseFilter(IAsyncResult result)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.EndDeleteBrowseFilter(result));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndDeleteBrowseFilter(result)));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndDeleteBrowseFilter(result)));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the Browse Filters registered by the current client</summary>
        /// <param name="filters">One or more filters</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters)
        {
            var archestraResult = ArchestrAResult.Create();
            filters = null;

            if (V3InnerProxy != null)
            {
                BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(this.V3InnerProxy.GetBrowseFilters(out tempFilters));
                filters = tempFilters;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.GetBrowseFilters(out tempFilters)));
                filters = NamespaceConversions.ConvertToV3(tempFilters);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.GetBrowseFilters(out tempFilters)));
                filters = NamespaceConversions.ConvertToV3(tempFilters);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the Browse Filters registered by the current client</summary>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginGetBrowseFilters(AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetBrowseFilters(callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginGetBrowseFilters(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginGetBrowseFilters(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser | Anonymous) [IBrowse|IData] ChannelProxy.BeginGetBrowseFilters(System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser | Anonymous) [IBrowse|IData] ChannelProxy.BeginGetBrowseFilters(System.AsyncCallback,System.Object) call.</param>
        /// <param name="filters">One or more filters</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetBrowseFilters(IAsyncResult result, out BrowseFilterCollection filters)
        {
            var archestraResult = ArchestrAResult.Create();
            filters = null;

            if (V3InnerProxy != null)
            {
                BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(this.V3InnerProxy.EndGetBrowseFilters(result, out tempFilters));
                filters = tempFilters;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndGetBrowseFilters(result, out tempFilters)));
                filters = NamespaceConversions.ConvertToV3(tempFilters);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection tempFilters;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndGetBrowseFilters(result, out tempFilters)));
                filters = NamespaceConversions.ConvertToV3(tempFilters);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Selects a Browse Filter to filter the results supplied in GetChangedNodes</summary>
        /// <param name="filter">The filter</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult SelectBrowseFilter(BrowseFilter filter)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                // A single filter, not a collection, is converted for older channels here.
                archestraResult.Concatenate(this.V3InnerProxy.SelectBrowseFilter(filter));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.SelectBrowseFilter(NamespaceConversions.ConvertToV2(filter))));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.SelectBrowseFilter(NamespaceConversions.ConvertToV1(filter))));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Selects a Browse Filter to filter the results supplied in GetChangedNodes</summary>
        /// <param name="filter">The filter</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginSelectBrowseFilter(BrowseFilter filter, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginSelectBrowseFilter(filter, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginSelectBrowseFilter(NamespaceConversions.ConvertToV2(filter), callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginSelectBrowseFilter(NamespaceConversions.ConvertToV1(filter), callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.Browse.V2.Contracts.BrowseFilter,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.Browse.V2.Contracts.BrowseFilter,System.AsyncCallback,System.Object) call.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndSelectBrowseFilter(IAsyncResult result)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.EndSelectBrowseFilter(result));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndSelectBrowseFilter(result)));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndSelectBrowseFilter(result)));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets details about the requested attribute.</summary>
        /// <param name="attributeFullName">The attribute full name to retrieve the details for.</param>
        /// <param name="attribute">If successful, the details about the requested attribute.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute)
        {
            var archestraResult = ArchestrAResult.Create();
            attribute = null;

            if (V3InnerProxy != null)
            {
                ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(this.V3InnerProxy.GetAttributeDetail(attributeFullName, out tempAttribute));
                attribute = tempAttribute;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.GetAttributeDetail(attributeFullName, out tempAttribute)));
                attribute = NamespaceConversions.ConvertToV3(tempAttribute);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.GetAttributeDetail(attributeFullName, out tempAttribute)));
                attribute = NamespaceConversions.ConvertToV3(tempAttribute);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets details about the requested attribute.</summary>
        /// <param name="attributeFullName">The attribute full name to retrieve the details for.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginGetAttributeDetail(string attributeFullName, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetAttributeDetail(attributeFullName, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginGetAttributeDetail(attributeFullName, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginGetAttributeDetail(attributeFullName, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginGetAttributeDetail(System.String, System.AsyncCallback, System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding Windows[IBrowse |IData]ChannelProxy.BeginGetAttributeDetail() call.</param>
        /// <param name="attribute">If successful, the details about the requested attribute.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetAttributeDetail(IAsyncResult result, out ArchestrAAttribute attribute)
        {
            var archestraResult = ArchestrAResult.Create();
            attribute = null;

            if (V3InnerProxy != null)
            {
                ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(this.V3InnerProxy.EndGetAttributeDetail(result, out tempAttribute));
                attribute = tempAttribute;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndGetAttributeDetail(result, out tempAttribute)));
                attribute = NamespaceConversions.ConvertToV3(tempAttribute);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttribute tempAttribute;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndGetAttributeDetail(result, out tempAttribute)));
                attribute = NamespaceConversions.ConvertToV3(tempAttribute);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the details about the nodes.</summary>
        /// <param name="nodeUniqueID">The unique identifier of the nodes.</param>
        /// <param name="fillUserData">Include user data(UserDefinedAttributes) as part of the result set? True - to include user data in the result set.</param>
        /// <param name="entity">If successful, the detail about the node(s).</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity)
        {
            var archestraResult = ArchestrAResult.Create();
            entity = null;

            if (V3InnerProxy != null)
            {
                ArchestrAEntityCollection tempEntity;
                // Unlike GetNodeDetail, the node collection here is a versioned contract and is
                // converted before being sent to older channels.
                archestraResult.Concatenate(this.V3InnerProxy.GetNodeDetailEx(nodeUniqueID, fillUserData, out tempEntity));
                entity = tempEntity;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                    this.V2InnerProxy.GetNodeDetailEx(NamespaceConversions.ConvertToV2(nodeUniqueID), fillUserData, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(
                    this.V1InnerProxy.GetNodeDetailEx(NamespaceConversions.ConvertToV1(nodeUniqueID), fillUserData, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Gets the details about the nodes.</summary>
        /// <param name="nodeUniqueID">The unique identifier of the nodes.</param>
        /// <param name="fillUserData">Include user data(UserDefinedAttributes) as part of the result set? True - to include user data in the result set.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method. </param>
        /// <returns>An System.IAsyncResult indicating the success or failure. </returns>
        public IAsyncResult BeginGetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (this.V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetNodeDetailEx(nodeUniqueID, fillUserData, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = this.V2InnerProxy.BeginGetNodeDetailEx(NamespaceConversions.ConvertToV2(nodeUniqueID), fillUserData, callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = this.V1InnerProxy.BeginGetNodeDetailEx(NamespaceConversions.ConvertToV1(nodeUniqueID), fillUserData, callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v2: WindowsUser|Anonymous) [Browse|Data] ChannelProxy.(v1: BeginGetNodeDetailEx) (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.BaseClasses.V2.(v1: WindowsUser|Anonymous) [Browse|Data].V2.Contracts.ArchestraBrowseNodeCollection,System.Boolean,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding Windows[IData|IBrowse]ChannelProxy.BeginGetNodeDetailEx call.</param>
        /// <param name="entity">If successful, the detail about the node(s).</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetNodeDetailEx(IAsyncResult result, out ArchestrAEntityCollection entity)
        {
            var archestraResult = ArchestrAResult.Create();
            entity = null;

            if (V3InnerProxy != null)
            {
                ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(this.V3InnerProxy.EndGetNodeDetailEx(result, out tempEntity));
                entity = tempEntity;
            }
            else if (this.V2InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndGetNodeDetailEx(result, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else if (this.V1InnerProxy != null)
            {
                SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection tempEntity;
                archestraResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndGetNodeDetailEx(result, out tempEntity)));
                entity = NamespaceConversions.ConvertToV3(tempEntity);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>During DNS Failover scenario, the archestra object server node that the client is connected to is going to be taken offline, client need to call this method so that the server node knows that it can be taken offline</summary>
        /// <param name="securityToken">The security token being used.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult ActivateSession(string securityToken)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.ActivateSession(securityToken));
            }
            else if (this.V2InnerProxy != null)
            {
                // Older service versions have no session activation, so the call returns a failed
                // result with a message rather than throwing; only a missing channel throws.
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>During DNS Failover scenario, the archestra object server node that the client is connected to is going to be taken offline, client need to call this method so that the server node knows that it can be taken offline</summary>
        /// <param name="securityToken">The security token being used.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginActivateSession(string securityToken, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginActivateSession(securityToken, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                // Older channels get a placeholder async result so the Begin/End pattern still
                // completes; the matching End method then reports the operation as unavailable
                // instead of touching the placeholder.
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginActivateSession(System.String,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginActivateSession(System.String,System.AsyncCallback,System.Object) call.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndActivateSession(IAsyncResult result)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.EndActivateSession(result));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>GetTotalCount method to get the total count of entity for a filter</summary>
        /// <param name="filterId">Guid identifier of the filter</param>
        /// <param name="totalCount">Total Entity count</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount)
        {
            var archestraResult = ArchestrAResult.Create();
            // Zero is returned as the count both for older channels and when the V3 call is not
            // reached.
            totalCount = 0;

            if (V3InnerProxy != null)
            {
                uint tempTotalCount;
                archestraResult.Concatenate(this.V3InnerProxy.GetTotalCount(filterId, out tempTotalCount));
                totalCount = tempTotalCount;
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>GetTotalCount method to get the total count of entity for a filter</summary>
        /// <param name="filterId">Guid identifier of the filter</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginGetTotalCount(Guid filterId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetTotalCount(filterId, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                // Filter counting exists only on V3, so older channels get the placeholder result
                // and an error from EndGetTotalCount.
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginGetTotalCount(System.Guid,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginGetTotalCount(System.Guid,System.AsyncCallback,System.Object) call.</param>
        /// <param name="totalCount">Total Entity count</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetTotalCount(IAsyncResult result, out uint totalCount)
        {
            var archestraResult = ArchestrAResult.Create();
            totalCount = 0;

            if (V3InnerProxy != null)
            {
                uint tempTotalCount;
                archestraResult.Concatenate(this.V3InnerProxy.EndGetTotalCount(result, out tempTotalCount));
                totalCount = tempTotalCount;
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>DataHub for registers a filter. If there are one or more CREFs, we perform an INNER JOIN with the GalaxyRelationship table.
        /// For now the underlying query is:
        /// SELECT [%UniqueID%]
        /// FROM (*) g
        /// WHERE NOT (%HostName% IS NULL AND %GalaxyRunningFlag% = 0)
        /// ORDER BY %TagName, %HostName%, %EngineName%
        /// The caller is responsible for supplying a valid Filter Criteria with which to Parse this query. Only queries of the form
        /// WHERE g.%SomeField% LIKE SomeValue or
        /// WHERE g.%SomeField% = SomeValue or
        /// WHERE g.%SomeFIeld% != SomeValue are allowed.
        /// SQL Injection is no worry as the DCWS makes parameter substitution.</summary>
        /// <param name="filterId">Passed by reference.  Pass NULL if no filter exists, the new filterId is returned.</param>
        /// <param name="sortOrder">The list of properties in the order by sort by clause that specifies how to sort the results of this filter.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="propertiesToInclude">The list of properties to include in the filtered entities. A not found property will result in an HRESULT error.</param>
        /// <param name="maxResults">The maximum number of rows to return, 0 means all</param>
        /// <param name="suggestedPollInterval">How often to perform a query on the filter.</param>
        /// <param name="filterCriteria">Contains the where clause constructs of the query.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="cursorCriteria">Contains the where clause constructs of the query.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="rowNumber">The row number.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                // The ref argument is copied to a local because a ref parameter cannot be passed
                // straight on as a ref through the inner call and still be assigned back under the
                // proxy's own name; the caller's id changes only after the V3 call returns.
                Guid tempFilterId = filterId;
                archestraResult.Concatenate(this.V3InnerProxy.RegisterFilter(ref tempFilterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber));
                filterId = tempFilterId;
            }
            else if (this.V2InnerProxy != null)
            {
                // Filter registration exists only on V3; filterId is left as the caller passed it
                // for older channels.
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>DataHub for registers a filter. If there are one or more CREFs, we perform an INNER JOIN with the GalaxyRelationship table.
        /// For now the underlying query is:
        /// SELECT [%UniqueID%]
        /// FROM (*) g
        /// WHERE NOT (%HostName% IS NULL AND %GalaxyRunningFlag% = 0)
        /// ORDER BY %TagName, %HostName%, %EngineName%
        /// The caller is responsible for supplying a valid filter criteria with which to parse this query. Only queries of the form
        /// WHERE g.%SomeField% LIKE SomeValue or
        /// WHERE g.%SomeField% = SomeValue or
        /// WHERE g.%SomeFIeld% != SomeValue are allowed.  
        /// SQL Injection is no worry as the DCWS makes parameter substitution.</summary>
        /// <param name="filterId">Pass an empty id if no filter exists.</param>
        /// <param name="sortOrder">The list of properties in the order by sort by clause that specifies how to sort the results of this filter.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="propertiesToInclude">The list of properties to include in the filtered entities. A not found property will result in an HRESULT error.</param>
        /// <param name="maxResults">The maximum number of rows to return, 0 means all</param>
        /// <param name="suggestedPollInterval">How often to perform a query on the filter.</param>
        /// <param name="filterCriteria">Contains the where clause constructs of the query.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="cursorCriteria">Contains the where clause constructs of the query.  A not found property will result in an HRESULT error; also an attribute cannot be intrinsic and signed.</param>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginRegisterFilter(Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (V3InnerProxy != null)
            {
                // The async variant takes the filter id by value; the registered id comes back
                // through EndRegisterFilter.
                asyncResult = this.V3InnerProxy.BeginRegisterFilter(filterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginRegisterFilter(System.Guid,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortPropertyCollection,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection,System.UInt32,System.TimeSpan,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression,System.UInt32,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginRegisterFilter(System.Guid,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortPropertyCollection,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection,System.UInt32,System.TimeSpan,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression,SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression,System.UInt32,System.AsyncCallback,System.Object) call.</param>
        /// <param name="filterId">The filter id that was registered.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndRegisterFilter(IAsyncResult result, out Guid filterId)
        {
            var archestraResult = ArchestrAResult.Create();
            // Guid.Empty is the value callers see whenever the V3 channel is absent or the call
            // fails before assigning the id.
            filterId = Guid.Empty;

            if (V3InnerProxy != null)
            {
                Guid tempFilterId;
                archestraResult.Concatenate(this.V3InnerProxy.EndRegisterFilter(result, out tempFilterId));
                filterId = tempFilterId;
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Unregisters a client filter.</summary>
        /// <param name="filterId">Filter Id</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult UnregisterFilter(Guid filterId)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                // Unregistering is V3 only; older channels report the operation as unavailable.
                archestraResult.Concatenate(this.V3InnerProxy.UnregisterFilter(filterId));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>Unregisters a client filter.</summary>
        /// <param name="filterId">Filter Id</param>
        /// <param name="callback">callback, the component calls this method when the asynchronous operation has completed.  The call is made on the application's synchronization context, if it has one.</param>
        /// <param name="asyncState">optional arguments for this method.</param>
        /// <returns>An System.IAsyncResult indicating the success or failure.</returns>
        public IAsyncResult BeginUnregisterFilter(Guid filterId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginUnregisterFilter(filterId, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginUnregisterFilter(System.Guid,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginUnregisterFilter(System.Guid,System.AsyncCallback,System.Object) call.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndUnregisterFilter(IAsyncResult result)
        {
            var archestraResult = ArchestrAResult.Create();

            if (V3InnerProxy != null)
            {
                archestraResult.Concatenate(this.V3InnerProxy.EndUnregisterFilter(result));
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>
        /// The first subscribed client supplies the input, the remaining subscribers the output.  The second entity collection is the union of input and newly registered filter, additions were performed on the input set, removes deleted from the input, then additions added to the input.  The collections are either EntityInfo or StringInfo which contains a UniqueID and ChangeData propertyset.          
        /// </summary>
        /// <param name="filterId">
        /// The filter id. 
        /// </param>
        /// <param name="isInitialResult">
        /// The is Initial Result.
        /// </param>
        /// <param name="indexOfFirstEntityWithinTotalResults">
        /// The index Of First Entity Within Total Results.
        /// </param>
        /// <param name="totalEntityCount">
        /// The total Entity Count.
        /// </param>
        /// <param name="added">
        /// The added.
        /// </param>
        /// <param name="updated">
        /// The updated.
        /// </param>
        /// <param name="deleted">
        /// The deleted
        /// </param>
        /// <returns>
        /// An <see cref="ArchestrAResult"/> indicating the success or failure.
        /// </returns>
        public ArchestrAResult GetChangedNodes(
            Guid filterId, 
            out bool isInitialResult,
            out uint indexOfFirstEntityWithinTotalResults,
            out uint totalEntityCount,
            out EntityInfoCollection added,
            out EntityInfoCollection updated,
            out StringCollection deleted)
        {
            var archestraResult = ArchestrAResult.Create();
            // Every out value is set to a neutral default first so V1 and V2 callers, which only
            // get an error message, still receive defined outputs.
            isInitialResult = false;
            indexOfFirstEntityWithinTotalResults = 0;
            totalEntityCount = 0;
            added = null;
            updated = null;
            deleted = null;

            if (V3InnerProxy != null)
            {
                bool tempIsInitialResult;
                uint tempIndexOfFirstEntityWithinTotalResults;
                uint tempTotalEntityCount;
                EntityInfoCollection tempAdded;
                EntityInfoCollection tempUpdated;
                StringCollection tempDeleted;
                archestraResult.Concatenate(
                    this.V3InnerProxy.GetChangedNodes(
                        filterId, 
                        out tempIsInitialResult, 
                        out tempIndexOfFirstEntityWithinTotalResults, 
                        out tempTotalEntityCount, 
                        out tempAdded, 
                        out tempUpdated, 
                        out tempDeleted));
                // Outputs are copied from locals only after the inner call returns, so an
                // exception from the channel leaves the caller's variables at the defaults set
                // above.
                isInitialResult = tempIsInitialResult;
                indexOfFirstEntityWithinTotalResults = tempIndexOfFirstEntityWithinTotalResults;
                totalEntityCount = tempTotalEntityCount;
                added = tempAdded;
                updated = tempUpdated;
                deleted = tempDeleted;
            }
            else if (this.V2InnerProxy != null)
            {
                // Change polling is V3 only, so older channels return the defaults above together
                // with an error message.
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }

        /// <summary>
        /// The first subscribed client supplies the input, the remaining subscribers the output.  The second entity collection is the union of input and newly registered filter, additions were performed on the input set, removes deleted from the input, then additions added to the input.  The collections are either EntityInfo or StringInfo which contains a UniqueID and ChangeData propertyset.        
        /// </summary>
        /// <param name="filterId">
        /// The filter id. 
        /// </param>
        /// <param name="callback">
        /// Callback, the component calls this method when the asynchronous operation has completed.
        /// The call is made on the application's synchronization context, if it has one.
        /// </param>
        /// <param name="asyncState">
        /// Optional arguments for this method.
        /// </param>
        /// <returns>
        /// An System.IAsyncResult indicating the success or failure.
        /// </returns>
        public IAsyncResult BeginGetChangedNodes(Guid filterId, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = null;

            if (V3InnerProxy != null)
            {
                asyncResult = this.V3InnerProxy.BeginGetChangedNodes(filterId, callback, asyncState);
            }
            else if (this.V2InnerProxy != null)
            {
                // The placeholder result lets the caller's callback run as for a real call;
                // EndGetChangedNodes then supplies the error.
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else if (this.V1InnerProxy != null)
            {
                asyncResult = new UnsupportOperationAsyncResult(callback, asyncState);
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return asyncResult;
        }

        /// <summary>Ends the asynchronous operation initiated by the System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginGetChangedNodes(System.Guid,System.AsyncCallback,System.Object) method.</summary>
        /// <param name="result">The result generated from the corresponding System.ServiceModel.(v1: WindowsUser|Anonymous) [IBrowse|IData] ChannelProxy.BeginGetChangedNodes(System.Guid,System.AsyncCallback,System.Object) call.</param>
        /// <param name="isInitialResult">The is Initial Result. is this the first result.</param>
        /// <param name="indexOfFirstEntityWithinTotalResults">The index Of First Entity Within Total Results. If 5 rows returned then will specify 5 at the end.</param>
        /// <param name="totalEntityCount">If successful, the total entity count includes rows not returned from this result.</param>
        /// <param name="added">The added.  All entities are represented by UniqueId so only an Id property with the uniqueid would be sent.</param>
        /// <param name="updated">The updated.property that changed, the exact state is not known, only the changed field is flagged.  Along with the UniqueId property.</param>
        /// <param name="deleted">The deleted. UniqueId of deleted entities. List all deleted instances from the object server.</param>
        /// <returns>An <see cref="ArchestrAResult"/> indicating the success or failure.</returns>
        public ArchestrAResult EndGetChangedNodes(
            IAsyncResult result,
            out bool isInitialResult,
            out uint indexOfFirstEntityWithinTotalResults,
            out uint totalEntityCount,
            out EntityInfoCollection added,
            out EntityInfoCollection updated,
            out StringCollection deleted)
        {
            var archestraResult = ArchestrAResult.Create();
            isInitialResult = false;
            indexOfFirstEntityWithinTotalResults = 0;
            totalEntityCount = 0;
            added = null;
            updated = null;
            deleted = null;

            if (V3InnerProxy != null)
            {
                bool tempIsInitialResult;
                uint tempIndexOfFirstEntityWithinTotalResults;
                uint tempTotalEntityCount;
                EntityInfoCollection tempAdded;
                EntityInfoCollection tempUpdated;
                StringCollection tempDeleted;
                archestraResult.Concatenate(
                    this.V3InnerProxy.EndGetChangedNodes(
                        result, 
                        out tempIsInitialResult, 
                        out tempIndexOfFirstEntityWithinTotalResults, 
                        out tempTotalEntityCount, 
                        out tempAdded, 
                        out tempUpdated, 
                        out tempDeleted));
                // Like the synchronous form, outputs are assigned only after the inner End call
                // completes.
                isInitialResult = tempIsInitialResult;
                indexOfFirstEntityWithinTotalResults = tempIndexOfFirstEntityWithinTotalResults;
                totalEntityCount = tempTotalEntityCount;
                added = tempAdded;
                updated = tempUpdated;
                deleted = tempDeleted;
            }
            else if (this.V2InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else if (this.V1InnerProxy != null)
            {
                archestraResult.AddErrorMessage(Resources.ResourceManager.GetString("OperationNotAvailable"));
            }
            else
            {
                throw new ProxyException(Resources.ResourceManager.GetString("NoInnerChannelProxy"));
            }

            return archestraResult;
        }
    }
}
