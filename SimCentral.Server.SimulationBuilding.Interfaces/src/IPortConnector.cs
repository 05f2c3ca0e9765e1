using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// A connection between two ports; FromPort and ToPort are keys relative to the owning model,
   /// and Connect wires them up.
   /// </summary>
   public interface IPortConnector : IModelInstance, ISimObject, IDataExtension, IModelBase
   {
      /// <summary>
      /// Gets the path from to the port starting with the model instance it belongs to.
      /// </summary>
      string FromPortRelativePath { get; }

      /// <summary>
      /// Gets the path to the port starting with the model instance it belongs to.
      /// </summary>
      string ToPortRelativePath { get; }

      /// <summary>
      /// Gets the destination port model for this connection
      /// </summary>
      ISimObject ToPortModel { get; }

      /// <summary>
      /// Gets the source port model for this connection
      /// </summary>
      ISimObject FromPortModel { get; }

      /// <summary>
      /// Gets the Implementation type for this instance.
      /// </summary>
      ModelImplementationType Implementation { get; }

      /// <summary>
      /// Wire up the "FromPort" and "ToPort" connections of this model.
      /// </summary>
      bool Connect(bool isBulkConnectInProgress = false, bool isForExpandingInternalPort = false);

      /// <summary>
      /// Destination on connection
      /// </summary>
      RelativeKey ToPort
      {
         get;
         set;
      }

      /// <summary>
      /// Source on connection
      /// </summary>
      RelativeKey FromPort
      {
         get;
         set;
      }

      /// <summary>
      /// True if this instance has more than one port and the line style and thickness can be set by the user.
      /// </summary>
      bool HasMultiplePortSwitch
      {
         get;
         set;
      }

      /// <summary>
      /// Line color used when rendering.
      /// </summary>
      string PortLineColor { get; set; }

      /// <summary>
      /// Line thickness used when rendering.
      /// </summary>
      string PortLineThickness { get; set; }

      /// <summary>
      /// Line style used when rendering.
      /// </summary>
      string PortLineStyle { get; set; }

      /// <summary>
      /// True if thickness, color, and style were set be the user.
      /// </summary>
      bool IsLineStyleUpdateByUser
      {
         get;
         set;
      }

      /// <summary>
      /// Gets a connection model associated with this port connector.
      /// </summary>
      /// <returns></returns>
      IConnectionModel InterpolateToConnectionModel();

      /// <summary>
      /// Restores the FromPortName and FromPortType
      /// </summary>
      /// <param name="connectorDeleted"></param>
      void RestorePortStartPointFromOtherConnector(IPortConnector connectorDeleted);

      /// <summary>
      /// Restores the ToPortName and ToPortType
      /// </summary>
      /// <param name="connectorDeleted"></param>
      void RestorePortEndPointFromOtherConnector(IPortConnector connectorDeleted);
   }
}
