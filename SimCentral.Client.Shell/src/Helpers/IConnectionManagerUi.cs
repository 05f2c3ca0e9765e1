namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// What the connection shows the user: the server's errors and the default role selection.
    /// </summary>
    public interface IConnectionManagerUi
    {
        void ShowServerErrorMessage(string message, string windowCaption, string btnCaption);

        void ShowDefaultRoleSelectionWindow();
    }
}
