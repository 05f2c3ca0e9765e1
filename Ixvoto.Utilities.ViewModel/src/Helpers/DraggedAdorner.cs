namespace Ixvoto.Utilities.ViewModel.Helpers
{
    public class DraggedAdorner
    {
    }
}
