namespace SimCentral.Client.ViewModel.FluidEditor
{
    public class FluidEditorComponentViewModel
    {
    }
}
