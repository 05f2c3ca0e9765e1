namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.TernaryDiagrams
{
    /// <summary>
    /// A ternary diagram as its data generator reads it (InternalTernaryDiagramBase).
    /// </summary>
    public interface IInternalTernaryDiagramBase : IInternalThermoDiagramBase
    {
        string FirstComponentStr { get; }

        string SecondComponentStr { get; }

        string ThirdComponentStr { get; }

        string TemperatureUom { get; }
    }
}
