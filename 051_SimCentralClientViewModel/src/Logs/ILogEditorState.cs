namespace SimCentral.Client.ViewModel.Logs
{
    public interface ILogEditorState
    {
    }
}
