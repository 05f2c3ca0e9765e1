namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// The item types the client creates by name.
    /// </summary>
    public enum ObjectType
    {
        GraphicalObject
    }
}
