using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// The owner and object type names an export request carries: the item type names the client sends as an
    /// object's type (and "Library"/"Simulation" as the area of a data query).
    /// </summary>
    public static class SimObjectTypeStrings
    {
        public static readonly string Library = nameof(SimObject.ItemTypes.Library);

        public static readonly string Simulation = nameof(SimObject.ItemTypes.Simulation);

        public static readonly string Profile = nameof(SimObject.ItemTypes.Profile);

        public static readonly string HeatCurve = nameof(SimObject.ItemTypes.HeatCurve);

        public static readonly string BVLEDiagram = nameof(SimObject.ItemTypes.BVLEDiagram);

        public static readonly string PhaseEnvelope = nameof(SimObject.ItemTypes.PhaseEnvelope);
    }
}
