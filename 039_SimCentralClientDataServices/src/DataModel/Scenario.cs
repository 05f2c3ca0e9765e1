namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// A scenario of a simulation.
    /// </summary>
    public class Scenario : SimObjectEntity, IScenario
    {
        public Scenario(ISimulation simulation, string name)
            : base(simulation, name, "Scenario")
        {
        }
    }
}
