namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// represents a Warning of a given type with a tooltip.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WarningInfo<T>: ErrorWarningInfo<T>, IWarningInfo<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningInfo{T}" /> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="fallbackTooltip">The fallback tooltip.</param>
        public WarningInfo(T errorType, string tooltip, string fallbackTooltip = "")
            : base(tooltip, fallbackTooltip)
        {
            WarningType = errorType;
        }


        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Produces text such as "Type=Missing.  Tooltip=No value", with the type formatted
            // through its ToString.
            return tooltipFormat.FormatWith(WarningType, Tooltip);
        }


        /// <summary>
        /// Gets or sets the type of the warning.
        /// </summary>
        /// <value>The type of the warning.</value>
        public T WarningType { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object">Object</see> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object">Object</see> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object">Object</see> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Only WarningInfo<T> or subclasses can be equal; an ErrorWarningInfo<T> with the same
            // tooltip returns false.
            WarningInfo<T> otherwarning = obj as WarningInfo<T>;
            if(otherwarning != null)
            {
                // WarningType is dereferenced directly, so a null reference-type WarningType
                // throws here. Tooltips match by hash code only, so distinct texts with colliding
                // hashes count as equal.
                return WarningType.Equals(otherwarning.WarningType) && GetTooltipHashCode(otherwarning);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashing uses the warning type, which equal instances always share.
            return WarningType == null ? 0 : WarningType.GetHashCode();
        }
    }
}
