namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using Interfaces;

    /// <summary>
    /// A thermodynamic diagram of a connection's fluid (heat curve, phase envelope).
    /// </summary>
    public abstract class ThermoDiagramExtended : ThermoDiagram, IThermoDiagramExtended
    {
        protected ThermoDiagramExtended(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }
    }
}
