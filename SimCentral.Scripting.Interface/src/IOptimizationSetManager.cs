/*
 * Asynchronous management of optimization sets in a named simulation: creating, copying, listing
 * and updating sets, editing their optimizer variables, and starting or stopping a run. Every
 * method ends with an optional untyped apiOptions object defaulting to null instead of a timeout,
 * and each one except the list call addresses a set by simulationName plus optimizationSetName.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IOptimizationSetManager : IAutomationManager
  {
    Task<bool> CreateOptimizationSet(string simulationName, string optimizationSetName, string optimizationSetDescription, object apiOptions = null);

    Task<bool> DeleteOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null);

    Task<bool> CopyOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null);

    Task<object> GetOptimizationSetList(string simulationName, object apiOptions = null);

    Task<object> GetOptimizationSet(string simulationName, string optimizationSetName, object apiOptions = null);

    Task<bool> UpdateOptimizationSet(string simulationName, string optimizationSetName, string optimizationSetDescription, string optimizationSetGoal, string optimizationSetFunction, object apiOptions = null);

    Task<object> GetOptimizerVariables(string simulationName, string optimizationSetName, object apiOptions = null);
    /// <summary>
    /// Same arguments as GetOptimizerVariables; the result also carries reference object data and
    /// stays untyped.
    /// </summary>
    Task<object> GetOptimizerVariablesWithReferenceObjectData(string simulationName, string optimizationSetName, object apiOptions = null);

    /// <summary>
    /// A new variable is given as one variable string, while the update and delete methods address
    /// an existing one by optimizationVariableName.
    /// </summary>
    Task<bool> CreateOptimizerVariables(string simulationName, string optimizationSetName, string variable, object apiOptions = null);
    
    Task<bool> UpdateOptimizerVariableName(string simulationName, string optimizationSetName, string optimizationVariableName, string variable, object apiOptions = null);

    Task<bool> UpdateOptimizerVariableActiveState(string simulationName, string optimizationSetName, string optimizationVariableName, bool isActive, object apiOptions = null);

    /// <summary>
    /// Both bounds are typed object, so the signature neither fixes a numeric type nor rules out
    /// null for either bound.
    /// </summary>
    Task<bool> UpdateOptimizerVariableBounds(string simulationName, string optimizationSetName, string optimizationVariableName, object lowerBound, object upperBound, object apiOptions = null);

    Task<bool> DeleteOptimizerVariable(string simulationName,string optimizationSetName, string optimizationVariableName, object apiOptions = null);
    
    Task<bool> RunOptimization(string simulationName, string optimizationSetName, object apiOptions = null);

    Task<bool> StopOptimization(string simulationName, string optimizationSetName, object apiOptions = null);
  }
}
