using Melnovo.Connect.Sdk.Authentication;

namespace Melnovo.Connect.Sdk.Winforms
{
    /// <summary>
    /// Options of the Internet Explorer login dialog; the dialog and its own settings are not part
    /// of this tree.
    /// </summary>
    public class LoginDialogOptions : AuthenticationOptions
    {
    }
}
