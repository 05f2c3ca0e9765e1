using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface ISwitchUserConnection
    {
        /// <summary>
        /// Each switch returns a string result of the new sign-in.
        /// </summary>
        Task<string> SwitchUserContextAsync();

        Task<string> SwitchUserAsync();

        /// <summary>
        /// Switch known accounts in the browser via an existing connection
        /// </summary>
        /// <param name="hint">Should be a valid email address</param>
        /// <param name="force">Should force switch even if hint matches curret user</param>
        Task<string> SwitchToAccountAsync(string hint, bool force = false);

        /// <summary>
        /// Switch known accounts in the browser via an existing connection
        /// </summary>
        /// <param name="hint">Should be a valid solution id</param>
        /// <param name="force">Should force switch even if hint matches curret solution id</param>
        Task<string> SwitchToSolutionAsync(string hint, bool force = false);
    }
}
