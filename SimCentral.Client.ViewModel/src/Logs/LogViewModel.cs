/*
 * Backs the log pane by exposing the editor state the pane shows and a command that clears the log
 * preference when the pane closes. It is exported through MEF and built by its importing
 * constructor, which takes the client data model.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.ViewModel.Logs
{
    [Export]
    public class LogViewModel : NotificationObject, ISimplePaneViewModel
    {
        private ILogEditorState logEditorState;

        [ImportingConstructor]
        public LogViewModel(IClientDataModel clientDataModel)
        {
            // The check runs before the closure below captures clientDataModel, so a missing model
            // fails at construction rather than when the pane closes.
            Extensions.ThrowIfNullArgument(clientDataModel, "clientDataModel", "");

            // Command for when the Log pane is closed.
            PaneClosing = new DelegateCommand(_ =>
            { clientDataModel.Preferences.IsLogChecked = false; });
        }

        public ICommand PaneClosing { get; }

        #region properties

        /// <summary>
        ///     Log editor state.
        /// </summary>
        public ILogEditorState LogEditorState
        {
            get { return logEditorState; }
            // Nothing in this class assigns this, so it stays null until a caller sets it.
            set { SetProperty(ref logEditorState, value); }
        }
        #endregion
    }
}
