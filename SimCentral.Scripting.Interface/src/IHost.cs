/*
 * What a script host gives a running script: a SimCentral connection with or without option
 * strings, its arguments and folder paths, a log sink and a settable return value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IHost
  {
    Task<ISimCentral> GetSimCentral(IDictionary<string, string> apiOptions);

    Task<ISimCentral> GetSimCentral();

    IReadOnlyList<string> GetArguments();

    void SetHostReturnValue(int returnValue);

    string GetScriptPath();

    string GetInstanceFolder();

    string GetMySimulationsFolder();

    void Log(string message);
  }
}
