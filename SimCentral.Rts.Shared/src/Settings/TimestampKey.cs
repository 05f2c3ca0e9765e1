namespace SimCentral.Rts.Shared.Settings
{
    /// <summary>
    /// Keys of a named entry in SequenceSettings.timestamps.
    /// </summary>
    public enum TimestampKey
    {
        is_default,
    }
}
