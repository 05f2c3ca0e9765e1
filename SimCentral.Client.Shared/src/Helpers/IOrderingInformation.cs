/*
 * Exposes an integer Order that implementers use as their position.
 */
namespace SimCentral.Client.Shared.Helpers
{
    public interface IOrderingInformation
    {
        int Order { get; }
    }
}
