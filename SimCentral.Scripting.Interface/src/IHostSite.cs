/*
 * Hosting-side contract for connecting with string options and for initializing or resetting
 * default values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IHostSite
  {
    Task<ISimCentral> ConnectWithOptions(IDictionary<string, string> apiOptions);

    void InitializeDefaultValues();

    void ResetDefaultValues();
  }
}
