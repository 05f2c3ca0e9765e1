using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Interface for a two way converter.
    /// </summary>
    /// <typeparam name="TIn">The input type.</typeparam>
    /// <typeparam name="TOut">The output type.</typeparam>
    public interface IConverter<TIn, TOut>
    {
        /// <summary>
        /// Converts the specified in value to the output value.
        /// </summary>
        /// <param name="inValue">The in value.</param>
        /// <returns></returns>
        TOut Convert(TIn inValue);

        /// <summary>
        /// Converts the output back to the input value.
        /// </summary>
        /// <param name="outValue">The out value.</param>
        /// <returns></returns>
        TIn ConvertBack(TOut outValue);
    }
}
