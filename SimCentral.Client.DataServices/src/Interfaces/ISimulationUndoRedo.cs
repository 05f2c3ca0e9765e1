namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// The ISimulationUndoRedo interface.
    /// </summary>
    public interface ISimulationUndoRedo
    {
        /// <summary>
        /// Gets a value indicating whether undo is available.
        /// </summary>
        bool IsUndoAvailable { get; }

        /// <summary>
        /// Gets a value indicating whether redo is available.
        /// </summary>
        bool IsRedoAvailable { get; }

        /// <summary>
        /// Gets the Undo Tooltips.
        /// </summary>
        string UndoTooltips { get; }

        /// <summary>
        /// Gets the Redo Tooltips.
        /// </summary>
        string RedoTooltips { get; }

        /// <summary>
        /// Gets a value indicating whether the result of Undo or Redo operation is not solved.
        /// </summary>
        bool UndoRedoSolveError { get; }

        /// <summary>
        /// Gets a value indicating whether the result of Undo or Redo operation is not valid specification.
        /// </summary>
        bool UndoRedoSpecError { get; }

        /// <summary>
        /// Asynchronously triggers a undo or redo on the server.
        /// </summary>
        /// <param name="isUndoNotRedo">the action is undo if true and redo if false.</param>
        /// <returns>A task with a boolean flag that returns true if the operation is successful.</returns>
        Task<bool> UndoRedoSimulation(bool isUndoNotRedo);
    }
}
