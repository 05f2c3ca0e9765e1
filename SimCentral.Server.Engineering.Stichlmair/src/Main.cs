using System;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.Stichlmair
{
    /// <summary>
    /// Defines the <see cref="Main" />
    /// </summary>
    public sealed class Main : IExternalClass
    {
        /// <summary>
        /// The error message
        /// </summary>
        string errorMsg;

        /// <summary>
        /// Gets a value indicating the Version
        /// </summary>
        public string Version => "Version 1.0.0.0";

        /// <summary>
        /// Creates the external equation set type.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="equationSetType">Type of the equation set.</param>
        /// <returns></returns>
        public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
        {
            // The XML coefficient table is parsed here on every call. A parse failure does not
            // throw; it is recorded on the new type and comes back as the severity returned below.
            equationSetType = new StichlmairEquationSetType(Resources.StichlmairData);
            // Keeps the type's message so this class's GetErrorInformation reports the result of
            // the latest CreateEquationSetType call. Before any call the field is null.
            return equationSetType.GetErrorInformation(out errorMsg);
        }

        /// <summary>
        /// Creates the fluid type.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <returns></returns>
        public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
        {
            //This is non-fluid class and hence this ExternalFluidType will not be implemented
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        /// <param name="errorDescription">The error description.</param>
        /// <returns></returns>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // Null and empty both count as no error, so the out value is never null.
            errorDescription = (!string.IsNullOrEmpty(errorMsg)) ? errorMsg : string.Empty;
            if (!string.IsNullOrEmpty(errorDescription))
            {
                return Severity.Error;
            }

            return Severity.None;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The InitializeClass
        /// </summary>
        /// <param name="dumpFile">The dumpFile<see cref="string"/></param>
        /// <returns>The <see cref="IExternalClass"/></returns>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            //"dumpFile" is no longer used, retaining in signature to avoid breaking code in test folder and other places
            return new Main();
        }
    }
}
