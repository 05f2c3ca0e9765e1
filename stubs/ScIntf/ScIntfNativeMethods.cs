// Stand-in for the licensing library scintf.dll (and the Windows calls that load it and read its
// LicenseInfo.ini), as SimCentral.Server.FrontEnd.Licensing.LicensingSubsystem calls it through
// IScIntfNativeMethods. The real library can't be had: this stand-in grants nothing. Every
// licensing call (ssi_Intsc, ssi_Opnsc, ssi_Chksc, ssi_Expsc) refuses with its reason in the
// message buffer, so the server's licence check refuses licensed calls with its own message.
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using SimCentral.Server.FrontEnd.Licensing;

namespace ScIntf
{
    [Export(typeof(IScIntfNativeMethods))]
    public class ScIntfNativeMethods : IScIntfNativeMethods
    {
        public const string Refusal = "No licence is available: this installation has no licensing library (scintf stand-in)";

        /// <summary>
        /// Loading the licensing library "succeeds": the stand-in is the library.
        /// </summary>
        public IntPtr LoadLibrary(string fileName) => new IntPtr(1);

        public bool FreeLibrary(IntPtr module) => true;

        /// <summary>
        /// Reads KEY=VALUE under [SECTION] of an INI file, as the Windows call does: the number of
        /// characters copied, the default when the file, section or key is missing.
        /// </summary>
        public int GetPrivateProfileString(string appName, string keyName, string defaultValue, StringBuilder returnedString, int size, string fileName)
        {
            var value = defaultValue ?? string.Empty;
            if (File.Exists(fileName))
            {
                string section = null;
                foreach (var rawLine in File.ReadAllLines(fileName))
                {
                    var line = rawLine.Trim();
                    if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                    {
                        section = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }

                    var equals = line.IndexOf('=');
                    if (equals > 0 && string.Equals(section, appName, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(line.Substring(0, equals).Trim(), keyName, StringComparison.OrdinalIgnoreCase))
                    {
                        value = line.Substring(equals + 1).Trim();
                        break;
                    }
                }
            }

            if (value.Length >= size)
            {
                value = value.Substring(0, Math.Max(0, size - 1));
            }

            returnedString.Clear().Append(value);
            return value.Length;
        }

        public int ssi_Intsc(StringBuilder securityString, string iniFileName, int timeoutMs) => Refuse(securityString);

        public int ssi_Opnsc(StringBuilder message, int productId) => Refuse(message);

        public int ssi_Chksc(StringBuilder message, int productId) => Refuse(message);

        public int ssi_Clssc(StringBuilder message, int productId) => Refuse(message);

        public int ssi_Extsc(StringBuilder message) => Refuse(message);

        public bool ssi_Expsc(StringBuilder message, int productId, ref long days, StringBuilder product, StringBuilder version, StringBuilder vendor, StringBuilder type)
        {
            Refuse(message);
            days = 0;
            return false;
        }

        private static int Refuse(StringBuilder message)
        {
            message.Clear().Append(Refusal);
            return 0;
        }
    }
}
