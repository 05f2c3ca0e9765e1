namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Defines methods available on a <see cref="IPoint"/>
   /// </summary>
   public interface INewPoint : IPoint
   {
      /// <summary>
      /// index
      /// </summary>
      short ElementIndex { get; }
   }
}
