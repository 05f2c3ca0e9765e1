namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Marks the managers that ISimCentral.GetService hands out.
  /// </summary>
  public interface IAutomationManager
  {
  }
}
