namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System.Windows;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;

    /// <summary>
    /// The help of one model shown (and edited) in the help view pane: its content is loaded from the
    /// server, edited in the pane and saved back.
    /// </summary>
    public class HelpViewModel : IxvotoViewModelBase
    {
        private readonly IDisplayMessageService displayMessageService;
        private Help help;
        private string content;
        private bool isHelpEdited;

        /// <summary>The help utilities, data model and pane services are the caller's context; the view model needs only the help and the message service.</summary>
        public HelpViewModel(HelpUtilities helpUtilities, Help help, IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, IPaneManagerServices paneManagerServices)
        {
            this.help = help;
            this.displayMessageService = displayMessageService;
            this.SaveCommand = new DelegateCommand(_ => this.Save());
            this.CancelEditCommand = new DelegateCommand(_ => this.Load());
        }

        /// <summary>The help's title: the model it describes.</summary>
        public string Title => this.help?.ModelName ?? this.help?.Name;

        /// <summary>The help text (rich text) shown and edited in the pane.</summary>
        public string Content
        {
            get => this.content;
            set
            {
                if (this.SetProperty(ref this.content, value))
                {
                    this.IsHelpEdited = true;
                }
            }
        }

        /// <summary>Whether the shown content has changes not yet saved.</summary>
        public bool IsHelpEdited
        {
            get => this.isHelpEdited;
            set => this.SetProperty(ref this.isHelpEdited, value);
        }

        public ICommand SaveCommand { get; }

        public ICommand CancelEditCommand { get; }

        /// <summary>Shows the help's content (asking the server for it when it is not loaded yet); drops any edit.</summary>
        public void Load()
        {
            if (this.help == null)
            {
                return;
            }

            if (!this.help.HelpLoaded)
            {
                this.help.LoadFromServer();
            }

            this.Content = this.help.Content;
            this.IsHelpEdited = false;
        }

        /// <summary>Sends the edited content to the server.</summary>
        public void Save()
        {
            if (this.help == null)
            {
                return;
            }

            this.help.Content = this.Content ?? string.Empty;
            this.help.UpdateOnServer();
            this.IsHelpEdited = false;
        }

        /// <summary>
        /// Whether the user keeps editing the shown help: asked only when it has unsaved changes, which
        /// are lost when the user goes on.
        /// </summary>
        public bool CanContinueHelpContentEdit()
        {
            if (!this.IsHelpEdited)
            {
                return false;
            }

            var result = this.displayMessageService.DisplayMessage(
                $"The changes to the help of {this.Title} are not saved and will be lost. Do you want to keep editing it?",
                "Help", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>Lets go of the help shown.</summary>
        public void CleanReferences()
        {
            this.help = null;
            this.content = null;
            this.isHelpEdited = false;
        }
    }
}
