namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The values of a variable's data as stored (for copying one variable's data into another).
    /// </summary>
    public interface IVariableDataInternal
    {
        double ValueInternal { get; }

        double DefaultValueInternal { get; }
    }
}
