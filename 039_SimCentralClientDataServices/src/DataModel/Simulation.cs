namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// The client's copy of a simulation.
    /// </summary>
    public class Simulation : SimObject, ISimulation, IInternalSimulation
    {
        public Simulation(string name, long objectId, IClientDataModel clientDataModel)
            : this(name, clientDataModel)
        {
            this.ObjectId = objectId;
        }

        public Simulation(string name, IClientDataModel clientDataModel)
            : base(null, name, "Simulation")
        {
            this.ClientDataModel = clientDataModel;
        }

        public IClientDataModel ClientDataModel { get; }
    }
}
