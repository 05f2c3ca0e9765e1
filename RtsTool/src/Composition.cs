/*
 * Builds the MEF container for the tool by registering fixed service instances as exports
 * alongside every part found in the given assemblies. ReferencedAssemblies holds this executing
 * assembly plus the assemblies that define the three named types, and can be passed straight to
 * CreateCompositionContext.
 */
using System.Collections.Generic;
using System.Composition.Hosting;
using System.Reflection;
using SimCentral.Logging.Serilog;
using SimCentral.PlatformAbstractions.Interfaces.IO;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.PlatformAbstractions.IO;
using SimCentral.PlatformAbstractions.Threading;
using SimCentral.Shared.Directory;
using SimCentral.Shared.FileSystem;
using SimCentral.Shared.ProcessSupport;

namespace RtsTool {
    public static class Composition {
        public static IEnumerable<Assembly> ReferencedAssemblies { get; } = new[] {
            Assembly.GetExecutingAssembly(),
            typeof(RtsTaskCommon.Composition).Assembly,
            typeof(SimCentral.Rts.Shared.Composition).Assembly,
            typeof(EventSinkFactory).Assembly
        };

        public static CompositionHost CreateCompositionContext(IEnumerable<Assembly> assemblies) {
            // One IOFactory instance is both exported and handed to FileService, so FileService
            // and anything importing IIOFactory share the same factory.
            IIOFactory ioFactory = new IOFactory();
            return new ContainerConfiguration()
                .WithExport(ioFactory)
                .WithExport(new AncestorDirectoryEntryLocator())
                .WithExport(new FileService(ioFactory))
                .WithExport<IThreadingFactory>(new ThreadingFactory())
                .WithAssemblies(assemblies)
                .WithExport(new ProcessService())
                .CreateContainer();
        }
    }
}
