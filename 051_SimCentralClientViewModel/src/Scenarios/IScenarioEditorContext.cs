namespace SimCentral.Client.ViewModel.Scenarios
{
    public interface IScenarioEditorContext
    {
    }
}
