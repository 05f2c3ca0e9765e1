/*
 * Lists the kinds of argument a condition expression can refer to.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public enum ArgumentType
    {
        Parameter,
        Variable,
        Port,
        Condition,
        SpecialPseudo,
    }
}
