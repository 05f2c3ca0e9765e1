namespace SimCentral.Client.ViewModel.ModelEditor
{
    public interface IHelpUtilities
    {
    }
}
