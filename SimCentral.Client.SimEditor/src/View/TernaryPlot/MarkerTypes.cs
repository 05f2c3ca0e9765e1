using System;

namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    /// <summary>
    /// A ternary series' marker as the server names it (its <c>MarkerType</c>: None, Circle, SmallFill,
    /// LargeFill), read as flags of size and fill.
    /// </summary>
    [Flags]
    public enum MarkerTypes
    {
        None = 0,
        Small = 1,
        Large = 2,
        Fill = 4,
        Circle = 8,
        SmallFill = Small | Fill,
        LargeFill = Large | Fill,
    }
}
