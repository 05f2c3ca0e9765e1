namespace SimCentral.Scripting.Interface
{

  /// <summary>
  /// Static, so one value is shared by every connection in the process; concurrent calls overwrite
  /// each other.
  /// </summary>
  public static class DiagSupport
  {
    /// <summary>
    /// This string can be read to immediately access the last message sent from protocol to API proxy
    /// This is well formed json with no parsing
    /// </summary>
    public static string LastApiMethodMessage { get; set; } = string.Empty;
  }
}
