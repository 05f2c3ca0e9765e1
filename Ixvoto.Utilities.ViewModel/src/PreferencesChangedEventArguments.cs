namespace Ixvoto.Utilities.ViewModel
{
    /// <summary>
    /// Published on the message bus when the user changes a preference: the name of the
    /// preference that changed.
    /// </summary>
    public class PreferencesChangedEventArguments
    {
        public PreferencesChangedEventArguments(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
