using System;

namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// Root object of an external (plug-in) library; the host gets it from the static
    /// <c>InitializeClass(string dumpFile)</c> of the class that the library names.
    /// </summary>
    public interface IExternalClass : IDisposable
    {
        string Version { get; }

        Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType);

        Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType);

        Severity GetErrorInformation(out string errorDescription);
    }
}
