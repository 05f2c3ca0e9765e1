namespace SimCentral.Client.Shared.Public;

/// <summary>
/// Where a value lies against its alarm limits (see <see cref="RangeValueConverter"/>).
/// </summary>
public enum RangeValues
{
    Normal,
    Low,
    LowLow,
    High,
    HighHigh
}
