namespace Ixvoto.Utilities.ViewModel
{
    public class PreferencesChangedEventArguments
    {
    }
}
