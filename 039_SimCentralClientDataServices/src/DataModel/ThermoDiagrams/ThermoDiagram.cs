namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using Interfaces;

    /// <summary>
    /// A thermodynamic diagram of a flowsheet (binary or ternary phase diagram).
    /// </summary>
    public abstract class ThermoDiagram : SimObject, IThermoDiagram
    {
        protected ThermoDiagram(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }
    }
}
