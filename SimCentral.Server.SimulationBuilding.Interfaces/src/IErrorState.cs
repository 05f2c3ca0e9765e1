namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Base error flag interface.
    /// </summary>
    public interface IErrorState
    {
        /// <summary>
        /// Has input error.
        /// </summary>
        bool HasInputError { get; }

        /// <summary>
        /// Has parsing error.
        /// </summary>
        bool HasParserError { get; }

        /// <summary>
        /// Has input out of range error.
        /// </summary>
        bool HasInputOutOfRangeError { get; }

        /// <summary>
        /// Has correlation out of range error.
        /// </summary>
        bool HasCorrOutOfRangeError { get; }

        /// <summary>
        /// Has specification error.
        /// </summary>
        bool HasSpecificationError { get; }

        /// <summary>
        /// Has stale error.
        /// </summary>
        bool HasStaleError { get; }

        /// <summary>
        /// Has solver error.
        /// </summary>
        bool HasSolverError { get; }

        /// <summary>
        /// Returns any errors this error state has as a string or null if no errors.
        /// </summary>
        /// <returns>Error state as string or null if no error.</returns>
        string ErrorStateSummary();

        /// <summary>
        /// Returns any errors this error state has as a string or null if no errors.
        /// <br/>
        /// Additionally note the number of children in error both directly and indirectly here.
        /// </summary>
        /// <returns>Error state as string or null if no error.</returns>
        string ErrorStateSummaryWithNumberOfChildrenInError();

        /// <summary>
        /// Determine if the other error state is the same as this error state.
        /// </summary>
        /// <param name="otherErrorState">Other error state.</param>
        /// <returns><c>true</c> if both error states are equivalent.</returns>
        bool Equals(IErrorState otherErrorState);

        /// <summary>
        /// Get a copy of the current state of the error state for this object. Useful for persisting the error state.
        /// </summary>
        IErrorState CreatePersistedErrorState();
    }
}
