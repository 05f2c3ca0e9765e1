namespace Ixvoto.Utilities
{
    /// <summary>
    /// Gives the internal (calculation) unit of a class of units.
    /// </summary>
    public interface IInternalUnitsHelper
    {
        string GetInternalUnits(string uomClass);
    }
}
