/*
 * Declares an extension interface that adds no members beyond its ISetContext base.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    public interface ISimManagerExtension : Ixvoto.Utilities.DependencyContainer.ISetContext<ISimManagerExtension, ISimManagerViewModel>
    {
    }
}
