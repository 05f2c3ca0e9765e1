namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// represents an Error or Warning
    /// </summary>
    /// <typeparam name="T">the type of the Error or Warning.  Reference values from string should work, If there is an issue, there should be an equality comparer for type T.</typeparam>
    public class ErrorWarningInfo<T>: IErrorWarningInfo<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorWarningInfo{T}" /> class.
        /// </summary>
        /// <param name="tooltip">The displayed message</param>
        /// <param name="fallbackTooltip">In case the tooltip is missing, the fallback will be displayed</param>
        public ErrorWarningInfo(string tooltip, string fallbackTooltip = "")
        {
            // The setter replaces null or empty again, so a null tooltip with an empty fallback
            // ends up as "System could not find a message".
            Tooltip = tooltip.IsNullOrEmpty() ? fallbackTooltip : tooltip;
        }

        /// <summary>
        /// hash code of the tool tip.
        /// </summary>
        public int? TooltipHashCode { get; set; }

        private string tooltip;

        /// <summary>
        /// The tooltip
        /// </summary>
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                // Tooltip is never null or empty after assignment, which GetTooltipHashCode relies
                // on when it calls GetHashCode.
                if (value.IsNullOrEmpty())
                {
                    tooltip = "System could not find a message";
                }
                else
                {
                    tooltip = value;
                }

                TooltipHashCode = null;
            }
        }

        #region equality comparers
        /// <summary>
        /// Compares <see cref="TooltipHashCode"/>
        /// </summary>
        /// <param name="warningInfo">The warning info.</param>
        /// <returns>Boolean value stating whether both tooltips have the same hash code</returns>
        protected bool GetTooltipHashCode(IErrorWarningInfo<T> warningInfo)
        {
            // The hash is cached on first comparison and reset when Tooltip is assigned, so a
            // later change is hashed again on the next comparison.
            if (TooltipHashCode == null)
            {
                TooltipHashCode = Tooltip.GetHashCode();
            }

            if (warningInfo.TooltipHashCode == null)
            {
                // This writes the cached hash onto the other instance, so comparing mutates both
                // sides.
                warningInfo.TooltipHashCode = warningInfo.Tooltip.GetHashCode();
            }

            return TooltipHashCode == warningInfo.TooltipHashCode;
        }

        #endregion equality comparers

        /// <summary>
        /// tool tip format token
        /// </summary>
        protected const string tooltipFormat = "Type={0}.  Tooltip={1}";

        public override int GetHashCode()
        {
            // Returns the reference-based hash, so two instances that compare equal can still have
            // different hash codes.
            return base.GetHashCode();
        }
    }
}
