using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Visible port on outside of model
   /// </summary>
   public interface IPortInstance : IModelBase
   {
      /// <summary>
      /// Object id of the port.
      /// </summary>
      long ObjectId { get; }

      /// <summary>
      /// Side or direction in which the port is drawn.
      /// </summary>
      Orientation Orientation { get; set; }

      /// <summary>
      /// True when the port is multiple
      /// </summary>
      bool IsMultiple { get; }

      /// <summary>
      /// True if this is an port element.
      /// </summary>
      bool IsPortElement { get; }

      /// <summary>
      /// The internal port variable associated with this port, if any.
      /// </summary>
      string ConnectorName { get; set; }

      /// <summary>
      /// The direction of the port
      /// </summary>
      DirectionType Direction { get; }

      /// <summary>
      /// The number of connections associated with this port
      /// </summary>
      int ConnectionCount { get; }

      /// <summary>
      /// for an array port, the array model holding the port.  This is not used in Perf.  
      /// Use the generalized "container" property in ModelKernel.
      /// </summary>
      [System.Obsolete("This is not used in Perf code. Use the 'container' property in ModelKernel")]
      IPortInstance Container { get; }
   }
}
