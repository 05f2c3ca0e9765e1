/*
 * Opens, closes and checks script host connections, each identified by its name.
 */
namespace SimCentral.Rts.ServerLib
{
    public interface IScriptHostConnectionManager
    {
        ScriptHostConnectionManager.ScriptHostConnection OpenConnection(string scriptHost);
        void CloseConnection(string scriptHostName);
        bool IsConnectionOpen(string scriptHostName);
    }
}
