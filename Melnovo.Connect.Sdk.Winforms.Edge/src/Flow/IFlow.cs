namespace Melnovo.Connect.Sdk.Winforms.Edge.Flow
{
    using System.Threading;
    using System.Threading.Tasks;
    using IdentityModel.OidcClient;
    using Microsoft.Web.WebView2.WinForms;

    /// <summary>
    /// What the login dialog does once its web view is ready.
    /// </summary>
    internal interface IFlow
    {
        Task<LoginDialogResult> ExecuteAsync(OidcClient oidcClient, WebView2 webView, CancellationToken cancellationToken);
    }
}
