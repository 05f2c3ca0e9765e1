/*
 * Exposes a model type's icon height and width as read-only doubles.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   public interface IModelType
   {
      double IconHeight { get; }
      double IconWidth { get; }
   }
}
