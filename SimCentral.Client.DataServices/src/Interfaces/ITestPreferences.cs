/*
 * Declares an empty preferences contract, so implementers need provide no members.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITestPreferences
    {
    }
}
