/*
 * Builds the WCF binding from WcfBindings, over a named pipe or the default transport, and raises
 * its receive, send, open and close timeouts to 24 hours.
 */
using System;
using System.ServiceModel.Channels;
using Ixvoto.Utilities.Bindings;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public static class CoreServicesSupport
        {
        public static Binding GetBindingAsSelfHosted( bool isNamedPipe = false )
            {
            var binding = new WcfBindings( isNamedPipe ).GetBinding();

            // Adjust timeouts since this is a local call.
            var timeOutPeriod = TimeSpan.FromHours( 24 );

            binding.ReceiveTimeout = timeOutPeriod;
            binding.SendTimeout = timeOutPeriod;
            binding.OpenTimeout = timeOutPeriod;
            binding.CloseTimeout = timeOutPeriod;

            return binding;
            }
        }
    }
