/*
 * Passes equation-set requests from the simulation host to the native thermo server and wraps the
 * handle it returns. CreateEquationSetType sends the external name, this root's entry-point number
 * and the parameter strings in one native call, and turns a nonzero handle into a FluidStateType.
 * Errors come from two places. A message set by this root itself wins in GetErrorInformation, and
 * only when it is empty is the native server's last error fetched, in two calls: first its length,
 * then its text.
 */
using System;
using System.Text;
using SimSci.SimCentral.Interfaces;

namespace Thermo
{
    /// <summary>
    /// The root object the equation server gets from <see cref="BinaryParameters"/> and
    /// <see cref="ComponentProperties"/>: it makes the thermo server's equation set types (fluid
    /// states) for its entry point.
    /// </summary>
    public sealed class Root : IExternalClass
    {
        /// <summary>What a root serves; the number goes to the thermo server.</summary>
        public enum EntryPoint
        {
            BinaryParameters,
            ComponentProperties,
        }

        public static Root ThermoBinaryParametersRoot { get; set; }

        public static Root ThermoComponentPropertiesRoot { get; set; }

        private readonly EntryPoint entryPoint;
        private string errorMessage = string.Empty;

        public Root(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
        }

        public string Version => "Version " + typeof(Root).Assembly.GetName().Version;

        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            // Cleared on every call, so a message left by an earlier CreateFluidType does not hide
            // the native server's own error in GetErrorInformation.
            errorMessage = string.Empty;
            // A null array is sent as an empty one, so the native side receives a count of 0 with
            // an empty array instead of a null reference.
            parameters = parameters ?? new string[0];
            IntPtr fluidStateTypePtr = IntPtr.Zero;
            var returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPServer_CreateEquationSetType(
                externalName, (int)entryPoint, parameters.Length, parameters, ref fluidStateTypePtr);
            // The native severity is returned even when no handle came back. A zero handle gives a
            // null equation set type.
            equationSetType = fluidStateTypePtr == IntPtr.Zero ? null : new FluidStateType(fluidStateTypePtr);
            return returnValue;
        }

        public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            fluidType = null;
            errorMessage = "The thermo root makes equation set types only, not fluid types.";
            return Severity.Error;
        }

        /// <summary>The thermo server's last error, or this root's own.</summary>
        public Severity GetErrorInformation(out string errorDescription)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorDescription = errorMessage;
                return Severity.Error;
            }

            int length = 0;
            var returnValue = (Severity)ThermoAccess.DllImportNativeMethods.THPServer_GetErrorInformation_strlen(ref length);
            if (returnValue == Severity.None)
            {
                errorDescription = string.Empty;
                return returnValue;
            }

            // The length from the first native call sizes the buffer that the second call fills.
            var sb = new StringBuilder(length);
            ThermoAccess.DllImportNativeMethods.THPServer_GetErrorInformation(length, sb);
            errorDescription = sb.Replace("\n", Environment.NewLine).ToString();
            return returnValue;
        }

        public void Dispose()
        {
        }
    }
}
