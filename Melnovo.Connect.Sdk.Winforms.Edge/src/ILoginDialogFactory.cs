namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System.Threading.Tasks;
    using Melnovo.Connect.Sdk.Authentication;

    /// <summary>
    /// Creates the Edge login dialog; the same contract as the Internet Explorer dialog's factory.
    /// </summary>
    public interface ILoginDialogFactory
    {
        Task<ILoginDialog> CreateAsync(LoginDialogOptions options);
    }
}
