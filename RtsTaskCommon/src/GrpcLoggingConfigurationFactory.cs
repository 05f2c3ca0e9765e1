/*
 * Builds one shared gRPC logging configuration on first access, targeting the web UI gRPC endpoint
 * and tagged with the context's resolved instance name.
 */
namespace RtsTaskCommon
{
    using System;
    using System.Composition;

    using SimCentral.Logging;

    [Shared]
    public class GrpcLoggingConfigurationFactory
    {
        private readonly Common common;
        private GrpcLoggingConfiguration grpcLoggingConfiguration;
        private readonly CommonContext commonContext;

        [ImportingConstructor]
        public GrpcLoggingConfigurationFactory(Common common, CommonContext commonContext)
        {
            this.common = common;
            this.commonContext = commonContext;
        }

        [Export(typeof(GrpcLoggingConfiguration))]
        public GrpcLoggingConfiguration GrpcLoggingConfiguration
        {
            // The ?? assignment builds the configuration only while the field is null, so later
            // reads return the same cached instance.
            get =>
                this.grpcLoggingConfiguration ?? (
                        this.grpcLoggingConfiguration =
                            new GrpcLoggingConfiguration(new Uri(this.common.RtsWebUiGrpcEndpoint(null)))
                            {
                                // ResolvedName derives from the container's instance qualifier,
                                // matching the name used for log folders.
                                InstanceQualifier = this.commonContext.ResolvedName,
                            });
        }
    }
}
