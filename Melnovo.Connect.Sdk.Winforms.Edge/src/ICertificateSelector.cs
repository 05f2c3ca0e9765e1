namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using Microsoft.Web.WebView2.WinForms;

    /// <summary>
    /// Answers the client certificate requests of the login browser.
    /// </summary>
    public interface ICertificateSelector
    {
        void Setup(WebView2 browser);
    }
}
