/*
 * Builds the WCF binding chosen at construction: a named-pipe or a TCP binding, each with security
 * off, buffer and message sizes at int.MaxValue, and reader quotas that lift every limit except a
 * nesting depth of 32.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Ixvoto.Utilities.Bindings
{
    public class WcfBindings
    {
        private readonly bool isNamedPipeBinding;
        
        public WcfBindings(bool isNamedPipeBinding)
        {
            this.isNamedPipeBinding = isNamedPipeBinding;
        }

        /// <summary>
        /// Each read of these properties builds a new instance, so two bindings never share
        /// settings objects; TCP port sharing is on.
        /// </summary>
        private static NetTcpBinding NetTcpBinding => new NetTcpBinding {
            MaxBufferSize = int.MaxValue,
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas = ReaderQuotas,
            Security = {
                Mode = SecurityMode.None
            },
            PortSharingEnabled = true
        };

        private static NetNamedPipeBinding NetNamedPipeBinding => new NetNamedPipeBinding {
            MaxBufferSize = int.MaxValue,
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas = ReaderQuotas,
            Security = {
                Mode = NetNamedPipeSecurityMode.None
            }
        };

        private static XmlDictionaryReaderQuotas ReaderQuotas => new XmlDictionaryReaderQuotas {
            MaxDepth = 32,
            MaxStringContentLength = int.MaxValue,
            MaxArrayLength = int.MaxValue,
            MaxBytesPerRead = int.MaxValue,
            MaxNameTableCharCount = int.MaxValue
        };

        public Binding GetBinding()
        {
            // The cast gives both branches of the conditional the common type Binding.
            return isNamedPipeBinding ? (Binding)NetNamedPipeBinding : NetTcpBinding;
        }
    }
}
