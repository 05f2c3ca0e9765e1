using System;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Thermo.Fluids.BlackOil
{
    /// <summary>
    /// Plug-in entry class. It builds the black-oil equation-set type from the type's parameters
    /// and passes on that type's parameter error. It does not create fluid types.
    /// </summary>
    public sealed class Main : IExternalClass
    {
        private string errorMsg;

        /// <see cref="IExternalClass.Version" />
        public string Version
        {
            get { return "Version 1.0.0.0"; }
        }

        /// <see cref="IExternalClass.CreateEquationSetType(string,string[],out IExternalEquationSetType)" />
        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            equationSetType = new BlackOilEquationSetType(parameters);
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        /// <see cref="IExternalClass.GetErrorInformation(out string)" />
        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
            return !string.IsNullOrEmpty(errorDescription) ? Severity.Error : Severity.None;
        }

        /// <see cref="IExternalClass.CreateFluidType(string,string[],out IExternalFluidType)" />
        public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            throw new NotImplementedException();
        }

        /// <see cref="IExternalClass.Dispose()" />
        public void Dispose()
        {
        }

        /// <summary>
        /// The black-oil class factory method.
        /// </summary>
        /// <param name="dumpFile">SimCentral's project components xml file (not read).</param>
        /// <returns>IExternalClass machine</returns>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            return new Main();
        }
    }
}
