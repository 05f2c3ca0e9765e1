namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// An interface to reset size changes made to <see cref="ISimCanvas"/> pertaining to a shape and not a connector.
    /// </summary>
    public interface IResetSize
    {
        /// <summary>
        /// Determines if the size of the shape has been changed.
        /// </summary>
        /// <returns>True if the size has been changed, false otherwise.</returns>
        bool IsSizeChanged();
        /// <summary>
        /// Restores the shape to its size before the change; paired with IsSizeChanged.
        /// </summary>
        void ResetSize();
    }
}
