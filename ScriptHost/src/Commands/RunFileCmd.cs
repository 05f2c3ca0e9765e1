/*
 * Implements the run-file command. It builds a resolver seeded with the common references and
 * imports from ScriptRunnerDefaults and creates a ScriptRunner on a Host with null api options. It
 * then passes the script file and the user's references, imports and library folders to
 * ExplicitRun. The three options are static so that evaluate and interactive reuse the same option
 * objects.
 */
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Shared;
using System;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Threading.Tasks;

namespace ScriptHost.Commands
{
    internal class RunFileCmd
    {
        internal static Option<string> ReferencesOption = 
            new Option<string>(new[] { "--references", "-r" }, "Reference metadata from the specified semi-colon delimited list of assemblies");
        internal static Option<string> ImportsOption =
            new Option<string>(new[] { "--imports", "-i" }, "Imports the specified semi-colon delimited list of namespaces");
        internal static Option<string> LibsOption =
            new Option<string>(new[] { "--libs", "-l" }, "Semi-colon delimited list of directories where to look for assemblies");

        internal static async Task Run(string scriptFile,
            string references, string imports, string libs)
        {
            var resolver = new Resolver(
                ScriptRunnerDefaults.GetCommonReferences(),
                ScriptRunnerDefaults.GetCommonImports());

            var scriptRunner = new ScriptRunner(resolver, new Host().SetApiOptions(null));

            await scriptRunner.ExplicitRun(true, false, references, imports, libs, new[] { scriptFile }).ConfigureAwait(false);
        }

        internal static Command Configure()
        {
            var cmd = new Command("run-file", "Run a .csx file directly and exit when done.  #r and #load supported, similar to csi.exe")
            {
                new Argument
                {
                    ArgumentType = typeof(string),
                    Description = "script-file.csx file",
                    Name = "script-file"
                },
                ReferencesOption,
                ImportsOption,
                LibsOption
            };

            // Parameters bind by name: scriptFile to script-file, and the rest to the option names
            // without dashes.
            cmd.Handler = CommandHandler.Create<string, string, string, string>(Run);
            return cmd;
        }
    }
}
