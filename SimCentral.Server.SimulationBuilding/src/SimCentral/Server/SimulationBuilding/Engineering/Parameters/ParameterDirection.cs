namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    /// <summary>
    /// The direction a parameter is written with in an exported diagram; None writes it as the scalar (index 0).
    /// </summary>
    public enum ParameterDirection
    {
        None,
    }
}
