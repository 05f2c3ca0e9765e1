using System;

namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// Class to handle error information
    /// </summary>
    /// <typeparam name="T">Error type - ModelErrorType, SpyErrorType, etc</typeparam>
    public class ErrorInfo<T> : ErrorWarningInfo<T>, IErrorInfo<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorInfo&lt;T&gt;" /> class
        /// </summary>
        /// <param name="errorType">Type of error</param>
        /// <param name="tooltip">Error message</param>
        /// <param name="fallbackTooltip">If tooltip is not a valid string</param>
        public ErrorInfo(T errorType, string tooltip, string fallbackTooltip = "")
            : base(tooltip, fallbackTooltip)
        {
            ErrorType = errorType;
        }

        public override string ToString()
        {
            return tooltipFormat.FormatWith(ErrorType, Tooltip);
        }

        /// <summary>
        /// Gets or sets type of error
        /// </summary>
        public T ErrorType { get; set; }

        /// <returns>True if objects are equal</returns>
        public override bool Equals(object obj)
        {
            var errorInfo = obj as ErrorInfo<T>;
            // Equality requires the same error type and the tooltip check from the base class, so
            // List.Contains and Remove depend on both.
            return errorInfo != null && ErrorType.Equals(errorInfo.ErrorType) && GetTooltipHashCode(errorInfo);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing uses the error type, which equal instances always share.
            return ErrorType == null ? 0 : ErrorType.GetHashCode();
        }
    }
}
