/*
 * Declares grouping details: a group name, a sequence id, a description and whether the group is
 * expanded by default.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public interface IGroupable
    {
        string Group { get; }
        int ModelGroupSequenceId { get; }
        string ModelGroupDescription { get; }
        bool GroupIsExpandedByDefault { get; }
    }
}
