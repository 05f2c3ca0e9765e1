namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The array shape and values a variable instance holds for itself (VariableInstanceState).
    /// </summary>
    public interface IVariableInstanceState
    {
    }
}
