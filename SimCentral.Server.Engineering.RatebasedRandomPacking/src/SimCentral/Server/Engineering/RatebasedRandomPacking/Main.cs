using System;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.RatebasedRandomPacking
{
    /// <summary>
    /// Class Main.
    /// Provides the <see cref="IExternalClass"/> to create an external type for the PRI.rateBasedRandomPacking model.
    /// </summary>
    /// <seealso cref="SimSci.SimCentral.Interfaces.IExternalClass" />
    public sealed class Main : IExternalClass, IDisposable
    {
        /// <summary>
        /// Holds the error text from the most recent CreateEquationSetType call. Each call
        /// overwrites it, so GetErrorInformation reports only the latest load.
        /// </summary>
        private string errorMsg;

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version => "Version 1.0.0.0";

        /// <summary>
        /// Creates the type of the equation set.
        /// </summary>
        /// <param name="externalName">Name of the resource.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="equationSetType">Type of the table equation set.</param>
        /// <returns>Severity.</returns>
        public Severity CreateEquationSetType(string externalName, string[] parameters,
            out IExternalEquationSetType equationSetType)
        {
            // Every call builds a new type and parses the embedded XML again. A parse failure does
            // not throw here; it comes back through GetErrorInformation below.
            equationSetType = new  RandomPackingEquationSetType(Resources.RandomPackingData);
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        /// <summary>
        /// Main external type errors.
        /// </summary>
        /// <param name="errorDescription">The error description.</param>
        /// <returns>Severity.</returns>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // A null message is turned into an empty string, so callers never receive null, and
            // that case counts as OK.
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
            return string.IsNullOrEmpty(errorDescription) ? Severity.OK : Severity.Error;
        }

        /// <summary>
        /// Creates the type of the table fluid.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public Severity CreateFluidType(string externalName, string[] parameters,
            out IExternalFluidType fluidType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Creates the external class instance.
        /// </summary>
        public static IExternalClass InitializeClass(string dumpFile) => new Main();
    }
}
