namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Gives names for new simulations.
    /// </summary>
    public interface ISimulationNameGenerator
    {
        string GetNextSimName();

        /// <summary>Starts the numbering over, so that numbers freed by a deletion are given again.</summary>
        void ResetNumbering();
    }
}
