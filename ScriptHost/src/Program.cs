/*
 * Runs as a command-line host. Main builds the composition container and resolves Program with its
 * injected settings and serve command. It then runs a System.CommandLine root command made of the
 * serve, run-file, eval, encode-file and interactive subcommands. The process ends through
 * Environment.Exit with the exit code that the command returns.
 */
using System;
using System.CommandLine.Invocation;
using System.ComponentModel;
using System.Composition;
using System.IO;
using RtsTaskCommon;
using RtsTaskSupport;
using SimCentral.Rts.Shared.Container;
using ScriptHost.Commands;
using System.CommandLine;
using System.CommandLine.Binding;
using SimCentral.Shared.ProcessSupport;

namespace ScriptHost
{
    [Export]
    [Shared]
    internal class Program
    {
        internal const string AppName = "ScriptHost";
        private readonly ServeCmd serveCmd;

        [ImportingConstructor]
        public Program(ContainerSettings containerSettings, ServeCmd serveCmd)
        {
            // These values are set in the constructor, so they are in place on the shared
            // ContainerSettings before any command handler runs.
            containerSettings.ReloadRtsSettings = true;
            containerSettings.AppName = AppName;
            this.serveCmd = serveCmd;
        }

        internal static int Main(string[] args)
        {
            using (var cc = Composition.CreateCompositionContext(Composition.ReferencedAssemblies))
            {
                var program = cc.GetExport<Program>();

                return program.MainEntry(args);
            }
        }

        internal int MainEntry(string[] args)
        {
            Common.InitializeCurrentCulture();

            // Blocks on the async invocation and exits the process with its result, so the return
            // below is never reached and the using block in Main never disposes the container.
            Environment.Exit(ConfigureRootCmd().InvokeAsync(args).Result);

            return 0;
        }

        private RootCommand ConfigureRootCmd()
        {
            var root = new RootCommand("")
            {
                serveCmd.Configure(),
                RunFileCmd.Configure(),
                EvalCmd.Configure(),
                EncodeFileCmd.Configure(),
                InteractiveCmd.Configure()
            };

            root.Description = $"{AppName} {Common.GetVersionChannelAndCommitId()}";
            // Runs only when no subcommand is given, and prints a hint pointing the user to the
            // help output.
            root.Handler = CommandHandler.Create(() =>
            {
                Console.WriteLine("type --help or /?");
            });

            root.AddGlobalOption(new Option<string>(
                new[] {"--internal-settings-file", "-is"},
                "Override default path for InternalSettings.json file"));

            return root;
        }
    }
}
