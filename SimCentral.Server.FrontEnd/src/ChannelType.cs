namespace SimCentral.Server.FrontEnd
{
    /// <summary>
    /// The data channels a session sends its updates on (see <see cref="SimSession.GetChannelDataManager"/>).
    /// </summary>
    public enum ChannelType
    {
        Numeric,
    }
}
