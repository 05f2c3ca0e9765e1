/*
 * An event payload carrying a single untyped object in a settable property.
 */
namespace SimCentral.Client.IUIServices.Events
{
  public class SelectedItemChangedEvent
  {
    public object SelectedSimObject { get; set; }
  }
}
