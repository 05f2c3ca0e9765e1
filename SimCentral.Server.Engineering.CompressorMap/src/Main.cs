using System;
using System.Linq;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.CompressorMap
{
    /// <summary>
    /// The class the host loads the compressor map plug-in through: it makes the compressor map
    /// equation set types, revision 1 (speed and geometry references, non-dimensional maps) when
    /// the parameters hold "Revision=1", else revision 0 (speed and suction pressure).
    /// </summary>
    public sealed class Main : IExternalClass
    {
        private string errorMsg;

        public static IExternalClass InitializeClass(string dumpFile)
        {
            return new Main();
        }

        public string Version => "Version " + typeof(Main).Assembly.GetName().Version;

        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            parameters = parameters ?? new string[0];
            string revision = parameters.Where(p => p.StartsWith("Revision", StringComparison.OrdinalIgnoreCase))
                                        .Select(p => p.Substring(p.IndexOf('=') + 1).Trim())
                                        .FirstOrDefault();
            if (revision == "1")
            {
                equationSetType = new Rev1.CompMapEquationSetType(parameters);
            }
            else
            {
                equationSetType = new CompMapEquationSetType(parameters);
            }

            // The curve data's faults are the type's errors; they are kept here for GetErrorInformation.
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            throw new NotImplementedException();
        }

        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = errorMsg ?? string.Empty;
            return errorDescription.Length == 0 ? Severity.None : Severity.Error;
        }

        public void Dispose()
        {
        }
    }
}
