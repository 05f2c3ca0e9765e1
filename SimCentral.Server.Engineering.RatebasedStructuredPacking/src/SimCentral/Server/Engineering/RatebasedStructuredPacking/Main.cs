/*
 * Entry point for the host: InitializeClass returns a fresh Main, and CreateEquationSetType builds
 * a StructuredPackingEquationSetType from the embedded coefficient XML resource. It then copies
 * that object's error text into errorMsg, so Main.GetErrorInformation afterwards reports the same
 * parse error the equation set type reported.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.RatebasedStructuredPacking
{
    public sealed class Main : IExternalClass
    {
        #region Fields

        /// <summary>
        /// Last error text taken from the created equation set type; null or empty means no error.
        /// </summary>
        private string errorMsg;

        #endregion

        #region Properties

        /// <see cref="IExternalClass.Version" />
        public string Version
        {
            get { return "Version 1.0.0.0"; }
        }

        #endregion

        /// <see cref="IExternalClass.CreateEquationSetType(string,string[],out IExternalEquationSetType)" />
        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            equationSetType = new StructuredPackingEquationSetType(Resources.StructuredPackingData);
            // Each call parses the resource again and overwrites errorMsg, so a later successful
            // creation clears an earlier error; externalName and parameters are not read, and the
            // returned severity is Error only when parsing failed.
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        /// <see cref="IExternalClass.GetErrorInformation(out string)" />
        public Severity GetErrorInformation(out string errorDescription)
        {
            // Null is turned into an empty string so callers never receive null.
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
        /// The structured packing class factory method.
        /// </summary>
        /// <param name="dumpFile">SimCentral's project components xml file.</param>
        /// <returns>IExternalClass machine</returns>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            // dumpFile is not read; each call returns a new Main with no stored error.
            return new Main();
        }

    }
}
