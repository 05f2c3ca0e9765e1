namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// The external historians a tag collection can read from and write to.
    /// </summary>
    public enum ExternalHistorianProviders
    {
        None,
        OsiPiAttributes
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
