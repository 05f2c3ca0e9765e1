namespace RtsTaskCommon
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;

    using Grpc.Core;

    [ExcludeFromCodeCoverage]
    [GeneratedCode("Auto-generated code", "0.0.0.0")]
    public class OsChannel : IOsChannel
    {
        public Channel Channel { get; }

        public OsChannel(Channel Channel)
        {
            this.Channel = Channel;
        }

        public Task ShutdownAsync() => this.Channel.ShutdownAsync();
    }
}
