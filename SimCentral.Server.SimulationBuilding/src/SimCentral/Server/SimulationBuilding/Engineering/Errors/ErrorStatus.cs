namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
    using System;

    /// <summary>
    /// <para>
    /// Flags indicate error within a variable / interface.
    /// In general, error will be set to the highest level variable and traverse the
    /// containments and connections to get to the effected lower level variables.
    /// The user indicated error will be set on the lowest level variable.
    /// ModelKernel's can be put in an error state.  This is probably an input error.
    /// </para>
    /// </summary>
    [Flags]
    public enum ErrorStatus
    {
        /// <summary>
        /// Input error, causing compile error.
        /// </summary>
        InputError = 1,

        /// <summary>
        /// Input value is out of range.
        /// </summary>
        InputOutOfRangeError = 2,

        /// <summary>
        /// Under or over specified error in model.
        /// </summary>
        UnderOrOverspecified = 4,

        /// <summary>
        /// Value in equation or process cannot be solved with given input values.
        /// </summary>
        Unsolvable = 8,

        /// <summary>
        /// We have no results, provide appropriate badging.
        /// </summary>
        Stale = 16,

        /// <summary>
        /// Error due to parser error in math expression.
        /// </summary>
        ParserError = 32,

        /// <summary>
        /// Correlation object out of range.
        /// </summary>
        CorrOutOfRangeError = 64,
        Ok = 0
    }
}
