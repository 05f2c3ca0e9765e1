namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.TernaryDiagrams
{
    /// <summary>
    /// A ternary diagram as its data generator reads it (InternalTernaryDiagramBase).
    /// </summary>
    public interface IInternalTernaryDiagramBase
    {
    }
}
