namespace Ixvoto.Utilities.ViewModel.Helpers
{
    public class InsertionAdorner
    {
    }
}
