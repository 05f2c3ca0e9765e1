namespace Ixvoto.Utilities.ViewModel.PropertyInspector
{
    public class RefreshBadgesEventArguments
    {
    }
}
