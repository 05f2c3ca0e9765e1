/*
 * Declares the contract under which ScriptRunner is exported for launching user scripts.
 */
namespace SimCentral.Client.ViewModel.RunScript
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IScriptRunner
    {

        /// <summary>
        /// The task yields the script host's exit code, and the optional arguments may be null.
        /// </summary>
        Task<int> ExecuteScript(string scriptFullPath, bool waitForCompletion, IEnumerable<string> optionalArguments = null);
    }
}
