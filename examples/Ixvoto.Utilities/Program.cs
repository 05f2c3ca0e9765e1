using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Messaging;

namespace Ixvoto.Utilities.Example
{
    /// <summary>
    /// A part of this program: MEF hands it the library's message bus.
    /// </summary>
    [Export]
    public class Greeter
    {
        private readonly IMessageBus messageBus;

        [ImportingConstructor]
        public Greeter(IMessageBus messageBus)
        {
            this.messageBus = messageBus;
            messageBus.Subscribe<string>(name => LogUtilities.LogInfo("Hello, {0}!", name));
        }

        public void Greet(string name) => messageBus.Publish(name);
    }

    /// <summary>
    /// Composes this program's parts with the library's through MefBootstrap and logs through
    /// LogUtilities to the console, timing the composition in the DiagTimeReport category.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            LogUtilities.ResetLogger(new TextWriterLogger(Console.Out));
            LogUtilities.DiagTimeReport.IsDiagnosticFlagsOn = true;

            using (LogUtilities.DiagTimeReport.Measure.Block("Compose", nameof(MefBootstrap.TryInitialize)))
            {
                MefBootstrap.TryInitialize(new[] { typeof(Program).Assembly });
            }

            ServiceProvider.Instance.GetService<Greeter>().Greet(args.Length > 0 ? args[0] : "world");
            MefBootstrap.DisposeContainer();
            LogUtilities.LogMilestone("Done");
            return 0;
        }
    }
}
