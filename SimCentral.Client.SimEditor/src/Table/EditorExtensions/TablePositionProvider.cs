using System.ComponentModel.Composition;
using System.Windows;
using SimCentral.Client.SimEditor.ViewModel;

namespace SimCentral.Client.SimEditor.Table.EditorExtensions
{
    /// <summary>
    /// Provides a position where a new table can be placed.
    /// </summary>
    [Export(typeof(ITablePositionProvider))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TablePositionProvider : ITablePositionProvider
    {
        private const double InitialXPosition = 50.0;
        private const double InitialYPosition = 50.0;
        private const double XIncrement = 50.0;
        private const double YIncrement = 50.0;
        private double currentXPosition;
        private double currentYPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="TablePositionProvider"/> class.
        /// </summary>
        public TablePositionProvider()
        {
            this.currentXPosition = InitialXPosition;
            this.currentYPosition = InitialYPosition;
        }

        /// <summary>
        /// Each call moves 50 units right and down before returning, so the first table lands at
        /// (100, 100), the second at (150, 150), and so on.
        /// </summary>
        public Point GetNextTablePosition()
        {
            this.currentXPosition += XIncrement;
            this.currentYPosition += YIncrement;

            return new Point(this.currentXPosition, this.currentYPosition);
        }
    }
}
