namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>How a connector is routed (the connector's routing menu and its segments).</summary>
    public enum RoutingType
    {
        Automatic,
        Manual,
        Straight,
        Orthogonal,
        DamBuster,
    }
}
