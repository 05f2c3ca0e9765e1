using System;
using System.ServiceModel;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public abstract class ArchestrAServiceChannelProxyBase<TContract> : System.ServiceModel.ClientBase<TContract>, IArchestrAService, IArchestrAServiceProxy, System.IDisposable
       where TContract : class,  IArchestrAService
    {
       private System.Threading.Thread mRenewThread = null;
       private System.Threading.CancellationTokenSource mCancelSource = new System.Threading.CancellationTokenSource();
       private Guid mConnectionId = Guid.Empty;

       private static readonly SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Settings ApplicationSettings = new Properties.Settings();

       public ArchestrAServiceChannelProxyBase()
       {
          OpenChannelConnection(string.Empty, string.Empty, null);
       }

       public ArchestrAServiceChannelProxyBase(string keySelector, SharedKeySelectorType keySelectorType)
       {
          switch (keySelectorType)
          {
             case SharedKeySelectorType.SolutionName:
                OpenChannelConnection(keySelector, string.Empty, null);
                break;
             case SharedKeySelectorType.UserAuthenticationToken:
                OpenChannelConnection(string.Empty, keySelector, null);
                break;
          }
       }

       public ArchestrAServiceChannelProxyBase(string keySelector, SharedKeySelectorType keySelectorType, CryptographicConfiguration cryptographicConfiguration)
       {
          switch (keySelectorType)
          {
             case SharedKeySelectorType.SolutionName:
                OpenChannelConnection(keySelector, string.Empty, cryptographicConfiguration);
                break;
             case SharedKeySelectorType.UserAuthenticationToken:
                OpenChannelConnection(string.Empty, keySelector, cryptographicConfiguration);
                break;
          }
       }

       public ArchestrAServiceChannelProxyBase(string keySelector, SharedKeySelectorType keySelectorType, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null) :
                 base(binding, remoteAddress)
       {
          switch (keySelectorType)
          {
             case SharedKeySelectorType.SolutionName:
                OpenChannelConnection(keySelector, string.Empty, cryptographicConfiguration);
                break;
             case SharedKeySelectorType.UserAuthenticationToken:
                OpenChannelConnection(string.Empty, keySelector, cryptographicConfiguration);
                break;
          }
       }

       public Guid ConnectionId
       {
          get { return mConnectionId; }
       }

       public ProxyTrustLevel ConnectionStatus
       {
          get
          {
             ProxyTrustLevel result = ProxyTrustLevel.None;

             if (Connection.ConnectSuccessful(mConnectionId))
             {
                result = ProxyTrustLevel.Partial;
             }

             if (Connection.AuthenticateMeSuccessful(mConnectionId))
             {
                result = ProxyTrustLevel.Full;
             }

             return result;
          }
       }

       public ArchestrAResult OpenChannelConnection(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
       {
          ArchestrAResult result = ArchestrAResult.Create();
          Guid connectionId = Guid.Empty;

          result.Concatenate(this.CloseChannelConnection());

          try
          {
             if (AttachTokenEndpointBehavior.IsSecurityEnabled && !this.ChannelFactory.Endpoint.Behaviors.Contains(typeof(AttachTokenEndpointBehavior)))
             {
                this.ChannelFactory.Endpoint.Behaviors.Add(new AttachTokenEndpointBehavior(System.Threading.Thread.CurrentPrincipal.Identity.Name));
             }

             Connection.Connect(Channel, solutionName, securityToken, cryptographicConfiguration, out connectionId);
             mConnectionId = connectionId;
             StartAutomaticConnectionRenewal();
          }
          catch (Exception ex)
          {
             result.AddException(ex);
          }

          return result;
       }

       public ArchestrAResult CloseChannelConnection()
       {
          ArchestrAResult result = ArchestrAResult.Create();

          if (mConnectionId != Guid.Empty)
          {
             StopAutomaticConnectionRenewal();

             try
             {
                byte[] initializationVector;
                AuthenticationData authenticationData = new AuthenticationData();
                authenticationData.Data = Connection.Encypher(mConnectionId.ToBinary(), mConnectionId, out initializationVector);
                authenticationData.InitializationVector = initializationVector;

                Disconnect(authenticationData);
                ConnectionRepository.Remove(mConnectionId);
             }
             catch (Exception ex)
             {
                result.AddException(ex);
             }

             mConnectionId = Guid.Empty;
          }

          return result;
       }

       public ArchestrAResult RenewChannelConnection(CryptographicConfiguration cryptographicConfiguration)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          if (AttachTokenEndpointBehavior.IsSecurityEnabled && !this.ChannelFactory.Endpoint.Behaviors.Contains(typeof(AttachTokenEndpointBehavior)))
          {
             this.ChannelFactory.Endpoint.Behaviors.Add(new AttachTokenEndpointBehavior(System.Threading.Thread.CurrentPrincipal.Identity.Name));
          }

          mConnectionId = Connection.Renew(Channel, cryptographicConfiguration, mConnectionId);

          return result;
       }

       public void StartAutomaticConnectionRenewal()
       {
          mCancelSource.Cancel();
          mCancelSource = new System.Threading.CancellationTokenSource();
          mRenewThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ArchestrAServiceChannelProxyBase<TContract>.ConnectionRenewWork));
          mRenewThread.IsBackground = true;
          mRenewThread.Start(Tuple.Create(this, mCancelSource.Token));
       }

       public void StopAutomaticConnectionRenewal()
       {
          mCancelSource.Cancel();
       }

       static void ConnectionRenewWork(object data)
       {
          Tuple<ArchestrAServiceChannelProxyBase<TContract>, System.Threading.CancellationToken> work = data as Tuple<ArchestrAServiceChannelProxyBase<TContract>, System.Threading.CancellationToken>;
          ArchestrAServiceChannelProxyBase<TContract> proxy = work != null ? work.Item1 : null;

          if (proxy != null)
          {
             System.Threading.CancellationToken token = work.Item2;

             if (!token.IsCancellationRequested)
             {
                var connection = ConnectionRepository.GetSpecific(proxy.ConnectionId);
                if (connection != null)
                {
                   TimeSpan connectionLifetime = connection.ConnectionLifetime;
                   DateTime renewTime = (System.DateTime.Now + connectionLifetime) - ApplicationSettings.RenewBuffer;
                   TimeSpan sleepTime = new TimeSpan(ApplicationSettings.RenewBuffer.Ticks / 100);

                   while (!token.IsCancellationRequested)
                   {
                      System.Threading.Thread.Sleep(sleepTime);
                      System.DateTime now = System.DateTime.Now;

                      if (now > renewTime)
                      {
                         try
                         {
                            connection = ConnectionRepository.GetSpecific(proxy.ConnectionId);
                            if (connection == null || token.IsCancellationRequested)
                            {
                               break;
                            }

                            proxy.RenewChannelConnection(connection.CryptographicConfiguration);

                            connection = ConnectionRepository.GetSpecific(proxy.ConnectionId);
                            if (connection == null)
                            {
                               break;
                            }

                            connectionLifetime = connection.ConnectionLifetime;
                            renewTime = (System.DateTime.Now + connectionLifetime) - ApplicationSettings.RenewBuffer;
                            sleepTime = new TimeSpan(ApplicationSettings.RenewBuffer.Ticks / 10);
                         }
                         catch (Exception)
                         {
                         }
                      }
                   }
                }
             }
          }
       }

       #region IArchestrAService Implementation

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       ConnectResponse IArchestrAService.Connect(ConnectRequest request)
       {
          return Channel.Connect(request);
       }

       public ArchestrAResult Connect(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          ConnectRequest request = new ConnectRequest(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration);
          ConnectResponse response = ((IArchestrAService)this).Connect(request);
          servicePublicKey = response.ServicePublicKey;
          serviceAuthenticationData = response.ServiceAuthenticationData;
          connectionLifetime = response.ConnectionLifetime;

          result.Concatenate(response.Result);

          return result;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginConnect(ConnectRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginConnect(request, callback, asyncState);
       }

       public IAsyncResult BeginConnect(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration, AsyncCallback callback, object asyncState)
       {
          ConnectRequest request = new ConnectRequest(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration);
          return ((IArchestrAService)this).BeginConnect(request, callback, asyncState);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       ConnectResponse IArchestrAService.EndConnect(System.IAsyncResult result)
       {
          return Channel.EndConnect(result);
       }

       public ArchestrAResult EndConnect(IAsyncResult result, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
       {
          ArchestrAResult returnResult = ArchestrAResult.Create();

          ConnectResponse response = ((IArchestrAService)this).EndConnect(result);
          servicePublicKey = response.ServicePublicKey;
          serviceAuthenticationData = response.ServiceAuthenticationData;
          connectionLifetime = response.ConnectionLifetime;

          returnResult.Concatenate(response.Result);

          return returnResult;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       AuthenticateMeResponse IArchestrAService.AuthenticateMe(AuthenticateMeRequest request)
       {
          return Channel.AuthenticateMe(request);
       }

       public ArchestrAResult AuthenticateMe(AuthenticationData consumerAuthenticationData)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          AuthenticateMeRequest request = new AuthenticateMeRequest(consumerAuthenticationData);
          Connection.Sign(request, this.mConnectionId);

          AuthenticateMeResponse response = ((IArchestrAService)this).AuthenticateMe(request);

          if (Connection.IsValidResponse(response))
          {
             result.Concatenate(response.Result);
          }
          else
          {
             result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return result;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginAuthenticateMe(AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginAuthenticateMe(request, callback, asyncState);
       }

       public IAsyncResult BeginAuthenticateMe(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
       {
          AuthenticateMeRequest request = new AuthenticateMeRequest(consumerAuthenticationData);
          Connection.Sign(request, this.mConnectionId);

          return ((IArchestrAService)this).BeginAuthenticateMe(request, callback, asyncState);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       AuthenticateMeResponse IArchestrAService.EndAuthenticateMe(System.IAsyncResult result)
       {
          return Channel.EndAuthenticateMe(result);
       }

       public ArchestrAResult EndAuthenticateMe(IAsyncResult result)
       {
          ArchestrAResult returnResult = ArchestrAResult.Create();

          AuthenticateMeResponse response = ((IArchestrAService)this).EndAuthenticateMe(result);
          if (Connection.IsValidResponse(response))
          {
             returnResult.Concatenate(response.Result);
          }
          else
          {
             returnResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return returnResult;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       RenewResponse IArchestrAService.Renew(RenewRequest request)
       {
          return Channel.Renew(request);
       }

       public ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          RenewRequest request = new RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration);
          Connection.Sign(request, mConnectionId);

          RenewResponse response = ((IArchestrAService)this).Renew(request);

          newConnectionLifetime = null;
          newServicePublicKey = null;
          newServiceAuthenticationData = null;

          if (Connection.IsValidResponse(response))
          {
             newConnectionLifetime = response.NewConnectionLifetime;
             newServicePublicKey = response.NewServicePublicKey;
             newServiceAuthenticationData = response.NewServiceAuthenticationData;

             result.Concatenate(response.Result);
          }
          else
          {
             result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return result;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginRenew(RenewRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginRenew(request, callback, asyncState);
       }

       public IAsyncResult BeginRenew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration, AsyncCallback callback, object asyncState)
       {
          RenewRequest request = new RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration);
          Connection.Sign(request, mConnectionId);

          return ((IArchestrAService)this).BeginRenew(request, callback, asyncState);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       RenewResponse IArchestrAService.EndRenew(System.IAsyncResult result)
       {
          return Channel.EndRenew(result);
       }

       public ArchestrAResult EndRenew(IAsyncResult result, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
       {
          ArchestrAResult returnResult = ArchestrAResult.Create();

          RenewResponse response = ((IArchestrAService)this).EndRenew(result);
          newConnectionLifetime = null;
          newServicePublicKey = null;
          newServiceAuthenticationData = null;
          if (Connection.IsValidResponse(response))
          {
             newConnectionLifetime = response.NewConnectionLifetime;
             newServicePublicKey = response.NewServicePublicKey;
             newServiceAuthenticationData = response.NewServiceAuthenticationData;

             returnResult.Concatenate(response.Result);
          }
          else
          {
             returnResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return returnResult;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       GetStatusItemsResponse IArchestrAService.GetStatusItems(GetStatusItemsRequest request)
       {
          return Channel.GetStatusItems(request);
       }

       public ArchestrAResult GetStatusItems(out StringCollection items)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          GetStatusItemsRequest request = new GetStatusItemsRequest();
          Connection.Sign(request, this.ConnectionId);

          GetStatusItemsResponse response = ((IArchestrAService)this).GetStatusItems(request);

          items = null;
          if (Connection.IsValidResponse(response))
          {
             items = response.Items;

             result.Concatenate(response.Result);
          }
          else
          {
             result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return result;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginGetStatusItems(GetStatusItemsRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginGetStatusItems(request, callback, asyncState);
       }

       public IAsyncResult BeginGetStatusItems(AsyncCallback callback, object asyncState)
       {
          GetStatusItemsRequest request = new GetStatusItemsRequest();
          Connection.Sign(request, this.ConnectionId);

          return ((IArchestrAService)this).BeginGetStatusItems(request, callback, asyncState);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       GetStatusItemsResponse IArchestrAService.EndGetStatusItems(System.IAsyncResult result)
       {
          return Channel.EndGetStatusItems(result);
       }

       public ArchestrAResult EndGetStatusItems(IAsyncResult result, out StringCollection items)
       {
          ArchestrAResult returnResult = ArchestrAResult.Create();

          GetStatusItemsResponse response = ((IArchestrAService)this).EndGetStatusItems(result);

          items = null;
          if (Connection.IsValidResponse(response))
          {
             items = response.Items;
             returnResult.Concatenate(response.Result);
          }
          else
          {
             returnResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return returnResult;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       GetStatusResponse IArchestrAService.GetStatus(GetStatusRequest request)
       {
          return Channel.GetStatus(request);
       }

       public ArchestrAResult GetStatus(StringCollection itemsToReturn, out NamedValueCollection items)
       {
          ArchestrAResult result = ArchestrAResult.Create();

          GetStatusRequest request = new GetStatusRequest(itemsToReturn);
          Connection.Sign(request, this.ConnectionId);

          GetStatusResponse response = ((IArchestrAService)this).GetStatus(request);

          items = null;
          if (Connection.IsValidResponse(response))
          {
             items = response.Items;

             result.Concatenate(response.Result);
          }
          else
          {
             result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return result;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginGetStatus(GetStatusRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginGetStatus(request, callback, asyncState);
       }

       public IAsyncResult BeginGetStatus(StringCollection itemsToReturn, AsyncCallback callback, object asyncState)
       {
          GetStatusRequest request = new GetStatusRequest(itemsToReturn);
          Connection.Sign(request, this.ConnectionId);

          return ((IArchestrAService)this).BeginGetStatus(request, callback, asyncState);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       GetStatusResponse IArchestrAService.EndGetStatus(System.IAsyncResult result)
       {
          return Channel.EndGetStatus(result);
       }

       public ArchestrAResult EndGetStatus(IAsyncResult result, out NamedValueCollection items)
       {
          ArchestrAResult returnResult = ArchestrAResult.Create();

          GetStatusResponse response = ((IArchestrAService)this).EndGetStatus(result);

          items = null;
          if (Connection.IsValidResponse(response))
          {
             items = response.Items;

             returnResult.Concatenate(response.Result);
          }
          else
          {
             returnResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
          }

          return returnResult;
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       void IArchestrAService.UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
       {
          Channel.UpdateSystemAuthenticationConfiguration(request);
       }

       public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
       {
          UpdateSystemAuthenticationConfigurationRequest request = new UpdateSystemAuthenticationConfigurationRequest(encryptedConfigurationData, initializationVector);
          Connection.Sign(request, mConnectionId);

          ((IArchestrAService)this).UpdateSystemAuthenticationConfiguration(request);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginUpdateSystemAuthenticationConfiguration(request, callback, asyncState);
       }

       public System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState)
       {
          UpdateSystemAuthenticationConfigurationRequest request = new UpdateSystemAuthenticationConfigurationRequest(encryptedConfigurationData, initializationVector);
          Connection.Sign(request, mConnectionId);

          return ((IArchestrAService)this).BeginUpdateSystemAuthenticationConfiguration(request, callback, asyncState);
       }

       public void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result)
       {
          Channel.EndUpdateSystemAuthenticationConfiguration(result);
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       void IArchestrAService.Disconnect(DisconnectRequest request)
       {
          Channel.Disconnect(request);
       }

       public void Disconnect(AuthenticationData consumerAuthenticationData)
       {
          Connection.Disconnect(this.Channel, this.ConnectionId);

          StopAutomaticConnectionRenewal();
       }

       [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
       System.IAsyncResult IArchestrAService.BeginDisconnect(DisconnectRequest request, System.AsyncCallback callback, object asyncState)
       {
          return Channel.BeginDisconnect(request, callback, asyncState);
       }

       public System.IAsyncResult BeginDisconnect(AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
       {
          DisconnectRequest request = new DisconnectRequest(consumerAuthenticationData);
          Connection.Sign(request, this.mConnectionId);

          return ((IArchestrAService)this).BeginDisconnect(request, callback, asyncState);
       }

       public void EndDisconnect(System.IAsyncResult result)
       {
          Channel.EndDisconnect(result);
          StopAutomaticConnectionRenewal();
       }
       #endregion

       #region ClientBase Implementation
       public void Dispose()
       {
          Dispose(true);
       }

       protected virtual void Dispose(bool disposing)
       {
          StopAutomaticConnectionRenewal();

          if (disposing)
          {
             CloseChannelConnection();

             try
             {
                base.Close();
             }
             catch (Exception)
             {
                Abort();
             }
          }
       }

       public void Close()
       {
          StopAutomaticConnectionRenewal();
          base.Close();
       }
       #endregion
    }
}
