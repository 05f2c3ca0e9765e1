using System;
using System.Linq;

using Ixvoto.Utilities;
using SimCentral.Server.Engineering.PipeTable.Rev1;
using SimSci.SimCentral.Interfaces;

using Severity = SimSci.SimCentral.Interfaces.Severity;

namespace SimCentral.Server.Engineering.PipeTable
{
    /// <summary>
    /// Main class required by Integrator to get references to equationSetTypes and fluidTypes.
    /// </summary>
    public sealed class Main : IExternalClass
    {
        #region Private Fields

        private string errorMsg;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Override of Dispose for clean up.
        /// </summary>
        public void Dispose()
        { 
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Version of the property package.
        /// </summary>
        public string Version => "Version 1.0.0.0";

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the external class instance.
        /// </summary>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            return new Main();
        }

        /// <summary>
        /// Creates the EquationSetType for the requested revision.
        /// </summary>
        /// <param name="externalName">External Name.</param>
        /// <param name="parameters">Parameters for the Equation Set Types.</param>
        /// <param name="equationSetType">The created EquationSetType.</param>
        /// <returns>Status of the call.</returns>
        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            // No parameters gives revision "1"; parameters without any "Revision" entry give "0";
            // an unrecognized revision value falls back to "1".
            string revision = GetEquationSetTypeRevision(parameters);
            switch (revision)
            {
                case "1":
                    // GetStandard returns null when no "Standard" parameter exists, and the Rev1
                    // type then falls back to the NPS table.
                    var standard = GetStandard(parameters);
                    equationSetType = new Rev1.PipeTableEquationSetType(standard);
                    break;
                default:
                    // Rev0 & default
                    equationSetType = new PipeTableEquationSetType(Resources.PipeData);
                    break;
            }
            
            // Load errors are not thrown; they surface here as Severity.Error, and the message is
            // kept in errorMsg for GetErrorInformation.
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        /// <summary>
        /// FluidTypes are not supported.
        /// </summary>
        /// <param name="externalName">External Name.</param>
        /// <param name="parameters">Parameters for Equation Set Types.</param>
        /// <param name="fluidType">The created FluidType.</param>
        /// <returns>The call status.</returns>
        public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an error message from the external plug in.
        /// </summary>
        /// <param name="errorDescription">Error description text.</param>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // A null message is normalized to an empty string so callers never receive null.
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;

            return string.IsNullOrEmpty(errorDescription) ? Severity.Ok : Severity.Error;
        }

        #endregion

        #region Private Methods

        private static string GetEquationSetTypeRevision(string[] parameters)
        {
            var validRevisions = new[] {"0", "1"};
            var setTypeRevision = "1";

            // Default revision when the plug-in is created with no parameters at all.
            if (parameters.Length == 0)
            {
                // Default is Pipe.v1 ESV
                return setTypeRevision;
            }

            // The match is a case-insensitive substring test, so any parameter containing
            // "Revision" anywhere in it is taken, not only a "Revision=" key.
            var revPrm = parameters.FirstOrDefault(nm => nm.Contains("Revision", StringComparison.CurrentCultureIgnoreCase));
            if (revPrm == null)
            {
                // Parameters exist but no Revision being used- revert to Pipe.v0 functionality
                return "0";
            }

            // IndexOf returns -1 when there is no '=', giving 0 here, so the value stays at the
            // default "1".
            var stIndex = revPrm.IndexOf('=')+1;
            if (stIndex > 0)
            {
                var endOfRevNo = revPrm.Length;
                // Everything after the first '=' is the revision; for "Revision=0" that is "0".
                setTypeRevision = revPrm.Substring(stIndex, endOfRevNo - stIndex);
            }

            // Contains, not equality, is used, so an empty value would match "0"; the empty check
            // below overrides that case.
            var validRevision = validRevisions.FirstOrDefault(vr => 
                vr.Contains(setTypeRevision, StringComparison.CurrentCultureIgnoreCase));
            if (string.IsNullOrEmpty(setTypeRevision) || string.IsNullOrEmpty(validRevision))
            {
                setTypeRevision = "1";
            }

            return setTypeRevision;
        }

        private static string GetStandard(string[] parameters)
        {
            var stdPrm = parameters.FirstOrDefault(std => std.Contains("Standard", StringComparison.CurrentCultureIgnoreCase));
            // Only the exact text "Standard=" is removed, so the remainder must match a standard
            // name exactly, for example "JIS A".
            return stdPrm?.Replace("Standard=", "");
        }


        #endregion
    }
}
