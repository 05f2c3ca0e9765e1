/*
 * Defines the badge color names as string constants and checks whether a given string is one of
 * them.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
  /// <summary>
  ///   The colors a parameter can have in the UI.
  /// </summary>
  public static class BadgeColors
  {
    public const string Blue = "Blue";
    public const string Green = "Green";
    public const string Red = "Red";
    public const string Transparent = "Transparent";
    public const string Yellow = "Yellow";
    public const string LightBlue = "LightBlue";

    public static bool IsValidBadgeColor(string color)
    {
      // The comparison is exact and case-sensitive, so null or "blue" returns false.
      return color == Blue || color == Green || color == Red || color == Transparent || color == Yellow || color == LightBlue;
    }
  }
}
