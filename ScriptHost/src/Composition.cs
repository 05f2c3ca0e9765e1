/*
 * Builds the MEF composition host for the program by scanning a fixed list of assemblies for parts
 * and adding hand-made service instances as extra exports.
 */
using System.Collections.Generic;
using System.Composition.Hosting;
using System.Reflection;
using RtsTaskCommon;
using SimCentral.PlatformAbstractions;
using SimCentral.PlatformAbstractions.IO;
using SimCentral.PlatformAbstractions.Interfaces.IO;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.PlatformAbstractions.Threading;
using SimCentral.Rts.Shared;
using SimCentral.Shared.Directory;
using SimCentral.Shared.FileSystem;

namespace ScriptHost
{
    public static class Composition
    {
        /// <summary>
        /// The executing assembly is listed so Program and Bootstrap are found as parts, and the
        /// two logging assemblies are listed so their exported parts join the container.
        /// </summary>
        public static IEnumerable<Assembly> ReferencedAssemblies { get; } = new[]
        {
            Assembly.GetExecutingAssembly(),
            typeof(RtsTaskCommon.Composition).Assembly,
            typeof(SimCentral.Rts.Shared.Composition).Assembly,
            
            typeof(SimCentral.Logging.Serilog.EventSinkFactory).Assembly,
            typeof(SimCentral.Logging.GRPC.LogClient).Assembly
        };
        
        public static CompositionHost CreateCompositionContext(IEnumerable<Assembly> assemblies)
        {
            // One factory instance is both exported and passed into FileService, so the exported
            // IIOFactory and the one FileService uses are the same object.
            IIOFactory ioFactory = new IOFactory();

            // Instances given to WithExport are registered as they are, next to the parts
            // discovered in the assemblies, and the caller owns the returned host and must dispose
            // it.
            return new ContainerConfiguration()
                .WithAssemblies(assemblies)
                .WithExport(ioFactory)
                .WithExport(new AncestorDirectoryEntryLocator())
                .WithExport(new FileService(ioFactory))
                .WithExport<IThreadingFactory>(new ThreadingFactory())
                .WithExport(new SimCentral.Shared.ProcessSupport.ProcessService())
                .CreateContainer();
        }
    }
}
