namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The declaration a variable instance takes from its library variable, merged over the variables connected to it (VariableDeclaration).
    /// </summary>
    public interface IVariableDeclaration
    {
    }
}
