namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The flags of a variable declaration that are copied with it but not shown through IVariableDeclaration.
    /// </summary>
    public interface IVariableDeclarationInternal
    {
        bool IsFavorite { get; }

        bool IsGlobal { get; }
    }
}
