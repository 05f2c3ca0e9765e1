using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.Base
{
    /// <summary>
    /// Defines the functionality for IPreferenceProcessor
    /// </summary>
    public interface IPreferenceProcessor
    {
        /// <summary>
        /// Applying properties which were changed
        /// </summary>
        /// <param name="args">
        /// Preference change arguments
        /// </param>
        void ProcessPreferenceChanged(PreferencesChangedEventArguments args);
    }
}
