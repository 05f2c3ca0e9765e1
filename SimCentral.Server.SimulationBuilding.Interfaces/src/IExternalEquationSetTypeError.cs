namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using SimSci.SimCentral.Interfaces;

    /// <summary>
    /// External equation type error/warning - e.g. Input array of wrong dimension
    /// Used for e.g. external equation diagnostics to build list of errors.
    /// </summary>
    public interface IExternalEquationSetTypeError
    {
        /// <summary>Gets or sets the sim object name this error is for.</summary>
        string SimObjName { get; set; }

        /// <summary>Gets or sets the severity of the error.</summary>
        Severity Severity { get; set; }

        /// <summary>Gets or sets the content of the message.</summary>
        string Message { get; set; }
    }
}
