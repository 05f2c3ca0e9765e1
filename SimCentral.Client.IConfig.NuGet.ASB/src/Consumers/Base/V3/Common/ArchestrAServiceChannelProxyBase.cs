namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common
{
   using System;
   using System.Collections.Generic;
   using System.CodeDom.Compiler;
   using System.Diagnostics;
   using System.ServiceModel;
   using System.ServiceModel.Channels;
   using Contracts;
   using System.Threading;
   using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
   using SOAP.Common;
   using global::System.ComponentModel;
   using SOAP.Common.Configuration;
   using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
   using SimCentral.Client.IConfig.NuGet.ASB.Common.Extensions;
   using Properties = SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;

   /// <summary>
   /// A common base class for software that works with the ArchestrA service.
   /// </summary>
   /// <remarks>
   /// This proxy is intended to be used by both consumers, software like ArchestrA Systems,
   /// which talk to the ArchestrA Service, and servicers, software like ArchestrA Runtime,
   /// which run within the ArchestrA Service.
   /// </remarks>
   [DebuggerStepThrough, GeneratedCode("System.ServiceModel", "4.0.0.0")]
   public abstract class ArchestrAServiceChannelProxyBase<TContract> : ClientBase<TContract>, IArchestrAService, IArchestrAServiceProxy, IDisposable
      where TContract : class, IArchestrAService
   {
      private Guid mConnectionId = Guid.Empty;
      private CancellationTokenSource mCancelSource = new CancellationTokenSource();
      private readonly object mConnectionLock = new object();
      
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <remarks>Uses a default configuration.</remarks>
      public ArchestrAServiceChannelProxyBase()
      {
         // Opens with empty solution name and token and the default crypto configuration. Failures
         // are recorded only in the discarded result.
         OpenChannelConnection(String.Empty, String.Empty, null);
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="solutionName">The name of a solution; either well-known or user-defined.</param>
      /// <param name="securityToken">The security token associated with this solution.</param>
      /// <remarks>Uses a default configuration.</remarks>
      public ArchestrAServiceChannelProxyBase(string solutionName, string securityToken)
      {
         OpenChannelConnection(solutionName, securityToken, null);
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="solutionName">The name of a solution; either well-known or user-defined.</param>
      /// <param name="securityToken">The security token associated with this solution.</param>
      /// <param name="cryptographicConfiguration">A configuration which identifies cryptography algorithms to use.</param>
      public ArchestrAServiceChannelProxyBase(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
      {
         OpenChannelConnection(solutionName, securityToken, cryptographicConfiguration);
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="solutionName">The name of a solution; either well-known or user-defined.</param>
      /// <param name="securityToken">The security token associated with this solution.</param>
      /// <param name="binding">A binding for the proxy to use.</param>
      /// <param name="remoteAddress">The endpoint address.</param>
      /// <param name="cryptographicConfiguration">A configuration which identifies cryptography algorithms to use.</param>
      public ArchestrAServiceChannelProxyBase(string solutionName, string securityToken, Binding binding, EndpointAddress remoteAddress,
         CryptographicConfiguration cryptographicConfiguration) :
         base(binding, remoteAddress)
      {
         // The binding and endpoint are set by the base constructor before the channel is opened
         // here.
         OpenChannelConnection(solutionName, securityToken, cryptographicConfiguration);
      }

      /// <summary>
      /// A globally unique identifier (GUID) that identifies this instance of the proxy.  The ArchestrA
      /// Service uses this connection ID to know the proxy is one of its own.
      /// </summary>
      public Guid ConnectionId
      {
         get { lock (mConnectionLock) { return (mConnectionId); } }
      }

      public ProxyTrustLevel ConnectionStatus
      {
         get
         {
            // When the repository holds no data for the ID, for example after a close has cleared
            // the ID to Guid.Empty, the default trust level is reported.
            var connectionData = ConnectionDataRepository.GetSpecific(ConnectionId);
            var result = connectionData != null ? connectionData.Trust : default(ProxyTrustLevel);
            return (result);
         }
      }

      /// <summary>
      /// Opens a channel between the proxy and the ArchestrA Service, or reconnects an 
      /// existing channel.
      /// </summary>
      /// <param name="solutionName">The name of a solution; either well-known or user-defined.</param>
      /// <param name="securityToken">The security token associated with this solution.</param>
      /// <param name="cryptographicConfiguration">A configuration which identifies cryptography algorithms to use.</param>
      /// <returns>An <see cref="ArchestrAResult"/> which indicates success or failure.</returns>
      /// <remarks>
      /// <para>
      /// You can call this method directly as part of a reconnection strategy.  Renewal is handled
      /// automatically, so in the vast majority of cases, you should not use it.
      /// </para>
      /// </remarks>
      public ArchestrAResult OpenChannelConnection(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
      {
         var result = ArchestrAResult.Create();
         var connectionId = Guid.Empty;

         // Any existing connection is closed first, so the same method serves both a first open
         // and a reconnect. Errors from that close are merged into the result and do not stop the
         // new connect.
         result.Concatenate(CloseChannelConnection());
         
         try
         {
            CryptographicConfig crypto = null;

            if (cryptographicConfiguration != null)
            {
               // An explicit configuration takes priority; null falls back to the repository
               // default.
               crypto = cryptographicConfiguration.ToConfig();
            }
            else
            {
               crypto = CryptographicConfigRepository.Default;
            }

            // The new connection ID is stored, and renewal started, only when Connect does not
            // throw. On an exception the ID stays Guid.Empty, because CloseChannelConnection
            // cleared it above.
            SystemAuthentication.Connect<TContract>(Channel, solutionName, securityToken, crypto, out connectionId);
            lock (mConnectionLock) { mConnectionId = connectionId; }
            // Each successful open starts a new renewal thread with its own cancellation source.
            StartAutomaticConnectionRenewal();
         }
         catch (Exception exc)
         {
            // Exceptions are returned in the result rather than thrown, so the constructors never
            // throw from the connect itself.
            result.AddException(exc);
         }

         return (result);
      }

      /// <summary>
      /// Closes the communication channel between the proxy and the ArchestrA Service.
      /// </summary>
      /// <returns>An <see cref="ArchestrAResult"/> which indicates success or failure.</returns>
      public ArchestrAResult CloseChannelConnection()
      {
         var result = ArchestrAResult.Create();

         // With no open connection (Guid.Empty) this does nothing and returns an empty result.
         lock (mConnectionLock)
         if (mConnectionId != Guid.Empty)
         {
            try
            {
               byte[] initializationVector;
               var authData = new AuthenticationData();

               // The disconnect payload is the connection ID encrypted with a key tied to that
               // same ID. The initialization vector produced by the encryption travels with it.
               authData.Data = SystemAuthentication.Encypher(((object)mConnectionId).ToBinary(), mConnectionId, out initializationVector);
               authData.InitializationVector = initializationVector;
               // Disconnect also cancels automatic renewal, so closing a connection stops the
               // background loop.
               Disconnect(authData);

               ConnectionDataRepository.Remove(mConnectionId);
            }
            catch (Exception exc)
            {
               result.AddException(exc);
            }

            // The ID is cleared even when the disconnect or repository removal threw, so a failed
            // close is never retried with a stale ID.
            mConnectionId = Guid.Empty;
         }

         return (result);
      }

      public ArchestrAResult RenewChannelConnection(CryptographicConfiguration cryptographicConfiguration) 
      {
         var result = ArchestrAResult.Create();

         // The ID returned by Renew replaces the current one. Later signing and repository lookups
         // use the new ID.
         lock (mConnectionLock)
         {
            mConnectionId = SystemAuthentication.Renew(Channel, cryptographicConfiguration.ToConfig(), mConnectionId);
         }

         return (result);
      }

      /// <summary>
      /// Starts automatic connection renewal.
      /// </summary>
      public void StartAutomaticConnectionRenewal()
      {
         // Any running renewal loop is cancelled, and the new thread gets a fresh cancellation
         // source of its own.
         mCancelSource.Cancel();
         mCancelSource = new CancellationTokenSource();
         mRenewThread = new System.Threading.Thread(ConnectionRenewWork);
         mRenewThread.IsBackground = true;
         mRenewThread.Start(this);
      }

      /// <summary>
      /// Stops automatic connection renewal.
      /// </summary>
      public void StopAutomaticConnectionRenewal()
      {
         // Cancellation cannot be reset, so StartAutomaticConnectionRenewal creates a new
         // cancellation source for each thread it starts.
         mCancelSource.Cancel();
      }

      private Thread mRenewThread;

      /// <summary>
      /// Runs on a dedicated thread started by StartAutomaticConnectionRenewal and receives the
      /// proxy as its argument. It returns at once, doing nothing, when the proxy is null,
      /// cancellation was already requested, or the repository holds no data for the current
      /// connection ID.
      /// </summary>
      private static void ConnectionRenewWork(object data)
      {
         var proxy = data as ArchestrAServiceChannelProxyBase<TContract>;

         if (proxy != null)
         {
            var cancelToken = proxy.mCancelSource.Token;

            if (cancelToken.IsCancellationRequested == false)
            {
               if (ConnectionDataRepository.GetSpecific(proxy.ConnectionId) != null)
               {
                  var time = ConnectionDataRepository.GetSpecific(proxy.ConnectionId).TimeCreated;
                  var connectionSpan = ConnectionDataRepository.GetSpecific(proxy.ConnectionId).ConnectionLifetimeTimeSpan;

                  // The first renewal is due RenewBuffer before the connection expires. For
                  // example, created at 10:00 with a 60-minute lifetime and a 5-minute buffer,
                  // renewal is due at 10:55.
                  var renewTime = time + connectionSpan - ApplicationSettings.RenewBuffer;
                  // Before the first renewal the loop polls every 100 ticks, which is 10
                  // microseconds, so the thread wakes very often until the first renewal.
                  var sleepDuration = new TimeSpan(100);  // Start off with a small loop interval.

                  while (cancelToken.IsCancellationRequested == false)
                  {
                     // Cancellation is only seen between sleeps, so stopping can take up to one
                     // sleep interval to take effect.
                     System.Threading.Thread.Sleep(sleepDuration);

                     // The check compares against local time (DateTime.Now), so TimeCreated must
                     // be in local time for the renewal time to be right.
                     if (System.DateTime.Now > renewTime)
                     {
                        try
                        {
                           var cryptoConfig = new CryptographicConfiguration();

                           // The crypto configuration is looked up by name from the current
                           // connection's data, so a renewal reuses the algorithms the connection
                           // already has.
                           cryptoConfig.FromConfig(CryptographicConfigRepository.GetSpecific(ConnectionDataRepository.GetSpecific(proxy.ConnectionId).CryptographicConfigurationName));

                           // Renewal replaces mConnectionId. The lines below read the repository with
                           // the new ID, so they rely on the renewal having stored data for that ID.
                           proxy.RenewChannelConnection(cryptoConfig);

                           // Determine the next time to try renewal.

                           connectionSpan = ConnectionDataRepository.GetSpecific(proxy.ConnectionId).ConnectionLifetimeTimeSpan;
                           // After a renewal, the next renewal time is counted from now rather than
                           // from the creation time stored in the repository.
                           renewTime = System.DateTime.Now + connectionSpan - ApplicationSettings.RenewBuffer;
                           // After the first renewal the poll interval becomes a tenth of
                           // RenewBuffer. For example, a 5-minute buffer gives 30-second sleeps.
                           sleepDuration = new TimeSpan(ApplicationSettings.RenewBuffer.Ticks / 10);
                        }
                        catch (Exception)
                        {
                           // A failed renewal is tried again after the regular poll interval.
                           sleepDuration = new TimeSpan(ApplicationSettings.RenewBuffer.Ticks / 10);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// NO NOT USE.  Use <see cref="Connect(System.Guid,System.String,System.String,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey@,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData@,System.String@)"/>
      /// or <see cref="BeginConnect(System.Guid,System.String,System.String,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      ConnectResponse IArchestrAService.Connect(ConnectRequest request)
      {
         return (Channel.Connect(request));
      }

      public ArchestrAResult Connect(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey,
         CryptographicConfiguration cryptographicConfiguration, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData,
         out string connectionLifetime)
      {
         var result = ArchestrAResult.Create();
         var request = new ConnectRequest(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration);

         // The call goes through the explicit interface member so that the advanced, hidden method
         // is the single path to the channel.
         var response = ((IArchestrAService)this).Connect(request);

         servicePublicKey = response.ServicePublicKey;
         serviceAuthenticationData = response.ServiceAuthenticationData;
         // Connect neither signs the request nor checks the response, unlike the other wrappers.
         // No session key exists yet, so the response result is passed through as is.
         connectionLifetime = response.ConnectionLifetime;
         result.Concatenate(response.Result);

         return (result);
      }

      /// <summary>
      /// NO NOT USE.  Use <see cref="BeginConnect(System.Guid,System.String,System.String,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginConnect(ConnectRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginConnect(request, callback, asyncState));
      }

      public IAsyncResult BeginConnect(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration, 
         AsyncCallback callback, object asyncState)
      {
         var request = new ConnectRequest(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration);

         return (((IArchestrAService)this).BeginConnect(request, callback, asyncState));
      }

      /// <summary>
      /// NO NOT USE.  Use <see cref="EndConnect(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey@,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData@,System.String@)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      ConnectResponse IArchestrAService.EndConnect(IAsyncResult result)
      {
         return (Channel.EndConnect(result));
      }

      public ArchestrAResult EndConnect(IAsyncResult result, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
      {
         var arResult = ArchestrAResult.Create();
         var response = ((IArchestrAService)this).EndConnect(result);
         
         servicePublicKey = response.ServicePublicKey;
         serviceAuthenticationData = response.ServiceAuthenticationData;
         connectionLifetime = response.ConnectionLifetime;
         arResult.Concatenate(response.Result);

         return (arResult);
      }
      /// <summary>
      /// NO NOT USE.  Use <see cref="AuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData)"/> or
      /// <see cref="BeginAuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      AuthenticateMeResponse IArchestrAService.AuthenticateMe(AuthenticateMeRequest request)
      {
         return (Channel.AuthenticateMe(request));
      }

      public ArchestrAResult AuthenticateMe(AuthenticationData consumerAuthenticationData)
      {
         var result = ArchestrAResult.Create();
         var request = new AuthenticateMeRequest(consumerAuthenticationData);

         // Every request after Connect is signed with the current connection ID, so it must be
         // set, and up to date after a renewal.
         SystemAuthentication.Sign(request, ConnectionId);

         var response = ((IArchestrAService)this).AuthenticateMe(request);

         // An invalid response discards the service result and adds only a generic
         // "InvalidResponse" error.
         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            result.Concatenate(response.Result);
         }
         else
         {
            result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }
         return (result);
      }

      /// <summary>
      /// NO NOT USE.  Use <see cref="BeginAuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginAuthenticateMe(AuthenticateMeRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginAuthenticateMe(request, callback, asyncState));
      }

      public IAsyncResult BeginAuthenticateMe(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
      {
         var request = new AuthenticateMeRequest(consumerAuthenticationData);

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginAuthenticateMe(request, callback, asyncState));
      }

      /// <summary>
      /// NO NOT USE.  Use <see cref="EndAuthenticateMe"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      AuthenticateMeResponse IArchestrAService.EndAuthenticateMe(IAsyncResult result)
      {
         return (Channel.EndAuthenticateMe(result));
      }

      public ArchestrAResult EndAuthenticateMe(IAsyncResult result)
      {
         var arResult = ArchestrAResult.Create();
         var response = ((IArchestrAService)this).EndAuthenticateMe(result);

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            arResult.Concatenate(response.Result);
         }
         else
         {
            arResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (arResult);
      }

      /// <summary>
      /// Do not use.  Use the synchronous method <see cref="Renew"/> or the asynchronous
      /// pair <see cref="BeginRenew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.Guid,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration,System.AsyncCallback,object)"/>
      /// and <see cref="EndRenew"/>.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      RenewResponse IArchestrAService.Renew(RenewRequest request)
      {
         return (Channel.Renew(request));
      }

      public ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey,
            CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out PublicKey newServicePublicKey, 
            out AuthenticationData newServiceAuthenticationData)
      {
         var result = ArchestrAResult.Create();
         var request = new RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration);

         // The request is signed with the current ID, while newConnectionId names the ID that will
         // replace it.
         SystemAuthentication.Sign(request, ConnectionId);

         var response = ((IArchestrAService)this).Renew(request);

         // The out values are null unless the response validates, so callers must check the result
         // before using them.
         newConnectionLifetime = null;
         newServicePublicKey = null;
         newServiceAuthenticationData = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            newConnectionLifetime = response.NewConnectionLifetime;
            newServicePublicKey = response.NewServicePublicKey;
            newServiceAuthenticationData = response.NewServiceAuthenticationData;
            result.Concatenate(response.Result);
         }
         else
         {
            result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (result);
      }

      /// <summary>
      /// Do not use.  Use <see cref="BeginRenew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.Guid,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginRenew(RenewRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginRenew(request, callback, asyncState));
      }

      public IAsyncResult BeginRenew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey,
         CryptographicConfiguration cryptographicConfiguration, AsyncCallback callback, object asyncState)
      {
         var request = new RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration);

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginRenew(request, callback, asyncState));
      }

      /// <summary>
      /// Do not use.  Use <see cref="EndRenew"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      RenewResponse IArchestrAService.EndRenew(IAsyncResult result)
      {
         return (Channel.EndRenew(result));
      }

      public ArchestrAResult EndRenew(IAsyncResult result, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
      {
         var arResult = ArchestrAResult.Create();
         var response = ((IArchestrAService)this).EndRenew(result);

         newConnectionLifetime = null;
         newServicePublicKey = null;
         newServiceAuthenticationData = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            newConnectionLifetime = response.NewConnectionLifetime;
            newServicePublicKey = response.NewServicePublicKey;
            newServiceAuthenticationData = response.NewServiceAuthenticationData;
            arResult.Concatenate(response.Result);
         }
         else
         {
            arResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (arResult);
      }

      /// <summary>
      /// Do not call.  Use the non advanced methods <see cref="GetStatusItems(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection@)"/>
      /// (synchronous) or <see cref="BeginGetStatusItems"/> and <see cref="EndGetStatusItems(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection@)"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.GetStatusItems"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      GetStatusItemsResponse IArchestrAService.GetStatusItems(GetStatusItemsRequest request)
      {
         return (Channel.GetStatusItems(request));
      }

      public ArchestrAResult GetStatusItems(out StringCollection items)
      {
         var result = ArchestrAResult.Create();
         var request = new GetStatusItemsRequest();

         SystemAuthentication.Sign(request, ConnectionId);

         var response = ((IArchestrAService)this).GetStatusItems(request);

         // Null on an invalid response; the items are only trusted after IsValidResponse passes.
         items = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            items = response.Items;
            result.Concatenate(response.Result);
         }
         else
         {
            result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (result);
      }

      /// <summary>
      /// Do not call.  Use the non advanced methods <see cref="BeginGetStatusItems"/>
      /// and <see cref="EndGetStatusItems(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection@)"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.BeginGetStatusItems"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginGetStatusItems(GetStatusItemsRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginGetStatusItems(request, callback, asyncState));
      }

      public IAsyncResult BeginGetStatusItems(AsyncCallback callback, object asyncState)
      {
         var request = new GetStatusItemsRequest();

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginGetStatusItems(request, callback, asyncState));
      }

      /// <summary>
      /// Do not call.  Use the non advanced method <see cref="EndGetStatusItems(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection@)"/>
      /// instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.EndGetStatusItems"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      GetStatusItemsResponse IArchestrAService.EndGetStatusItems(IAsyncResult result)
      {
         return (Channel.EndGetStatusItems(result));
      }

      public ArchestrAResult EndGetStatusItems(IAsyncResult result, out StringCollection items)
      {
         var arResult = ArchestrAResult.Create();
         var response = ((IArchestrAService)this).EndGetStatusItems(result);

         items = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            items = response.Items;
            arResult.Concatenate(response.Result);
         }
         else
         {
            arResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (arResult);
      }

      /// <summary>
      /// Do not call.  Use the non advanced methods <see cref="GetStatus(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection@)"/>
      /// (synchronous) or <see cref="BeginGetStatus(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection,System.AsyncCallback,object)"/> and
      /// <see cref="EndGetStatus(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection@)"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.GetStatus"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      GetStatusResponse IArchestrAService.GetStatus(GetStatusRequest request)
      {
         return (Channel.GetStatus(request));
      }

      public ArchestrAResult GetStatus(StringCollection itemsToReturn, out NamedValueCollection items)
      {
         var result = ArchestrAResult.Create();
         var request = new GetStatusRequest(itemsToReturn);

         SystemAuthentication.Sign(request, ConnectionId);

         var response = ((IArchestrAService)this).GetStatus(request);

         items = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            items = response.Items;
            result.Concatenate(response.Result);
         }
         else
         {
            result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (result);
      }

      /// <summary>
      /// Do not call.  Use the non advanced methods <see cref="BeginGetStatus(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection,System.AsyncCallback,object)"/> and
      /// <see cref="EndGetStatus(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection@)"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.BeginGetStatus"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginGetStatus(GetStatusRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginGetStatus(request, callback, asyncState));
      }

      public IAsyncResult BeginGetStatus(StringCollection itemsToReturn, AsyncCallback callback, object asyncState)
      {
         var request = new GetStatusRequest(itemsToReturn);

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginGetStatus(request, callback, asyncState));
      }

      /// <summary>
      /// Do not call.  Use the non advanced method <see cref="EndGetStatus(System.IAsyncResult,SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection@)"/>
      /// instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.EndGetStatus"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      GetStatusResponse IArchestrAService.EndGetStatus(IAsyncResult result)
      {
         return (Channel.EndGetStatus(result));
      }

      public ArchestrAResult EndGetStatus(IAsyncResult result, out NamedValueCollection items)
      {
         var arResult = ArchestrAResult.Create();
         var response = ((IArchestrAService)this).EndGetStatus(result);

         items = null;

         if (SystemAuthentication.IsValidResponse(response) == true)
         {
            items = response.Items;
            arResult.Concatenate(response.Result);
         }
         else
         {
            arResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
         }

         return (arResult);
      }

      /// <summary>
      /// Do not call.  Use the synchronous version <see cref="UpdateSystemAuthenticationConfiguration(System.Byte[],System.Byte[])"/> or 
      /// <see cref="BeginUpdateSystemAuthenticationConfiguration(byte[],byte[],AsyncCallback,Object)"/> and
      /// <see cref="EndUpdateSystemAuthenticationConfiguration"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.UpdateSystemAuthenticationConfiguration"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      void IArchestrAService.UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
      {
         Channel.UpdateSystemAuthenticationConfiguration(request);
      }

      public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
      {
         var request = new UpdateSystemAuthenticationConfigurationRequest(encryptedConfigurationData, initializationVector);

         // This call returns no response, so nothing is checked beyond what the channel throws.
         SystemAuthentication.Sign(request, ConnectionId);

         ((IArchestrAService)this).UpdateSystemAuthenticationConfiguration(request);
      }

      /// <summary>
      /// Do not call.  Use the asynchronous pair <see cref="BeginUpdateSystemAuthenticationConfiguration(byte[],byte[],AsyncCallback,Object)"/>
      /// and <see cref="EndUpdateSystemAuthenticationConfiguration"/> instead.
      /// </summary>
      /// <seealso cref="IArchestrAService.BeginUpdateSystemAuthenticationConfiguration"/>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginUpdateSystemAuthenticationConfiguration(request, callback, asyncState));
      }

      public IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector,
         AsyncCallback callback, object asyncState)
      {
         var request = new UpdateSystemAuthenticationConfigurationRequest(encryptedConfigurationData, initializationVector);

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginUpdateSystemAuthenticationConfiguration(request, callback, asyncState));
      }

      public void EndUpdateSystemAuthenticationConfiguration(IAsyncResult result)
      {
         Channel.EndUpdateSystemAuthenticationConfiguration(result);
      }

      /// <summary>
      /// NO NOT USE.  Call the non-advanced version <see cref="Disconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData)"/> 
      /// or <see cref="BeginDisconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.AsyncCallback,object)"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      void IArchestrAService.Disconnect(DisconnectRequest request)
      {
         Channel.Disconnect(request);
      }

      public void Disconnect(AuthenticationData consumerAuthenticationData)
      {
         // The authentication data passed in is not used; SystemAuthentication builds the
         // disconnect from the current connection ID.
         SystemAuthentication.Disconnect(Channel, ConnectionId);
         
         // Renewal is stopped only after the disconnect call returns. If that call throws, renewal
         // keeps running.
         StopAutomaticConnectionRenewal();
      }

      /// <summary>
      /// NO NOT USE.  Call the non-advanced version <see cref="Disconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData)"/>, 
      /// or <see cref="BeginDisconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData,System.AsyncCallback,object)"/> and
      /// <see cref="EndDisconnect"/> instead.
      /// </summary>
      /// <remarks>
      /// This method was shoehorned into the proxy in order to add the "advanced" attribute.
      /// </remarks>
      [EditorBrowsable(EditorBrowsableState.Advanced)]
      IAsyncResult IArchestrAService.BeginDisconnect(DisconnectRequest request, AsyncCallback callback, object asyncState)
      {
         return (Channel.BeginDisconnect(request, callback, asyncState));
      }

      public IAsyncResult BeginDisconnect(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
      {
         var request = new DisconnectRequest(consumerAuthenticationData);

         SystemAuthentication.Sign(request, ConnectionId);

         return (((IArchestrAService)this).BeginDisconnect(request, callback, asyncState));
      }

      public void EndDisconnect(IAsyncResult result)
      {
         Channel.EndDisconnect(result);

         // Renewal is stopped only once the asynchronous disconnect completes successfully.
         StopAutomaticConnectionRenewal();
      }

      public void Dispose()
      {
         Dispose(true);
      }

      protected virtual void Dispose(bool disposing)
      {
         // Dispose and Close share one path, and the disposing flag is not consulted.
         Close();
      }

      public void Close()
      {
         try
         {
            // Renewal is stopped before the connection closes, so the background thread does not
            // try to renew a connection that is being torn down.
            StopAutomaticConnectionRenewal();
            CloseChannelConnection();

            // Every exception, including those from base.Close, is swallowed, so Close and Dispose
            // never throw.
            base.Close();
         }
         catch
         {
            Abort();
         }
      }
   }
}
