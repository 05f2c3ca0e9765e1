namespace SimCentral.Client.IUIServices.Events
{
  /// <summary>
  /// This event is raised by the main shell view model when the application
  /// is ready to be inializing.
  /// </summary>
  public class ApplicationReadyEvent
  {
  }
}
