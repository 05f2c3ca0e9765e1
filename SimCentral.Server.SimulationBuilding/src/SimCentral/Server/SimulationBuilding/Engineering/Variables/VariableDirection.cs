namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The direction a variable is written with in an exported diagram; None writes it as the scalar (index 0).
    /// </summary>
    public enum VariableDirection
    {
        None,
    }
}
