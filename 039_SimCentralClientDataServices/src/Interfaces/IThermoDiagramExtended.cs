namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IThermoDiagramExtended : IThermoDiagram
    {
        /// <summary>
        /// The components of the diagram's fluid.
        /// </summary>
        Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents { get; set; }
    }
}
