/*
 * An event class with no members, so subscribers react to its type alone.
 */
namespace SimCentral.Client.IUIServices.Events
{
  public class ClientConnectedEvent
  {
  }
}
