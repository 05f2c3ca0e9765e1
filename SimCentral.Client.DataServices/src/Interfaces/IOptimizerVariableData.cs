using System.Threading.Tasks;

using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// This Interface Contains references to the objects which are data
    /// referenced in the flowsheet.
    /// </summary>
    public interface IOptimizerVariableData : IModelElement, IDataReference, IDataPointsEntity
    {
        /// <summary>Gets a value indicating whether this variable is active for optimization.</summary>
        /// <value>True if the variable is active for optimization, otherwise false.</value>
        bool IsActive { get; }

        /// <summary>Gets the lower bound for optimization of this variable. May be null.</summary>
        /// <value>The lower bound for optimization of this variable, or null if the lower bound should not be communicated to the server.</value>
        double? LowerBound { get; }

        /// <summary>Gets the upper bound for optimization of this variable. May be null.</summary>
        /// <value>The upper bound for optimization of this variable, or null if the upper bound should not be communicated to the server.</value>
        double? UpperBound { get; }

        /// <summary>Gets the primary key for the variable for this optimizer variable data.</summary>
        /// <value>The primary key for the variable this optimizer variable data refers to.</value>
        string VariablePrimaryKey { get; }

        /// <summary>Gets a value indicating whether the variable carries a change the server has not applied yet.</summary>
        bool DraftChange { get; }

        /// <summary>Gets the name the variable is shown under.</summary>
        string DisplayName { get; }

        /// <summary>Gets the referenced variable's value.</summary>
        object Value { get; }

        /// <summary>Gets the referenced variable's default value.</summary>
        string DefaultValue { get; }

        /// <summary>Gets the status of the variable for this optimizer variable data.</summary>
        /// <value>The status of the variable for this optimizer variable data.</value>
        VariableStatusType VariableStatus { get; }

        /// <summary>Gets the error message for the variable for this optimizer variable data. May be null.</summary>
        /// <value>The error message for the variable for this optimizer variable data, or null if there is no error message.</value>
        string ErrorMessage { get; }

        /// <summary>Gets the type of the variable to which this optimizer variable data refers.</summary>
        /// <value>The type of the variable this optimizer variable data refers to.</value>
        string VarType { get; }

        /// <summary>
        /// Gets the unit for this instance.
        /// </summary>
        /// <value>
        /// The unit for this instance.
        /// </value>
        string DisplayUnits { get; }

        /// <summary>
        /// Updates the optimizer variable.
        /// </summary>
        /// <param name="propertyNameField">The property name field.</param>
        /// <param name="propertyValueField">The property value field.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>True if the task is successful else false</returns>
        Task<bool> Update(
            string propertyNameField,
            object propertyValueField = null,
            string clientId = null);
    }
}
