/*
 * Key names for a connector's graphical values; each constant equals its own identifier through
 * nameof, so renaming a constant also changes the stored key. GraphicalPropertiesExtension looks
 * for keys ending in StartPointPositionX to read a BVLE variable.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public static class ConnectorGraphicalProperties
    {
        public const string StartPointPositionX = nameof(StartPointPositionX);
        public const string StartPointPositionY = nameof (StartPointPositionY);
        public const string EndPointPositionX = nameof(EndPointPositionX);
        public const string EndPointPositionY = nameof(EndPointPositionY);
        public const string IntermediatePointPositionX = nameof(IntermediatePointPositionX);
        public const string IntermediatePointPositionY = nameof(IntermediatePointPositionY);
        public const string SourcePortLength = nameof(SourcePortLength);
        public const string TargetPortLength = nameof(TargetPortLength);
        public const string IntermediatePointPosition = nameof(IntermediatePointPosition);
    }
}
