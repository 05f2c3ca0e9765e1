/*
 * Connection root: current ApiOptions, service lookup by generic type, Type or type name, an
 * options update and disconnect.
 */
using System;
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface ISimCentral
  {
    ApiOptions ApiOptions { get; }

    T GetService<T>() where T : IAutomationManager;

    object GetService(Type serviceType);

    object GetService(string typeName);

    Task<object> Disconnect();

    void SetOptions(object apiOptionsJson);
  }
}
