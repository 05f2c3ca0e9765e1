namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The routing types a connector's <see cref="IConnectorGraphicalObject.Route"/> holds, by name.
    /// </summary>
    public enum ConnectorRoutingEnum
    {
        Automatic,
        Straight,
        Manual,
    }
}
