using System.Threading.Tasks;
using ConsoleAppFramework;
using Simcentralrts;

namespace RtsTool.Commands
{
    // The interfaces of the commands whose classes stand in files of their own. Program binds each
    // Run by its parameter names to the command's options and arguments.

    public interface IListSequencesCmd
    {
        [Command("list", "List all sequences")]
        Task Run(string settingsFile, string internalSettingsFile, string server, bool all, string format, string output);
    }

    public interface IApsListCmd
    {
        [Command("sc-list", "List APS instances")]
        Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server);
    }

    public interface IApsCreateCmd
    {
        [Command("sc-create", "Create new APS instance")]
        Task<(string message, ServerRunStatus status)> Run(string settingsFile, string internalSettingsFile, string server, string instanceName);
    }

    public interface IApsDeleteCmd
    {
        [Command("sc-delete", "Delete APS instance")]
        Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, string instanceName);
    }

    public interface IInstallServiceCmd
    {
        [Command("install-service", "Install RTS service")]
        Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile);
    }
}
