namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// What the simulation knows of its contents: the names of all its variables and parameters,
    /// by object id.
    /// </summary>
    public interface ISimulationInformation
    {
        Dictionary<long, string> AllVariablesAndParametersNamesInSimulation { get; }
    }
}
