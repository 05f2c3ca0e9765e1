namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Interface for all objects that bubble up errors from child objects for e.g. parameters, variables, graphical objects, ports..
    /// </summary>
    /// <remarks>
    /// Ultimately all objects that have IReference as their constructor arg will be an IErrorReport as well.
    /// There might be some objects that are not references but will also need to be error reports in the future.
    /// </remarks>
    public interface IErrorReport
    {
        /// <summary>
        /// Gets a string used for debugging to identify this object of what type instead of reading the type name in IL/debugger
        /// which can be anonymous or just the base interface it implements: IErrorReport.
        /// </summary>
        string DebugName { get; }

        /// <summary>
        /// Gets the error state of this error report.
        /// </summary>
        IErrorState ErrorState { get; }

        /// <summary>
        /// Gets the parent in the heirarchy of error states, for example a flatten variable will have a model's IReference reference to use for bubbling its errors up to a model.
        /// Useful for debugging and for diagnostics to walk up this heirarchy.
        /// </summary>
        IErrorReport ErrorStateOwner { get; }

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has an input error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildInputErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has a parser error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildParserErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has an input out of range error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildInputOutOfRangeErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has a correlation out of range error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildCorrOutOfRangeErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has a specification error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildSpecificationErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has a stale error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildStaleErrorChanged(bool hasError);

        /// <summary>
        /// Called by a parameter/variable to notify this IErrorReport that its child has a solver error.
        /// </summary>
        /// <param name="hasError">Does the child have an error.</param>
        void ChildSolverErrorChanged(bool hasError);
    }
}
