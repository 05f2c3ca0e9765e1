/*
 * Single call that adds a formula string or returns an existing one.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IStringsManager
    {
        string AddOrGetFormula(string formula);
    }
}
