using Melnovo.Connect.Sdk.Authentication;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Winforms
{
    /// <summary>
    /// A factory for creating the final login dialog with all the needed information injected
    /// while preserving the interface of ILoginDialogFactory which is the only thing exposed to the client
    /// </summary>
    public interface ILoginDialogFactory
    {
        /// <summary>
        /// Asynchronous, so all the information the dialog needs can be gathered before the dialog
        /// is returned.
        /// </summary>
        Task<ILoginDialog> CreateAsync(LoginDialogOptions options);
    }
}
