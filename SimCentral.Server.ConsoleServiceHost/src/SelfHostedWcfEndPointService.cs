/*
 * Builds the three WCF hosts, for SimSession, SimSessionASBIDataV2Implementation and
 * BrowseHierarchiesImplementation, and offers them through MEF as an IEndPointsProvider. Each host
 * takes one base address from Helper.ExpandEnvironmentVariables for a fixed name, gets the
 * OneSessionStartAtATime behavior, is opened, and is wrapped in a named ServiceHostEndPoint. The
 * behavior swaps each endpoint's instance context provider for a wrapper that takes one lock per
 * host. Session lookup and setup on a host thus run one at a time, while idle checks pass straight
 * through.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

using SimCentral.Server.FrontEndServiceWrapper;
using SimCentral.Server.FrontEndServiceWrapper.Hosting;
using SimCentral.Server.FrontEndServiceWrapper.IBrowseImplementation;
using SimCentral.Server.FrontEndServiceWrapper.IDataImplementation;
using SimCentral.Server.FrontEndServiceWrapper.ISimSessionImplementation;
using SimCentral.Server.Shared;

namespace SimCentral.Server.ConsoleServiceHost
{
    [Export(typeof(IEndPointsProvider))]
    public class SelfHostedWcfEndPointService : IEndPointsProvider
    {
        /// <summary>
        /// Hosts are created and opened in this order, which ConsoleServiceStarter later closes in
        /// reverse; any exception from an address, host construction or failed open is logged and
        /// null is returned in place of the array.
        /// </summary>
        public IEndPoint[] CreateEndPoints()
        {
            try
            {
                return new IEndPoint[]
                       {
                           CreateISimSessionHost(),
                           CreateIDataHost(),
                           CreateIBrowseHost()
                       };
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e);
                return null;
            }
        }

        private static ServiceHostEndPoint CreateISimSessionHost()
        {
            var base_address_string = Helper.ExpandEnvironmentVariables("SimSessionBaseAddress");
            LogUtilities.WriteLine("SimSessionBaseAddress: {0}", base_address_string);
            // new Uri throws UriFormatException when the expanded address is not an absolute URI;
            // that reaches the catch in CreateEndPoints.
            var uri_array = new[] { new Uri(base_address_string) };
            var SimsessionsHost = new ServiceHost(typeof(SimSession), uri_array);

            if (OpenHost(SimsessionsHost))
                return new ServiceHostEndPoint("ISimSession", SimsessionsHost);

            // OpenHost only logs and returns false on failure, so this throw is what carries a
            // failed open to the catch in CreateEndPoints.
            throw new InvalidOperationException();
        }

        private static ServiceHostEndPoint CreateIDataHost()
        {
            var base_address_string = Helper.ExpandEnvironmentVariables("IDataBaseAddress");
            LogUtilities.WriteLine("IDataBaseAddress: {0}", base_address_string);
            var uri_array = new[] { new Uri(base_address_string) };
            var IDataHost = new ServiceHost(typeof(SimSessionASBIDataV2Implementation), uri_array);

            if (OpenHost(IDataHost))
                return new ServiceHostEndPoint("IData", IDataHost);

            throw new InvalidOperationException();
        }

        private static ServiceHostEndPoint CreateIBrowseHost()
        {
            var iBrowseBaseAddressString = Helper.ExpandEnvironmentVariables("IBrowseBaseAddress");
            LogUtilities.WriteLine("IBrowseBaseAddress: {0}", iBrowseBaseAddressString);
            var iBrowseUriArray = new[] { new Uri(iBrowseBaseAddressString) };
            var iBrowseHost = new ServiceHost(typeof(BrowseHierarchiesImplementation), iBrowseUriArray);

            if (OpenHost(iBrowseHost))
                return new ServiceHostEndPoint("IBrowse", iBrowseHost);

            throw new InvalidOperationException();
        }

        /// <summary>
        /// The behavior is added before Open because WCF calls a service behavior's
        /// ApplyDispatchBehavior while the host opens. Any exception is logged and turned into
        /// false; a second call for the same host fails on Add, since Behaviors holds one behavior
        /// per type, and returns false.
        /// </summary>
        public static bool OpenHost(ServiceHost host)
        {
            var returnValue = false;
            try
            {
                host.Description.Behaviors.Add(new OneSessionStartAtATime());
                host.Open();
                returnValue = true;
            }
            catch (CommunicationException e)
            {
                LogUtilities.WriteLine("Communication Exception:");
                LogUtilities.WriteLine(e);
            }
            catch (Exception e)
            {
                LogUtilities.WriteLine("Exception:");
                LogUtilities.WriteLine(e);
            }
            return returnValue;
        }

        /// <summary>
        /// Lets a host's sessions through its instance context provider one at a time. Mono's provider for a
        /// per-session service keeps the sessions in a dictionary without a lock: two clients that connected at
        /// the same moment broke it, and one of them waited for its connect's answer for ever.
        /// </summary>
        private sealed class OneSessionStartAtATime : IServiceBehavior, IInstanceContextProvider
        {
            /// <summary>
            /// The provider this wrapper forwards to; null on the instance OpenHost adds as a
            /// behavior, which only installs wrappers and is not itself set as a provider.
            /// </summary>
            private IInstanceContextProvider provider;

            /// <summary>
            /// The same object for every wrapper of one host.
            /// </summary>
            private object gate;

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                // One lock per host: all endpoints of a host serialize together, while different
                // hosts, e.g. the IData and IBrowse hosts, don't block each other.
                var hostGate = new object();
                foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
                {
                    foreach (var endpoint in channelDispatcher.Endpoints)
                    {
                        var runtime = endpoint.DispatchRuntime;
                        // Endpoints without a provider are left unwrapped.
                        if (runtime.InstanceContextProvider != null)
                        {
                            runtime.InstanceContextProvider = new OneSessionStartAtATime { provider = runtime.InstanceContextProvider, gate = hostGate };
                        }
                    }
                }
            }

            public InstanceContext GetExistingInstanceContext(Message message, IContextChannel channel)
            {
                // Held for the whole forwarded call, so a lookup can't run while another session
                // on the same host is being initialized.
                lock (gate)
                {
                    return provider.GetExistingInstanceContext(message, channel);
                }
            }

            public void InitializeInstanceContext(InstanceContext instanceContext, Message message, IContextChannel channel)
            {
                lock (gate)
                {
                    provider.InitializeInstanceContext(instanceContext, message, channel);
                }
            }

            /// <summary>
            /// Idle checks and notifications are forwarded without the lock.
            /// </summary>
            public bool IsIdle(InstanceContext instanceContext) => provider.IsIdle(instanceContext);

            public void NotifyIdle(InstanceContextIdleCallback callback, InstanceContext instanceContext) => provider.NotifyIdle(callback, instanceContext);

            /// <summary>
            /// Nothing to add or check; the class acts only through ApplyDispatchBehavior.
            /// </summary>
            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }
        }
    }
}
