namespace SimCentral.Client.ViewModel.Connect
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.IUIServices.Connect;

    /// <summary>
    /// The user profile panel of the main window: whether the user is signed in to MELNOVO Connect,
    /// who (name and MELNOVO ID from the Connect service's user info), the profile button's tooltip,
    /// and signing out. It follows the service's connection status.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserProfilePanelViewModel : IxvotoViewModelBase
    {
        private readonly IAVEVAConnect connect;

        [ImportingConstructor]
        public UserProfilePanelViewModel(IAVEVAConnect connect)
        {
            this.connect = connect;
            this.SignOutCommand = new DelegateCommand(() => this.connect.SignOut(), () => this.IsSignedIn);
            this.connect.PropertyChanged += this.ConnectPropertyChanged;
            this.ReadUser();
        }

        public ICommand SignOutCommand { get; }

        public bool IsSignedIn => this.connect.ConnectionStatus == ConnectionStatus.Connected;

        public string UserName { get; private set; }

        public string MelnovoId { get; private set; }

        public string ProfileButtonTooltip => this.IsSignedIn
            ? string.Format(CultureInfo.CurrentCulture, StringResources.UserSignedInTooltip, this.UserName)
            : StringResources.UserProfileButtonTooltip;

        private void ConnectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IAVEVAConnect.ConnectionStatus))
            {
                this.ReadUser();
                this.OnPropertyChanged(string.Empty);
            }
        }

        private void ReadUser()
        {
            if (this.IsSignedIn)
            {
                var (_, melnovoId, _, userName, _) = this.connect.GetUserInfo();
                this.UserName = userName;
                this.MelnovoId = melnovoId;
            }
            else
            {
                this.UserName = this.MelnovoId = string.Empty;
            }
        }
    }
}
