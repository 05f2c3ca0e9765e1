/*
 * Updates one named parameter for components of a fluid in a library, either through a
 * direct-access path or by turning the input into string arrays and running the library call under
 * a timeout.
 */
namespace SimCentral.Client.Test.API.Manager {
  using System;
  using System.Globalization;
  using System.Threading;
  using System.Threading.Tasks;

  using System.Windows;


  using Ixvoto.Utilities;
  using System.ComponentModel.Composition;
  using NextGenServices.Proxy.ISimSessionService;
  using SimCentral.Client.Utilities;
  using SimCentral.Scripting.Interface;

  public partial class LibraryManager : IHelper {
    public async Task<object> UpdateComponentData(dynamic input) {
      ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
      // An explicit input.timeOut wins over the configured API default.
      int timeOut = input.timeOut != null ? (int)input.timeOut : SystemHelper.Instance.Value.ApiOptions.Timeout.Value;
      // Client access applies only when the filtered options name this method, compared
      // case-insensitively; otherwise direct access handles the request.
      if (!apiOptions.UseClientAccess.Contains("UpdateComponentData", StringComparison.OrdinalIgnoreCase)) {
        return await this.UpdateComponentDataDirectAccess(timeOut, input);
      }

      string libName = input.libName;
      string fluidName = input.fluidName;
      dynamic componentNames = input.componentName;
      string parameterName = input.parameterName;
      dynamic parameterValues = input.parameterValue;
      bool[] result;

      // A single string value is wrapped, with its component name, into one-element arrays.
      if (parameterValues.GetType().Name == "String") {
        componentNames = new string[] { input.componentName };
        parameterValues = new string[] { input.parameterValue };
        result = new bool[] { false };
      }
      else {
        // Other inputs become .NET string arrays; null ones stay null.
        if (componentNames != null)
          componentNames = SystemHelper.ConvertToNetArray<string>(componentNames);
        if (parameterValues != null)
          parameterValues = SystemHelper.ConvertToNetArray<string>(parameterValues);

        result = new bool[componentNames.Length];
      }

      Func<object> action = () => SimulationManager.DataConnector.Library.UpdateComponentData(libName, fluidName, componentNames, parameterName, parameterValues);
      // Waiter runs the library call with the chosen timeout and this formatted failure message.
      return await Waiter.ExecuteTask(action, timeOut, string.Format(CultureInfo.InvariantCulture, "could not update parameter {0} in {1}", parameterName, fluidName));
    }
  }

}
