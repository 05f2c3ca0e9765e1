using System.Threading.Tasks;

using SimCentral.Client.DataServices.DataModel;
using static SimCentral.Client.DataServices.DataModel.OptimizationSet;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Interface for OptimizationSet
    /// </summary>
    /// <seealso cref="SimCentral.Client.DataServices.Interfaces.ISimObject" />
    public interface IOptimizationSet : ISimObjectEntity, IDataPointsEntity
    {
        /// <summary>
        /// Gets the objective goal.
        /// </summary>
        /// <value>
        /// The objective goal.
        /// </value>
        ObjectiveFunctionGoal ObjectiveGoal { get; }

        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <value>
        /// The variables.
        /// </value>
        SimObjectCollection<IOptimizerVariableData> Variables { get; }

        /// <summary>
        /// Gets the objective function.
        /// </summary>
        /// <value>
        /// The objective function.
        /// </value>
        string ObjectiveFunction { get; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        string ErrorMessage { get; }

        /// <summary>
        /// Gets the objective function error message.
        /// </summary>
        /// <value>
        /// The objective function error message.
        /// </value>
        string ObjectiveFunctionErrorMessage { get; }

        /// <summary>
        /// Gets the variables error message.
        /// </summary>
        /// <value>
        /// The variables error message.
        /// </value>
        string VariablesErrorMessage { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IOptimizationSet"/> is stale error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if stale error; otherwise, <c>false</c>.
        /// </value>
        bool IsStaleError { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IOptimizationSet"/> is parser error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if parser error; otherwise, <c>false</c>.
        /// </value>
        bool IsParserError { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IOptimizationSet"/> is solver error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if solver error; otherwise, <c>false</c>.
        /// </value>
        bool IsSolverError { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has objective function error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has objective function error; otherwise, <c>false</c>.
        /// </value>
        bool HasObjectiveFunctionError { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IOptimizationSet"/> has variables error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if has variables error; otherwise, <c>false</c>.
        /// </value>
        OptimizationSet.VariableErrorType VariablesError { get; }

        /// <summary>
        /// Gets the state of the run.
        /// </summary>
        /// <value>
        /// The state of the run.
        /// </value>
        OptimizationSetRunState RunState { get; }

        /// <summary>
        /// Creates the optimizer variable.
        /// </summary>
        /// <returns>True if the variable is created else false</returns>
        Task<bool> CreateOptimizerVariable();

        /// <summary>
        /// Creates the optimizer variable.
        /// </summary>
        /// <param name="variableKey">The variable key.</param>
        /// <returns>True if the variable is created else false</returns>
        Task<bool> CreateOptimizerVariable(string variableKey);
    }
}
