namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    /// <summary>
    /// The keys of a connector's points and port lengths in its graphical doubles (StartPointPositionX, ...,
    /// IntermediatePointPositionX0, ...), as GraphicalObject reads them.
    /// </summary>
    public enum FlowDataPropertyKeyExtension
    {
        StartPointPositionX,
        StartPointPositionY,
        EndPointPositionX,
        EndPointPositionY,
        IntermediatePointPositionX,
        IntermediatePointPositionY,
        SourcePortLength,
        TargetPortLength
    }

    /// <summary>
    /// Element names of a graphical object's label in the simulation file.
    /// </summary>
    public static class GraphicalObjectXmlTags
    {
        public const string Label = "Label";

        public const string Margin = "Margin";

        public const string HorizontalAlignment = "HorizontalAlignment";

        public const string VerticalAlignment = "VerticalAlignment";

        public const string Offset = "Offset";
    }

    /// <summary>
    /// Element names several simulation-file sections share (a component's name and composition, a legend).
    /// </summary>
    public static class XmlTagNames
    {
        public const string Name = "Name";

        public const string Composition = "Composition";

        public const string Legend = "Legend";
    }
}
