/*
 * Implements the interactive command, a console read-eval-print loop over a Roslyn C# script. Run
 * builds a resolver and a ScriptRunner, resolves the requested references, imports and library
 * folders, and hands them to Interactive. Interactive starts from an empty script and feeds each
 * typed line to ContinueWithAsync, so variables and definitions carry over between lines. Help and
 * quit words are handled before compiling, and two common compile errors are retried after a
 * simple rewrite of the line.
 */
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Scripting.Hosting;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using SimCentral.Scripting.Interface;
using System;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Scripting.Shared;
using System.Text.RegularExpressions;

namespace ScriptHost.Commands
{
    internal class InteractiveCmd
    {
        /// <summary>
        /// Set by Run before Interactive is called; Interactive reads it to build the script
        /// options.
        /// </summary>
        ScriptRunner scriptRunner;

        private int Run(string references, string imports, string libs)
        {
            var resolver = new Resolver(
                ScriptRunnerDefaults.GetCommonReferences(),
                ScriptRunnerDefaults.GetCommonImports());

            scriptRunner = new ScriptRunner(resolver, new Host().SetApiOptions(null));

            (IList<string> resolvedReferences, IList<string> resolvedImports, List<string> refDirs, bool isError) =
                resolver.ResolveRefsAndImports(references, imports, libs, string.Empty );

            Interactive(resolvedReferences, resolvedImports, refDirs);

            // The session runs even when resolution failed; the failure shows only in the returned
            // -1.
            return ((!isError) ? 0 : -1);
        }

        internal ScriptState<object> Interactive(IList<string> resolvedReferences, IList<string> imports, List<string> refDirs)
        {
            var scriptOptions = scriptRunner.GetBaseOptions(resolvedReferences, imports, refDirs, Array.Empty<string>(), null);

            // Running an empty script yields the initial state that later lines build on.
            var script = CSharpScript.Create("", scriptOptions, null, null);

            ScriptState<object> scriptState = script.RunAsync().Result;

            Console.WriteLine("Type \"#help\" for more information");
            while (true)
            {
                Console.Write("> ");
                string line = Console.ReadLine();
                if (line == null)
                    // Ctrl+Z was pressed
                    return scriptState;

                if(IsHelp(line))
                {
                    Help();
                    continue;
                }

                if (IsQuit(line))
                {
                    return scriptState;
                }

                bool done;
                // The loop repeats only when Recovery has rewritten the line; otherwise each input
                // gets one pass.
                do
                {
                    done = true;
                    try
                    {
                        // The e => true handler keeps runtime exceptions in scriptState.Exception
                        // instead of throwing them, so they are reported below and the session
                        // goes on.
                        scriptState = scriptState.ContinueWithAsync(line, scriptOptions, e => true).Result;
                    }
                    catch (CompilationErrorException e)
                    {
                        // When Recovery declines, the compilation error is reported and the
                        // state is unchanged.
                        if (Recovery(e, ref line, ref done))
                            continue;
                        ReportException(e);
                        continue;
                    }

                    if (scriptState.Exception != null)
                    {
                        ReportException(scriptState.Exception);
                    }

                    if (scriptState.ReturnValue != null)
                    {
                        Console.WriteLine(scriptState.ReturnValue.ToString());
                    }
                }
                while (!done);
            }
        }

        /// <summary>
        /// Rewrites line for one retry and clears done. A missing semicolon adds ';'
        /// (Console.Write(1) becomes Console.Write(1);), and an unknown name adds 'var ' (x = 5
        /// becomes var x = 5). The EndsWith and StartsWith guards stop the same rewrite from
        /// repeating, so a line is retried at most twice.
        /// </summary>
        private static bool Recovery(Exception e, ref string line, ref bool done)
        {
            if (e.Message.Contains("error CS1002: ; expected") && !line.EndsWith(";"))
            {
                line += ";";
                done = false;
                return true;
            }

            Match m = Regex.Match(e.Message,
                @"error CS0103: The name '(.+)' does not exist in the current context");
            if (m.Success && !line.StartsWith("var "))
            {
                line = "var " + line;
                done = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// For compile errors whose message starts with a position, only the text after it is
        /// printed: '(1,5): error CS1002: ; expected' prints 'error CS1002: ; expected'. Any other
        /// message is printed whole.
        /// </summary>
        private static void ReportException(Exception e)
        {
            if (e is CompilationErrorException)
            {
                Match m = Regex.Match(e.Message, @"^\([0-9]+,[0-9]+\): (.*)$");
                if (m.Success)
                {
                    Console.WriteLine(m.Groups[1].Value);
                    return;
                }
            }

            Console.WriteLine(e.Message);
        }

        /// <summary>
        /// Matches the whole line ignoring case, so EXIT quits but 'exit ' with a trailing space
        /// does not.
        /// </summary>
        private static bool IsQuit(string line)
        {
            return new[] { "#q", "#quit", "quit", "quit()", "exit" }.Any(
                e => line.Equals(e, StringComparison.OrdinalIgnoreCase));
        }

        private static void Help()
        {
            Console.WriteLine("#quit   Exit Interactive mode");
            Console.WriteLine("#r      Add a metadata reference to specified assembly and all its dependencies, e.g. #r \"myLib.dll\".");
            Console.WriteLine("#load   Load specified script file and execute it, e.g. #load \"myScript.csx\".");
        }

        private static bool IsHelp(string line)
        {
            return new[] { "#h", "#help" }.Any(
                e => line.Equals(e, StringComparison.OrdinalIgnoreCase));
        }

        internal static Command Configure()
        {
            var cmd = new Command("interactive", "Evaluate the expression specified on the command line directly.");
            cmd.AddAlias("i");

            var configuredInteractiveCmd = new InteractiveCmd();
            cmd.Handler = CommandHandler.Create<string, string, string>(configuredInteractiveCmd.Run);

            cmd.AddOption(RunFileCmd.ReferencesOption);
            cmd.AddOption(RunFileCmd.ImportsOption);
            cmd.AddOption(RunFileCmd.LibsOption);

            return cmd;
        }
    }
}
