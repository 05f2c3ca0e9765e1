/*
 * Pairs pasted data, held as a string, with the position to paste it at.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public class PasteSource
    {
        public GraphicalProperties Position { get; set; }

        public string Data { get; set; }
    }
}
