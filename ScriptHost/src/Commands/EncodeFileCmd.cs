/*
 * Implements the encode-file command: it reads a script file as UTF-8, converts the text to base64
 * with Common.EncodeToBase64 and prints the result, which is the form the evaluate command decodes
 * when --encoded is set.
 */
using RtsTaskCommon;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.IO;
using System.Text;

namespace ScriptHost.Commands
{
    internal class EncodeFileCmd
    {
        private static void Run(string scriptFile)
        {
            string scriptBody = File.ReadAllText(scriptFile, Encoding.UTF8);
            string base64EncodedScriptBody = Common.EncodeToBase64(scriptBody);
            System.Console.WriteLine(base64EncodedScriptBody);
        }

        internal static Command Configure()
        {
            var cmd = new Command("encode-file", 
                "Given a .csx file, encodes the contents to base64 so that the output can be used with the '--encoded' option of the 'evaluate' command")
            {
                new Argument
                {
                    ArgumentType = typeof(string),
                    Description = "script-file.csx file",
                    Name = "script-file"
                }
            };

            // Run's scriptFile parameter is bound by name to the script-file argument, so renaming
            // it breaks the binding.
            cmd.Handler = CommandHandler.Create<string>(Run);

            return cmd;
        }
    }
}
