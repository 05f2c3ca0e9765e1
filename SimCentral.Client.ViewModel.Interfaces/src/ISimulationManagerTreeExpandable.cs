/*
 * A simulation manager tree node whose expanded state is settable.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface ISimulationManagerTreeExpandable
    {
        bool IsExpanded { get; set; }
    }
}
