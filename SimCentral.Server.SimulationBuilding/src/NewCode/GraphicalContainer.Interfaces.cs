namespace NewCode
{
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

    /// <summary>
    /// The container's own graphics members, over the helpers its owner calls with itself as owner.
    /// </summary>
    public partial class GraphicalContainer
    {
        private IGraphicalContainer OwnerContainer => this.owner as IGraphicalContainer ?? this;

        public ICanvasGraphicalObject AddGraphicalObject(string name) => this.AddGraphicalObject(this.OwnerContainer, name);

        public void LoadGraphicData() => this.LoadGraphicData(this.owner);

        public bool RemoveGraphicalObject(string name) => this.RemoveGraphicalObject(name, out _);

        public string UniqueName(string root) => this.UniqueName(this.OwnerContainer, root);
    }
}
