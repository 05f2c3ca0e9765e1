/*
 * Forwards optimization-set requests from loosely typed script input to a remote manager service.
 * Each _DirectAccess method reads named fields off a dynamic input, takes a timeout from the
 * filtered API options, and packs the values into a positional array. It then calls
 * HelperDirectAccess.Execute with "IOptimizationSetManager", an operation name and the
 * clientDataAccess field. The result is true only when the response state is Completed. Each
 * exported method awaits its _DirectAccess counterpart and returns that result.
 */
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
  public partial class OptimizationSetHelper : IHelper
  {
    /// <summary>
    /// Sets new lower and upper bounds on one optimizer variable. A null bound is boxed as null in
    /// the array rather than dropped, so five entries are always sent.
    /// </summary>
    public async Task<object> UpdateOptimizerVariableBounds_DirectAccess(dynamic input)
    {
      string simulationName = input.simulationName;
      string optimizationSetName = input.optimizationSetName;
      string optimizationVariableName = input.optimizationVariableName;
      double? lowerBound = input.lowerBound;
      double? upperBound = input.upperBound;

      // The timeout is read from the filtered options, not from the raw input object, and is
      // passed on as the limit for the remote call.
      ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
      int timeoutLimit = apiOptions.Timeout.Value;

      // Values are sent by position, not by name, so the order simulation, set, variable, lower,
      // upper must be kept.
      var parameters = new object[] {
        simulationName,
        optimizationSetName,
        optimizationVariableName,
        lowerBound,
        upperBound
      };

      Response response = await HelperDirectAccess.Execute("IOptimizationSetManager", "UpdateOptimizerVariableBounds", parameters, clientDataAccess, timeoutLimit);

      // Any state other than Completed yields false instead of an exception.
      return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Completed;
    }

    [ExportMethod("Delete a variable from a variable optimization set for a specific simulation")]
    [MethodParameter("simulationName: string", "simulation name ")]
    [MethodParameter("optimizationSetName: string", "optimization set name")]
    [MethodParameter("optimizationVariableName: string", "optimization variable name")]
    [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
    [MethodReturn("boolean", "true of the variable was created")]
    [MethodExample(@"
[[[examplefile]]]
")]
    public async Task<object> DeleteOptimizerVariable(object input)
    {
      return await DeleteOptimizerVariable_DirectAccess(input);
    }

    public async Task<object> DeleteOptimizerVariable_DirectAccess(dynamic input)
    {
      string simulationName = input.simulationName;
      string optimizationSetName = input.optimizationSetName;
      string optimizationVariableName = input.optimizationVariableName;

      ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
      int timeoutLimit = apiOptions.Timeout.Value;

      // Same positional scheme as the bounds update, with only three entries.
      var parameters = new object[] {
        simulationName,
        optimizationSetName,
        optimizationVariableName
      };

      Response response = await HelperDirectAccess.Execute("IOptimizationSetManager", "DeleteOptimizerVariable", parameters, clientDataAccess, timeoutLimit);

      return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Completed;
    }

    [ExportMethod("Run optimization")]
    [MethodParameter("simulationName: string", "simulationName ")]
    [MethodParameter("optimizationSetName: string", "optimizationName")]
    [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
    [MethodReturn("boolean", "return if the optimization is run and optimized.")]
    [MethodExample(@"
[[[examplefile]]]
")]
    public async Task<object> RunOptimization(object input)
    {
      return await RunOptimization_DirectAccess(input);
    }

  }
}
