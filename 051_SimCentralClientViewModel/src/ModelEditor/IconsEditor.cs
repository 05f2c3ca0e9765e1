namespace SimCentral.Client.ViewModel.ModelEditor
{
    using SimCentral.Client.DataServices.Interfaces;

    public class IconsEditor : IEditorIcons
    {
        public IconsEditor(string editorName, IGraphicalContainer graphicalTemplate, IClientDataModel clientDataModel)
        {
        }

        public void CleanUp()
        {
        }

        public void SetIconImage(string fileName)
        {
        }
    }
}
