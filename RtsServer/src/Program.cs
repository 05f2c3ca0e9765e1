/*
 * Entry point that builds a composition container from the listed assemblies plus a few prebuilt
 * services, resolves Bootstrap from it and returns the exit code from Bootstrap.Main.
 */
using SimCentral.Instance.Management;
using SimCentral.Logging.GRPC;
using SimCentral.Logging.Serilog;
using SimCentral.PlatformAbstractions.Interfaces.IO;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.PlatformAbstractions.IO;
using SimCentral.PlatformAbstractions.Threading;
using SimCentral.Shared.Directory;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace RtsServer
{


	public class Program
	{
		internal const string AppName = "RtsServer";

		public static int Main(string[] args)
		{
			try
			{
				using CompositionHost container = Composition.CreateCompositionContext(Composition.ReferencedAssemblies);

				// Resolved from the container so its constructor imports are supplied.
				Bootstrap body = container.GetExport<Bootstrap>();
				return body.Main(args.ToArray());
			}
			catch (Exception ex)
			{
				// Prints the message and rethrows, so the failure still ends the process.
				Console.WriteLine(ex.Message);
				throw;
			}
		}
	}

	public static class Composition
	{
		public static CompositionHost CreateCompositionContext(IEnumerable<Assembly> assemblies)
		{
			// One factory instance backs both the IIOFactory export and the FileService, so they
			// share it.
			IIOFactory ioFactory = new IOFactory();

			// Parts are discovered from the given assemblies, and each WithExport adds one
			// prebuilt instance for its contract.
			var context =
				new ContainerConfiguration()
				.WithAssemblies(assemblies)
				.WithExport<IPathUtility>(new PathUtility())
				.WithExport<IIOFactory>(ioFactory)
				.WithExport<AncestorDirectoryEntryLocator>(new AncestorDirectoryEntryLocator())
				.WithExport<SimCentral.Shared.FileSystem.FileService>(new SimCentral.Shared.FileSystem.FileService(ioFactory))
				.WithExport<IThreadingFactory>(new ThreadingFactory())
				.WithExport<SimCentral.Shared.ProcessSupport.ProcessService>(new())
				.CreateContainer();

			return context;
		}

		// exports
		public static IEnumerable<Assembly> ReferencedAssemblies { get; } = new[]
		{
			Assembly.GetExecutingAssembly(),
			typeof(RtsTaskCommon.Composition).Assembly,
			typeof(SimCentral.Rts.Shared.Composition).Assembly,
			typeof(SimCentral.Rts.ServerLib.Composition).Assembly,
			typeof(EventSinkFactory).Assembly,
			typeof(SimCentral.Logging.GRPC.LogClient).Assembly,
		};
	}
}
