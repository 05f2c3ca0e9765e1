namespace SimCentral.Client.ViewModel
{
    public interface IEditorIcons
    {
        void CleanUp();

        void SetIconImage(string fileName);
    }
}
