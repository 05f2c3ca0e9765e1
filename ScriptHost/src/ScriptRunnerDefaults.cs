/*
 * Supplies the default assembly file names and imports that the commands and SequenceRunner
 * combine with user-supplied ones. Each call returns a new list, so a caller can change its copy
 * without affecting others.
 */
using System.Collections.Generic;

namespace ScriptHost
{
    internal static class ScriptRunnerDefaults
    {
        internal static IList<string> GetCommonReferences()
        {
            // These are file names only; they are located by searching reference directories such
            // as those SequenceRunner builds.
            return new List<string>()
            {
                "SimCentral.Scripting.Interface.dll",
                "Newtonsoft.Json.dll",
                "System.Text.Json.dll",
                "Microsoft.CSharp.dll"
            };
        }

        internal static IList<string> GetCommonImports()
        {
            // Besides namespaces, the list names types such as System.Math and System.Console.
            return new List<string>()
            {
                "System.Math",
                "System.Console",

                "System",
                "System.Linq",
                "System.Xml",
                "System.Xml.Serialization",
                "System.Xml.Linq",
                "System.Collections.Generic",
                "System.Globalization",
                "System.Diagnostics",
                "System.IO",
                "System.Reflection",
                "System.Text",
                "System.Threading.Tasks",
                "System.Threading",
                "Microsoft.Win32",
                "System.Data",
                "System.Drawing",
                "System.Runtime.CompilerServices",
                "System.Text.Encoding",
                "System.Text.Json",
                "Newtonsoft.Json",

                "SimCentral.Scripting.Interface"
            };
        }
    }
}
