namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// The external historians a tag collection can read from and write to.
    /// </summary>
    public enum ExternalHistorianProviders
    {
        None,
        OsiPiAttributes,

        /// <summary>The AspenTech InfoPlus.21 historian (no provider in this tree).</summary>
        Aspen_Infoplus21,

        // The client's names for the same systems.
        NotAssigned = None,
        OSIPI = OsiPiAttributes,
        PIAsset = OsiPiAttributes,
        PIAFSDK = OsiPiAttributes
    }

    /// <summary>
    /// The quality of a tag's value.
    /// </summary>
    public enum Quality
    {
        NotSet,
        Good,
        GoodQuestionable,
        Uncertain,
        Bad
    }

    public enum TagDataType
    {
        None,
        Analog,
        Unsupported
    }
}
