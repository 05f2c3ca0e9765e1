namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface ISimulationViewModel
    {
        DataServices.Interfaces.ISimulation RelatedSimulation { get; }

        Shared.Interfaces.ICanvasEditor CanvasTemplate { get; }
    }
}
