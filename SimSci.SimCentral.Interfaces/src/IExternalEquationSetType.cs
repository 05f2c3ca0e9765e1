using System;

namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// A configured kind of external equation set; it creates the sets that the solver evaluates.
    /// </summary>
    public interface IExternalEquationSetType : IDisposable
    {
        Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet);

        Severity GetErrorInformation(out string errorDescription);

        Severity GetPropertyValues(string name, double[] values);
    }
}
