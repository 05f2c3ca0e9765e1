/*
 * Lists badge colors. The first six carry Description text, where Transparent's text is empty, and
 * None is an alias of Transparent with the same value, 0.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System.ComponentModel;


    /// <summary>
    /// Defines the badge colors
    /// </summary>
    public enum BadgeColor
    {
        [Description("")]
        Transparent,
        [Description("This value has been set by user.")]
        Blue,
        [Description("Value is at its default. Please confirm that it is appropriate.")]
        Green,
        [Description("Please set or confirm this required value.")]
        Red,
        [Description("Value is out of range.")]
        Yellow,
        [Description("Tracking global.")]
        LightBlue,
        BlinkingBlue,
        ChangeState,
        Error,
        Orange,
        RangeError,
        Required,
        SetByUser,
        TrackDefault,
        White,
        Purple,
        /// <summary>
        /// Because None equals Transparent, a switch or comparison cannot tell them apart, and
        /// Enum.ToString may return either name.
        /// </summary>
        None = Transparent
    }
}
