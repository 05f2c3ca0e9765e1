using System;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Interface that defines cell value view model
    /// This is implemented by both VariableValueViewModel and ParameterValueViewModel
    /// </summary>
    public interface ICellValueViewModel
    {
        /// <summary>
        /// It would come from underlying row/col view model.
        /// Used by ContinousActionHandler to Action on taking values from variable or parameter
        /// </summary>
        event EventHandler CellRefresh;

        /// <summary>
        /// Required for ContinousActionHandler, which allows drag down values to cells
        /// </summary>
        object ValueProvider { get; }

        /// <summary>
        /// Property provided by underlying data source to check if value of type numeric is allowed or not
        /// This is used for allowing/disallowing value entry.
        /// </summary>
        bool IsValueProvidedNumericType { get; }

        /// <summary>
        /// Return property full path with propertyName, which could be passed to AddLookupProperties() of GridController
        /// </summary>
        /// <param name="propertyName"> The name of the property of the cellviewmodel.</param>
        /// <returns> the full path.</returns>
        string GetPropertyFullPath(string propertyName = "Value");
    }
}
