/*
 * Kinds of grid records. Numbering starts at 1, so the default value 0 matches no member.
 */
namespace SimCentral.Client.ViewModel
{
    public enum GridRecordSequence
    {
        Parameter = 1,
        Variable = 2,
        ElevatedReference = 3,
    }
}
