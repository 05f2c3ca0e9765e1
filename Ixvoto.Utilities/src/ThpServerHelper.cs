/*
 * Finds the server's user library folder by reading a "userlib" element from THPServer.dll.config.
 * It turns the element's $(NAME) tokens into environment variables, expands them and makes the
 * path absolute relative to the config file's folder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ixvoto.Utilities
{
    public static class ThpServerHelper
    {
        public const string ThpServerDllConfig = "THPServer.dll.config";

        public const string ThpServerThermoFolder = "Thermo";

        public static string GetThpServerUserLibFolderFromConfig(string thpServerDllConfig)
        {
            var xml = XDocument.Load(thpServerDllConfig);
            // Single throws unless the file has exactly one "userlib" element.
            var elem = xml.Descendants("userlib").Single();
            string userlib = elem.Value;

            // The lazy match rewrites each token on its own, so "$(A)\$(B)" becomes "%A%\%B%"
            // rather than one span from the first "(" to the last ")".
            userlib = System.Text.RegularExpressions.Regex.Replace(userlib, @"\$\((.*?)\)", "%$1%");
            // For example "$(User)\lib" becomes "%User%\lib" after the first replace, then
            // "%userprofile%\lib" here, ready for expansion.
            userlib = System.Text.RegularExpressions.Regex.Replace(userlib, "%user%", "%userprofile%", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            userlib = Environment.ExpandEnvironmentVariables(userlib);
            // A relative userlib is resolved against the config file's folder; when the path has
            // no folder, the current directory is used.
            string fullPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thpServerDllConfig) ?? string.Empty, userlib));
            return fullPath;
        }

        [ExcludeFromCodeCoverage]
        public static string GetThpServerUserLibFolder(string serverConfigFile)
        {
            // The DLL config is expected in the same folder as the given server config file.
            return GetThpServerUserLibFolderFromConfig(Path.Combine(Path.GetDirectoryName(serverConfigFile), ThpServerDllConfig));
        }
    }
}
