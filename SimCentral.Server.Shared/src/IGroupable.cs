namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A variable or parameter shown in a group of its model (the client's property grids group
    /// by it).
    /// </summary>
    public interface IGroupable : ISimObject
    {
        string Group { get; set; }

        int ModelGroupSequenceId { get; }

        string ModelGroupDescription { get; }

        bool GroupIsExpandedByDefault { get; }
    }
}
