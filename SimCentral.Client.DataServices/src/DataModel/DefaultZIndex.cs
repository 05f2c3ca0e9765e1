namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// In the event that we are deserializing a document that doesn't contain z-index properties, we need
    /// a reasonable default.  Note that Connectors need to be above the rectangles and circles.
    /// 
    /// Before introducing z-index, everything was at zero.  With these defaults, everything will be at these
    /// levels, and any diagram editor objects that are added will by necessity be more positive.  You need a lower
    /// z index to get it below the Connectors.
    /// </summary>
    public static class DefaultZIndex
    {
        /// <summary>
        /// Default z-index for shapes.  Includes rectangles and ellipses.
        /// </summary>
        public const int RectangleOrCircleShape = -2;

        /// <summary>
        /// Default z-index for connectors.  Includes unit operation connectors.
        /// Needs to be higher than unit op icons.
        /// </summary>
        public const int Connector = -1;
    }
}
