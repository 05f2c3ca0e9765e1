/*
 * Declares an internal extension of IFlowsheet that adds no members.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.Interfaces;

    public interface IInternalFlowsheet : IFlowsheet
    {
    }
}
