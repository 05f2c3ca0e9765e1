namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public abstract class ArchestrAServiceChannelProxyBase<TContract> : System.ServiceModel.ClientBase<TContract>, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService, IArchestrAServiceProxy where TContract : class, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService
    {
        private System.Guid mConnectionId = System.Guid.Empty;

        public ArchestrAServiceChannelProxyBase() : 
                base()
        {
            this.OpenChannelConnection();
        }

        public ArchestrAServiceChannelProxyBase(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
            this.OpenChannelConnection();
        }

        public System.Guid ConnectionId
        {
            get
            {
                return this.mConnectionId;
            }
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult OpenChannelConnection()
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            System.Guid connectionId = System.Guid.Empty;
            r.Concatenate(this.CloseChannelConnection());
            try
            {
                if ((AttachTokenEndpointBehavior.IsSecurityEnabled == true))
                {
                    this.ChannelFactory.Endpoint.Behaviors.Add(new AttachTokenEndpointBehavior(System.Threading.Thread.CurrentPrincipal.Identity.Name));
                }
                Connection.Connect(this.Channel, null, out connectionId);
                this.mConnectionId = connectionId;
            }
            catch (System.Exception x)
            {
                r.AddException(x);
            }
            return r;
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult CloseChannelConnection()
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            if ((this.mConnectionId != System.Guid.Empty))
            {
                try
                {
                    byte[] initializationVector;
                    SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData d = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData();
                    d.Data = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DataExtensions.FromBase64ToByteArray(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DataExtensions.ToBase64(Connection.Encypher(this.mConnectionId.ToString(), this.mConnectionId, out initializationVector)));
                    d.InitializationVector = initializationVector;
                    this.Disconnect(d);
                    ConnectionCache.RemoveConnection(this.mConnectionId);
                }
                catch (System.Exception x)
                {
                    r.AddException(x);
                }
                this.mConnectionId = System.Guid.Empty;
            }
            return r;
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult RenewChannelConnection()
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            if ((AttachTokenEndpointBehavior.IsSecurityEnabled == true))
            {
                this.ChannelFactory.Endpoint.Behaviors.Add(new AttachTokenEndpointBehavior(System.Threading.Thread.CurrentPrincipal.Identity.Name));
            }
            this.mConnectionId = Connection.Renew(this.Channel, null, this.mConnectionId);
            return r;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.Connect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest request)
        {
            return base.Channel.Connect(request);
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Connect(System.Guid connectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey consumerPublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey servicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest(connectionId, consumerPublicKey);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectResponse retVal = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).Connect(inValue);
            servicePublicKey = retVal.ServicePublicKey;
            serviceAuthenticationData = retVal.ServiceAuthenticationData;
            connectionLifetime = retVal.ConnectionLifetime;
            r.Concatenate(retVal.@Result);
            return r;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginConnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginConnect(request, callback, asyncState);
        }

        public System.IAsyncResult BeginConnect(System.Guid connectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey consumerPublicKey, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectRequest(connectionId, consumerPublicKey);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginConnect(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.EndConnect(System.IAsyncResult result)
        {
            return base.Channel.EndConnect(result);
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndConnect(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey servicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectResponse retVal = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).EndConnect(result);
            servicePublicKey = retVal.ServicePublicKey;
            serviceAuthenticationData = retVal.ServiceAuthenticationData;
            connectionLifetime = retVal.ConnectionLifetime;
            r.Concatenate(retVal.@Result);
            return r;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.AuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest request)
        {
            base.Channel.AuthenticateMe(request);
        }

        public void AuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).AuthenticateMe(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginAuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginAuthenticateMe(request, callback, asyncState);
        }

        public System.IAsyncResult BeginAuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticateMeRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginAuthenticateMe(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.EndAuthenticateMe(System.IAsyncResult result)
        {
            base.Channel.EndAuthenticateMe(result);
        }

        public void EndAuthenticateMe(System.IAsyncResult result)
        {
            ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).EndAuthenticateMe(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.Renew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest request)
        {
            return base.Channel.Renew(request);
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Renew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey newConsumerPublicKey, out string newConnectionLifetime, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey newServicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData newServiceAuthenticationData)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey);
            Connection.Sign(inValue, this.mConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewResponse retVal = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).Renew(inValue);
            newConnectionLifetime = null;newServicePublicKey = null;newServiceAuthenticationData = null;
            if ((Connection.IsValidResponse(retVal) == true))
            {
                newConnectionLifetime = retVal.NewConnectionLifetime;
                newServicePublicKey = retVal.NewServicePublicKey;
                newServiceAuthenticationData = retVal.NewServiceAuthenticationData;
                r.Concatenate(retVal.@Result);
            }
            else
            {
                r.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return r;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginRenew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRenew(request, callback, asyncState);
        }

        public System.IAsyncResult BeginRenew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey newConsumerPublicKey, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewRequest(consumerAuthenticationData, newConnectionId, newConsumerPublicKey);
            Connection.Sign(inValue, this.mConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginRenew(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.EndRenew(System.IAsyncResult result)
        {
            return base.Channel.EndRenew(result);
        }

        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.PublicKey newServicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData newServiceAuthenticationData)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult r = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.RenewResponse retVal = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).EndRenew(result);
            newConnectionLifetime = null;newServicePublicKey = null;newServiceAuthenticationData = null;
            if ((Connection.IsValidResponse(retVal) == true))
            {
                newConnectionLifetime = retVal.NewConnectionLifetime;
                newServicePublicKey = retVal.NewServicePublicKey;
                newServiceAuthenticationData = retVal.NewServiceAuthenticationData;
                r.Concatenate(retVal.@Result);
            }
            else
            {
                r.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return r;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.UpdateSystemAuthenticationConfiguration(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest request)
        {
            base.Channel.UpdateSystemAuthenticationConfiguration(request);
        }

        public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DataExtensions.FromByteArrayToBase64(encryptedConfigurationData), initializationVector);
            Connection.Sign(inValue, this.mConnectionId);
            ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).UpdateSystemAuthenticationConfiguration(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginUpdateSystemAuthenticationConfiguration(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUpdateSystemAuthenticationConfiguration(request, callback, asyncState);
        }

        public System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.UpdateSystemAuthenticationConfigurationRequest(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DataExtensions.FromByteArrayToBase64(encryptedConfigurationData), initializationVector);
            Connection.Sign(inValue, this.mConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginUpdateSystemAuthenticationConfiguration(inValue, callback, asyncState);
        }

        public void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result)
        {
            base.Channel.EndUpdateSystemAuthenticationConfiguration(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.Disconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest request)
        {
            base.Channel.Disconnect(request);
        }

        public void Disconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).Disconnect(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginDisconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginDisconnect(request, callback, asyncState);
        }

        public System.IAsyncResult BeginDisconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.DisconnectRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginDisconnect(inValue, callback, asyncState);
        }

        public void EndDisconnect(System.IAsyncResult result)
        {
            base.Channel.EndDisconnect(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.KeepAlive(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest request)
        {
            base.Channel.KeepAlive(request);
        }

        public void KeepAlive(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).KeepAlive(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService.BeginKeepAlive(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginKeepAlive(request, callback, asyncState);
        }

        public System.IAsyncResult BeginKeepAlive(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest inValue = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.KeepAliveRequest(consumerAuthenticationData);
            Connection.Sign(inValue, this.mConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService)(this)).BeginKeepAlive(inValue, callback, asyncState);
        }

        public void EndKeepAlive(System.IAsyncResult result)
        {
            base.Channel.EndKeepAlive(result);
        }
    }
}
