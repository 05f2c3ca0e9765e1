using NamespaceConversions = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamespaceConversions;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common
{
   /// <summary>
   /// ArchestrA service proxy serves as the base for all release specific v3 service proxies.
   /// </summary>
   [global::System.Diagnostics.DebuggerStepThroughAttribute()]
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
   public abstract class ArchestrAServiceProxyBase : System.IDisposable, global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy 
   {
      /// <summary>
      /// Service proxy instance.
      /// </summary>
      protected object innerProxyField;

      /// <summary>
      /// Returns inner proxy cast for v1 contract interface.
      /// </summary>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V1.Contracts.IArchestrAServiceProxy V1InnerProxy
      {
         get
         {
            // The "as" cast yields null when the inner object does not implement the v1 contract.
            // The methods below rely on that null to pick a protocol version.
            return innerProxyField as global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V1.Contracts.IArchestrAServiceProxy;
         }
      }

      /// <summary>
      /// Returns inner proxy cast for v2 contract interface.
      /// </summary>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V2.Contracts.IArchestrAServiceProxy V2InnerProxy
      {
         get
         {
            // The result is null unless the inner object implements the v2 contract.
            return innerProxyField as global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V2.Contracts.IArchestrAServiceProxy;
         }
      }

      /// <summary>
      /// Returns inner proxy cast for v3 contract interface.
      /// </summary>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy V3InnerProxy
      {
         get
         {
            // Every dispatch below checks this property first, so an inner object that implements
            // several contracts is always driven through v3.
            return innerProxyField as global::SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy;
         }
      }

      /// <summary>
      /// Disallow clients form instanciating the abstract base class.
      /// </summary>
      private ArchestrAServiceProxyBase()
      {
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, string solutionName, string securityToken)
      {
         System.Type[] argTypes = { typeof(string), typeof(string) };
         // GetConstructor returns null when innerProxyType has no public constructor taking
         // exactly (string, string). The Invoke call below then throws NullReferenceException
         // rather than a clearer error.
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         object[] parameters = { solutionName, securityToken };
         // Any exception thrown inside the inner proxy's constructor reaches the caller wrapped in
         // a TargetInvocationException, because the call goes through reflection.
         innerProxyField = constructor.Invoke(parameters);
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxy">The proxy to pass onto the base class.</param>
      public ArchestrAServiceProxyBase(object innerProxy)
      {
         // The object is stored as given and never type-checked. If it implements none of the
         // three contracts, every call on this proxy does nothing and returns its defaults.
         innerProxyField = innerProxy;
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration)
      {
         // The cryptographic configuration is passed through unchanged, so the inner type must
         // accept the v3 CryptographicConfiguration type itself.
         System.Type[] argTypes = { typeof(string), typeof(string), typeof(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration) };
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         object[] parameters = { solutionName, securityToken, cryptographicConfiguration };
         innerProxyField = constructor.Invoke(parameters);
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="endpointConfigurationName">Name of the endpoint configuration.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration)
      {
         // The first three strings are positional, so the inner constructor must expect solution
         // name, security token, then endpoint configuration name.
         System.Type[] argTypes = { typeof(string), typeof(string), typeof(string), typeof(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration) };
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         // The values go in a different order from this constructor's own parameters: solution
         // name and token come first, then the endpoint configuration name. The inner type's
         // constructor must take them in that order.
         object[] parameters = { solutionName, securityToken, endpointConfigurationName, cryptographicConfiguration };
         innerProxyField = constructor.Invoke(parameters);
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="endpointConfigurationName">Name of the endpoint configuration.</param>
      /// <param name="remoteAddress">The remote address.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration)
      {
         System.Type[] argTypes = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration) };
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         // The order here is solution name, token, endpoint configuration name, then remote
         // address, which differs from this constructor's parameter order. The inner type must
         // match this order.
         object[] parameters = { solutionName, securityToken, endpointConfigurationName, remoteAddress, cryptographicConfiguration };
         innerProxyField = constructor.Invoke(parameters);
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="endpointConfigurationName">Name of the endpoint configuration.</param>
      /// <param name="remoteAddress">The remote address.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration)
      {
         System.Type[] argTypes = { typeof(string), typeof(string), typeof(string), typeof(System.ServiceModel.EndpointAddress), typeof(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration) };
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         // The EndpointAddress sits fourth in both argTypes and parameters, so the inner type
         // needs a constructor shaped (string, string, string, EndpointAddress,
         // CryptographicConfiguration).
         object[] parameters = { solutionName, securityToken, endpointConfigurationName, remoteAddress, cryptographicConfiguration };
         innerProxyField = constructor.Invoke(parameters);
      }

      /// <summary>
      /// Constructor to use when creating the explicit proxy classes.
      /// </summary>
      /// <param name="innerProxyType">The type of the proxt to create.</param>
      /// <param name="binding">The binding type.</param>
      /// <param name="remoteAddress">The remote address.</param>
      /// <param name="solutionName">The solution name.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      public ArchestrAServiceProxyBase(System.Type innerProxyType, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration)
      {
         System.Type[] argTypes = { typeof(string), typeof(string), typeof(System.ServiceModel.Channels.Binding), typeof(System.ServiceModel.EndpointAddress), typeof(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration) };
         System.Reflection.ConstructorInfo constructor = innerProxyType.GetConstructor(argTypes);
         // The Binding and EndpointAddress follow the solution name and token, matching the
         // argTypes order above.
         object[] parameters = { solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration };
         innerProxyField = constructor.Invoke(parameters);
      }

      #region IArchestrAServiceProxy

      /// <summary>
      /// Logon overload for V1/V2/V3 functionality - all arguments except cryptographic are null.
      /// </summary>
      /// <param name="connectionId">The connection id.</param>
      /// <param name="solutionName">Name of the solution.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="consumerPublicKey">The consumer's cryptographic public key.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      /// <param name="servicePublicKey">The service's public key.</param>
      /// <param name="serviceAuthenticationData">Service issued authentication data.</param>
      /// <param name="connectionLifetime">The lifetime of the connection every time the connection is maintained by the service.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Connect(System.Guid connectionId, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey consumerPublicKey, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey servicePublicKey, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey outputPublicKey = null;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData outputAuthenticationData = null;
         string outputConnectionLifetime = string.Empty;

         // The versions are tried from newest to oldest. When no contract matches, the result from
         // Create(null) is returned, the key and authentication data stay null, and the lifetime
         // stays empty.
         if (this.V3InnerProxy != null)
         {
            result.Concatenate(this.V3InnerProxy.Connect(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration, out outputPublicKey, out outputAuthenticationData, out outputConnectionLifetime));
         }
         else if (this.V2InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.PublicKey outputV2PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.AuthenticationData outputV2AuthenticationData = null;

            // The v2 contract takes no solution name, security token or cryptographic
            // configuration, so those arguments are dropped on this path. Only the public key is
            // converted down to v2.
            result.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.Connect(connectionId, NamespaceConversions.ConvertToV2(consumerPublicKey), out outputV2PublicKey, out outputV2AuthenticationData, out outputConnectionLifetime)));
            // The out values come back as v2 types and must be converted to v3 before they are
            // handed to the caller.
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV2PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV2AuthenticationData);
         }
         else if (this.V1InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.PublicKey outputV1PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.AuthenticationData outputV1AuthenticationData = null;

            // The v1 path, like v2, drops the solution name, token and cryptographic
            // configuration.
            result.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.Connect(connectionId, NamespaceConversions.ConvertToV1(consumerPublicKey), out outputV1PublicKey, out outputV1AuthenticationData, out outputConnectionLifetime)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV1PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV1AuthenticationData);
         }

         // The out parameters are assigned once, after dispatch. This way they hold the defaults
         // set above when no inner contract matched.
         servicePublicKey = outputPublicKey;
         serviceAuthenticationData = outputAuthenticationData;
         connectionLifetime = outputConnectionLifetime;

         return result;
      }

      /// <summary>
      /// Begins a non-blocking connect call.
      /// </summary>
      /// <param name="connectionId">The connection id.</param>
      /// <param name="solutionName">Name of the solution.</param>
      /// <param name="securityToken">The security token.</param>
      /// <param name="consumerPublicKey">The consumer's cryptographic public key.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginConnect(System.Guid connectionId, string solutionName, string securityToken, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey consumerPublicKey, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         // The same version order must be used in EndConnect. The IAsyncResult from one version's
         // Begin call has to be ended on that same version.
         if (this.V3InnerProxy != null)
         {
            result = this.V3InnerProxy.BeginConnect(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration, callback, asyncState);
         }
         else if (this.V2InnerProxy != null)
         {
            // The solution name, security token and cryptographic configuration are not sent on
            // the v2 path.
            result = this.V2InnerProxy.BeginConnect(connectionId, NamespaceConversions.ConvertToV2(consumerPublicKey), callback, asyncState);
         }
         else if (this.V1InnerProxy != null)
         {
            result = this.V1InnerProxy.BeginConnect(connectionId, NamespaceConversions.ConvertToV1(consumerPublicKey), callback, asyncState);
         }

         // The result is null when the inner object implements none of the contracts, and the
         // callback is never invoked.
         return result;
      }

      /// <summary>
      /// Ends a non-blocking connect call.
      /// </summary>
      /// <param name="result">The async result.</param>
      /// <param name="servicePublicKey">The service's public key.</param>
      /// <param name="serviceAuthenticationData">Service issued authentication data.</param>
      /// <param name="connectionLifetime">The lifetime of the connection when its maintained by the service.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndConnect(System.IAsyncResult result, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey servicePublicKey, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey outputPublicKey = null;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData outputAuthenticationData = null;
         string outputConnectionLifetime = string.Empty;

         // The version chosen here has to match the one BeginConnect used. It does as long as the
         // inner object stays the same between the two calls.
         if (this.V3InnerProxy != null)
         {
            returnResult.Concatenate(this.V3InnerProxy.EndConnect(result, out outputPublicKey, out outputAuthenticationData, out outputConnectionLifetime));
         }
         else if (this.V2InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.PublicKey outputV2PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.AuthenticationData outputV2AuthenticationData = null;

            // The v2 result and out values are converted to v3 so that every path returns the same
            // types.
            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndConnect(result, out outputV2PublicKey, out outputV2AuthenticationData, out outputConnectionLifetime)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV2PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV2AuthenticationData);
         }
         else if (this.V1InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.PublicKey outputV1PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.AuthenticationData outputV1AuthenticationData = null;

            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndConnect(result, out outputV1PublicKey, out outputV1AuthenticationData, out outputConnectionLifetime)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV1PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV1AuthenticationData);
         }

         servicePublicKey = outputPublicKey;
         serviceAuthenticationData = outputAuthenticationData;
         connectionLifetime = outputConnectionLifetime;

         return returnResult;
      }

      /// <summary>
      /// Authenticates the connection.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult AuthenticateMe(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);

         // Only the v3 status is merged into the returned result.
         if (this.V3InnerProxy != null)
         {
            returnResult.Concatenate(this.V3InnerProxy.AuthenticateMe(consumerAuthenticationData));
         }
         else if (this.V2InnerProxy != null)
         {
            // For v2 the call's return value is not merged. The caller gets the status created
            // from null whatever the service answered.
            this.V2InnerProxy.AuthenticateMe(NamespaceConversions.ConvertToV2(consumerAuthenticationData));
         }
         else if (this.V1InnerProxy != null)
         {
            // For v1, as for v2, the returned status does not reflect the service's answer.
            this.V1InnerProxy.AuthenticateMe(NamespaceConversions.ConvertToV1(consumerAuthenticationData));
         }

         return returnResult;
      }

      /// <summary>
      /// Begins a non-blocking authenicate me operation.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginAuthenticateMe(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         if (this.V3InnerProxy != null)
         {
            result = this.V3InnerProxy.BeginAuthenticateMe(consumerAuthenticationData, callback, asyncState);
         }
         else if (this.V2InnerProxy != null)
         {
            result = this.V2InnerProxy.BeginAuthenticateMe(NamespaceConversions.ConvertToV2(consumerAuthenticationData), callback, asyncState);
         }
         else if (this.V1InnerProxy != null)
         {
            result = this.V1InnerProxy.BeginAuthenticateMe(NamespaceConversions.ConvertToV1(consumerAuthenticationData), callback, asyncState);
         }
         return result;
      }

      /// <summary>
      /// Ends a non-blocking authenicate me operation.
      /// </summary>
      /// <param name="result">The async result.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndAuthenticateMe(System.IAsyncResult result)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);

         // Only the v3 outcome is merged. On the v2 and v1 paths the returned status is the one
         // created from null.
         if (this.V3InnerProxy != null)
         {
            returnResult.Concatenate(this.V3InnerProxy.EndAuthenticateMe(result));
         }
         else if (this.V2InnerProxy != null)
         {
            // The v2 return value is not merged into the returned status.
            this.V2InnerProxy.EndAuthenticateMe(result);
         }
         else if (this.V1InnerProxy != null)
         {
            this.V1InnerProxy.EndAuthenticateMe(result);
         }

         return returnResult;
      }

      /// <summary>
      /// Renews the connection associated with consumer provided authentication data and returns a new connection id for the renewed connection.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      /// <param name="newConnectionId">The consumer provided id to associate with the new connection.</param>
      /// <param name="newConsumerPublicKey">The new consumer cryptographic public key.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      /// <param name="newConnectionLifetime">The lifetime of the new connection when its maintained by the service.</param>
      /// <param name="newServicePublicKey">The service's public key.</param>
      /// <param name="newServiceAuthenticationData">Service issued authentication data.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Renew(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newConsumerPublicKey, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newServicePublicKey, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData newServiceAuthenticationData)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         string outputConnectionLifetime = string.Empty;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey outputPublicKey = null;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData outputAuthenticationData = null;

         // The cryptographic configuration reaches only the v3 service. The v2 and v1 Renew calls
         // take no such argument.
         if (this.V3InnerProxy != null)
         {
            returnResult.Concatenate(this.V3InnerProxy.Renew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration, out outputConnectionLifetime, out outputPublicKey, out outputAuthenticationData));
         }
         else if (this.V2InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.PublicKey outputV2PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.AuthenticationData outputV2AuthenticationData = null;

            // Both the authentication data and the new public key are converted down to v2. The
            // lifetime string needs no conversion, so it is written straight into the shared
            // output variable.
            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.Renew(NamespaceConversions.ConvertToV2(consumerAuthenticationData), newConnectionId, NamespaceConversions.ConvertToV2(newConsumerPublicKey), out outputConnectionLifetime, out outputV2PublicKey, out outputV2AuthenticationData)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV2PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV2AuthenticationData);
         }
         else if (V1InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.PublicKey outputV1PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.AuthenticationData outputV1AuthenticationData = null;

            // On the v1 path the inputs are converted to v1 and the outputs back to v3, in the
            // same way as for v2.
            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.Renew(NamespaceConversions.ConvertToV1(consumerAuthenticationData), newConnectionId, NamespaceConversions.ConvertToV1(newConsumerPublicKey), out outputConnectionLifetime, out outputV1PublicKey, out outputV1AuthenticationData)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV1PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV1AuthenticationData);
         }

         // When no contract matched, these values are the defaults: an empty lifetime and null key
         // and authentication data.
         newConnectionLifetime = outputConnectionLifetime;
         newServicePublicKey = outputPublicKey;
         newServiceAuthenticationData = outputAuthenticationData;
         return returnResult;
      }

      /// <summary>
      /// Begins a non-blocking Renew operation.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      /// <param name="newConnectionId">The consumer provided id to associate with the new connection.</param>
      /// <param name="newConsumerPublicKey">The new consumer cryptographic public key.</param>
      /// <param name="cryptographicConfiguration">The cryptographic configuration.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginRenew(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newConsumerPublicKey, global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         if (this.V3InnerProxy != null)
         {
            result = this.V3InnerProxy.BeginRenew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration, callback, asyncState);
         }
         else if (this.V2InnerProxy != null)
         {
            // The v2 BeginRenew has no cryptographic configuration parameter, so that argument is
            // dropped.
            result = this.V2InnerProxy.BeginRenew(NamespaceConversions.ConvertToV2(consumerAuthenticationData), newConnectionId, NamespaceConversions.ConvertToV2(newConsumerPublicKey), callback, asyncState);
         }
         else if (this.V1InnerProxy != null)
         {
            result = this.V1InnerProxy.BeginRenew(NamespaceConversions.ConvertToV1(consumerAuthenticationData), newConnectionId, NamespaceConversions.ConvertToV1(newConsumerPublicKey), callback, asyncState);
         }

         return result;
      }

      /// <summary>
      /// Ends a non-blocking Renew operation.
      /// </summary>
      /// <param name="result">The async result.</param>
      /// <param name="newConnectionLifetime">The lifetime of the new connection when its maintained by the service.</param>
      /// <param name="newServicePublicKey">The service's public key.</param>
      /// <param name="newServiceAuthenticationData">Service issued authentication data.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newServicePublicKey, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData newServiceAuthenticationData)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         string outputConnectionLifetime = string.Empty;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey outputPublicKey = null;
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData outputAuthenticationData = null;

         // This must pick the same version as BeginRenew did, so that the IAsyncResult is ended by
         // the proxy that created it.
         if (this.V3InnerProxy != null)
         {
            returnResult.Concatenate(this.V3InnerProxy.EndRenew(result, out outputConnectionLifetime, out outputPublicKey, out outputAuthenticationData));
         }
         else if (this.V2InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.PublicKey outputV2PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data.AuthenticationData outputV2AuthenticationData = null;

            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V2InnerProxy.EndRenew(result, out outputConnectionLifetime, out outputV2PublicKey, out outputV2AuthenticationData)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV2PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV2AuthenticationData);
         }
         else if (this.V1InnerProxy != null)
         {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.PublicKey outputV1PublicKey = null;
            SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data.AuthenticationData outputV1AuthenticationData = null;

            returnResult.Concatenate(NamespaceConversions.ConvertToV3(this.V1InnerProxy.EndRenew(result, out outputConnectionLifetime, out outputV1PublicKey, out outputV1AuthenticationData)));
            outputPublicKey = NamespaceConversions.ConvertToV3(outputV1PublicKey);
            outputAuthenticationData = NamespaceConversions.ConvertToV3(outputV1AuthenticationData);
         }

         newConnectionLifetime = outputConnectionLifetime;
         newServicePublicKey = outputPublicKey;
         newServiceAuthenticationData = outputAuthenticationData;
         return returnResult;
      }

      /// <summary>
      /// Gets a the names of additional status items information that is available on the service.
      /// </summary>
      /// <param name="items">Available additional status.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetStatusItems(out global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection items)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         
         // The out value starts as null, so callers on v2 or v1 get null items and the default
         // status rather than an error.
         items = null;
         
         // Status items exist only on the v3 contract. The other versions have no equivalent call,
         // so nothing is attempted.
         if (V3InnerProxy != null)
         {
            global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection outputItems;
            
            returnResult.Concatenate(V3InnerProxy.GetStatusItems(out outputItems));
            items = outputItems;
         }

         return returnResult;
      }

      /// <summary>
      /// Begins a non-blocking get status items operation.
      /// </summary>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginGetStatusItems(System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         if (V3InnerProxy != null)
         {
            result = V3InnerProxy.BeginGetStatusItems(callback, asyncState);
         }
         else
         {
            // On v2 and v1 an UnsupportOperationAsyncResult is returned instead of null, so the
            // caller always gets an IAsyncResult and its callback can still fire.
            result = new global::SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities.UnsupportOperationAsyncResult(callback, asyncState);
         }

         return result;
      }

      /// <summary>
      /// Ends a non-blocking get status items operation.
      /// </summary>
      /// <param name="result">Async request data.</param>
      /// <param name="items">Available additional status.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetStatusItems(System.IAsyncResult result, out global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection items)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
         
         items = null;
         
         // A result from UnsupportOperationAsyncResult is never passed on. The non-v3 path simply
         // returns null items and the default status.
         if (V3InnerProxy != null)
         {
            global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection outputItems;
            
            returnResult.Concatenate(V3InnerProxy.EndGetStatusItems(result, out outputItems));
            items = outputItems;
         }

         return returnResult;
      }

      /// <summary>
      /// Gets a specified set of status items from the service item.
      /// </summary>
      /// <param name="itemsToReturn">The items to return.</param>
      /// <param name="items">The result items.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetStatus(global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsToReturn, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection items)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);

         items = null;

         // GetStatus is v3-only. On older versions the items stay null and the status is the one
         // created from null.
         if (V3InnerProxy != null)
         {
            global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection outputValues;

            returnResult.Concatenate(V3InnerProxy.GetStatus(itemsToReturn, out outputValues));
            items = outputValues;
         }

         return returnResult;
      }

      /// <summary>
      /// Begins a non-blocking get status operation.
      /// </summary>
      /// <param name="itemsToReturn">The items to return.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginGetStatus(global::SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsToReturn, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         if (V3InnerProxy != null)
         {
            result = V3InnerProxy.BeginGetStatus(itemsToReturn, callback, asyncState);
         }
         else
         {
            // The non-v3 path returns an UnsupportOperationAsyncResult, and EndGetStatus accepts
            // it without forwarding it to any inner proxy.
            result = new global::SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities.UnsupportOperationAsyncResult(callback, asyncState);
         }

         return result;
      }

      /// <summary>
      /// Ends a non-blocking get status operation.
      /// </summary>
      /// <param name="result">Async request data.</param>
      /// <param name="items">The requested items.</param>
      /// <returns>
      /// Request status.
      /// </returns>
      public global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetStatus(System.IAsyncResult result, out global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection items)
      {
         global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult returnResult = global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);

         items = null;

         // The v3 check here has to match the one in BeginGetStatus, so that the real async result
         // is never ended as unsupported or the reverse.
         if (V3InnerProxy != null)
         {
            global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection outputValues;

            returnResult.Concatenate(V3InnerProxy.EndGetStatus(result, out outputValues));
            items = outputValues;
         }

         return returnResult;
      }

      /// <summary>
      /// Updates the system authenticaiton configuration locally on the node. This operation requires the
      /// caller to be unencrypted connected and have administration capibilities.
      /// </summary>
      /// <param name="encryptedConfigurationData">The encrypted configuration data.</param>
      /// <param name="initializationVector">The initialization vector.</param>
      public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
      {
         // The byte arrays are forwarded unchanged to every version, since no version-specific
         // data type is involved. No status is returned, so on any path failures can only surface
         // as exceptions from the inner proxy.
         if (V3InnerProxy != null)
         {
            V3InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
         }
         else if (V2InnerProxy != null)
         {
            V2InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
         }
         else if (V1InnerProxy != null)
         {
            V1InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
         }
      }

      /// <summary>
      /// Begins a non-blocking authentication configuration update operation.
      /// </summary>
      /// <param name="encryptedConfigurationData">The encrypted configuration data.</param>
      /// <param name="initializationVector">The initialization vector.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         // The result is null when no contract matches.
         if (V3InnerProxy != null)
         {
            result = V3InnerProxy.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector, callback, asyncState);
         }
         else if (V2InnerProxy != null)
         {
            result = V2InnerProxy.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector, callback, asyncState);
         }
         else if (V1InnerProxy != null)
         {
            result = V1InnerProxy.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector, callback, asyncState);
         }

         return result;
      }

      /// <summary>
      /// Ends a non-blocking authentication configuration update operation.
      /// </summary>
      /// <param name="result">Async request data.</param>
      public void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result)
      {
         if (V3InnerProxy != null)
         {
            V3InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
         }
         else if (V2InnerProxy != null)
         {
            V2InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
         }
         else if (V1InnerProxy != null)
         {
            V1InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
         }
      }

      /// <summary>
      /// Closes a connection to the service and destroys associated state information maintained by the service.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      public void Disconnect(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData)
      {
         // The authentication data is converted to the matching version's type. With no matching
         // contract the call does nothing.
         if (this.V3InnerProxy != null)
         {
            this.V3InnerProxy.Disconnect(consumerAuthenticationData);
         }
         else if (this.V2InnerProxy != null)
         {
            this.V2InnerProxy.Disconnect(NamespaceConversions.ConvertToV2(consumerAuthenticationData));
         }
         else if (this.V1InnerProxy != null)
         {
            this.V1InnerProxy.Disconnect(NamespaceConversions.ConvertToV1(consumerAuthenticationData));
         }
      }

      /// <summary>
      /// Begins a non-blocking disconnect operation.
      /// </summary>
      /// <param name="consumerAuthenticationData">Consumer provided authentication data.</param>
      /// <param name="callback">Delegate to invoke on operation completion.</param>
      /// <param name="asyncState">Async state data.</param>
      /// <returns>
      /// Async result.
      /// </returns>
      public System.IAsyncResult BeginDisconnect(global::SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
      {
         System.IAsyncResult result = null;

         // The version order matches EndDisconnect, so the same inner proxy ends the operation.
         if (this.V3InnerProxy != null)
         {
            result = this.V3InnerProxy.BeginDisconnect(consumerAuthenticationData, callback, asyncState);
         }
         else if (this.V2InnerProxy != null)
         {
            result = this.V2InnerProxy.BeginDisconnect(NamespaceConversions.ConvertToV2(consumerAuthenticationData), callback, asyncState);
         }
         else if (this.V1InnerProxy != null)
         {
            result = this.V1InnerProxy.BeginDisconnect(NamespaceConversions.ConvertToV1(consumerAuthenticationData), callback, asyncState);
         }

         return result;
      }

      /// <summary>
      /// Ends a non-blocking disconnect operation.
      /// </summary>
      /// <param name="result">Async request status.</param>
      public void EndDisconnect(System.IAsyncResult result)
      {
         if (this.V3InnerProxy != null)
         {
            this.V3InnerProxy.EndDisconnect(result);
         }
         else if (this.V2InnerProxy != null)
         {
            this.V2InnerProxy.EndDisconnect(result);
         }
         else if (this.V1InnerProxy != null)
         {
            this.V1InnerProxy.EndDisconnect(result);
         }
      }

      #endregion

      #region ICommunicationObject

      /// <summary>
      /// Closes the proxy client instance.
      /// </summary>
      public void Close()
      {
         // Only the highest supported contract is closed here. Dispose, by contrast, tries all
         // three.
         if (this.V3InnerProxy != null)
         {
            this.V3InnerProxy.Close();
         }
         else if (this.V2InnerProxy != null)
         {
            this.V2InnerProxy.Close();
         }
         else if (this.V1InnerProxy != null)
         {
            this.V1InnerProxy.Close();
         }
      }

      #endregion

      #region IDisposable

      /// <summary>
      /// Releases unmanaged and - optionally - managed resources.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
      }

      /// <summary>
      /// Releases unmanaged and - optionally - managed resources.
      /// Closes the inner proxy. 
      /// </summary>
      /// <param name="disposing">
      /// <code>true</code> to release both managed and unmanaged resources; <code>false</code> to release only unmanaged resources.
      /// </param>
      protected virtual void Dispose(bool disposing)
      {
         // Each contract is checked on its own here rather than in an else-if chain. An inner
         // object that implements more than one contract therefore has Close called once for each
         // contract it implements.
         if (disposing)
         {
            if (V3InnerProxy != null)
            {
               V3InnerProxy.Close();
            }
   
            if (V2InnerProxy != null)
            {
               V2InnerProxy.Close();
            }

            if (V1InnerProxy != null)
            {
               V1InnerProxy.Close();
            }

            // Finalization is suppressed only on the disposing path. No finalizer is declared on
            // this class, so this matters only to derived types that add one.
            System.GC.SuppressFinalize(this);
         }
      }

      #endregion

      #region ArchestrAServiceProxyBase

      /// <summary>
      /// Returns the connection id associated with the proxy object.
      /// </summary>
      public System.Guid ConnectionId
      {
         get
         {
            // Guid.Empty is returned when the inner object implements none of the contracts.
            System.Guid connectionId = System.Guid.Empty;

            // The version order matches the other members, so the id is read from the same
            // contract that the calls go through.
            if (V3InnerProxy != null)
            {
               connectionId = V3InnerProxy.ConnectionId;
            }
            else if (V2InnerProxy != null)
            {
               connectionId = V2InnerProxy.ConnectionId;
            }
            else if (V1InnerProxy != null)
            {
               connectionId = V1InnerProxy.ConnectionId;
            }

            return connectionId;
         }
      }

      #endregion
   }
}
