using System.Windows;

namespace SimCentral.Client.SimEditor.Table.EditorExtensions
{
    /// <summary>
    /// Interface for table position provider
    /// </summary>
    public interface ITablePositionProvider
    {
        /// <summary>
        /// Gets the next position for default Table.
        /// </summary>
        /// <returns>Table position.</returns>
        Point GetNextTablePosition();
    }
}
