/*
 * Implements the evaluate command. The expression is first base64-decoded when --encoded is set,
 * then written as UTF-8 to a temporary file and run through RunFileCmd.Run with the same
 * reference, import and library options as run-file. Inline expressions and script files therefore
 * share one execution path.
 */
using RtsTaskCommon;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Shared;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ScriptHost.Commands
{
    internal class EvalCmd
    {
        private static async Task Run(bool encoded, string expression,
            string references, string imports, string libs)
        {
            if (encoded)
            {
                expression = Common.DecodeFromBase64(expression);
            }

            // GetTempFileName creates the file, and the finally below deletes it whether the
            // script succeeds or throws.
            string scriptFile = Path.GetTempFileName();
            File.WriteAllText(scriptFile, expression, Encoding.UTF8);
            try
            {
                await RunFileCmd.Run(scriptFile, references, imports, libs).ConfigureAwait(false);
            }
            finally
            {
                File.Delete(scriptFile);
            }
        }

        internal static Command Configure()
        {
            var cmd = new Command("evaluate", 
                "Evaluate the expression specified on the command line directly.")
            {
                new Argument
                {
                    ArgumentType = typeof(string),
                    Description = "C# expression",
                    Name = "expression"
                },
                RunFileCmd.ReferencesOption,
                RunFileCmd.ImportsOption,
                RunFileCmd.LibsOption,
                new Option<bool>("--encoded", 
                    "Expression is specified in Base64. Use this to specify an expression that requires complex quotes and curly braces.")
            };

            // Handler parameters are bound by name to the argument and options, not by their order
            // in the list above.
            cmd.Handler = CommandHandler.Create<bool, string, string, string, string>(Run);

            return cmd;
        }
    }
}
