namespace SimCentral.Client.ViewModel.RunScript
{
    public interface IScriptRunner
    {
    }
}
