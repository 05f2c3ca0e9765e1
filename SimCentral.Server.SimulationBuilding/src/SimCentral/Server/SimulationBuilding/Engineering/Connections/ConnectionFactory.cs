/*
 * Builds connection objects for a model, either from a template connection or from an XML element.
 * Create picks the class from the template's type string and can return null for a duplicate port
 * connection. CreateFromXml settles on a valid name, reuses or adds the connection on the owner
 * model, and then lets LoadFromXmlVisitor load the element into it.
 */
using Ixvoto.Utilities.Logging;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

using System;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
  public static class ConnectionFactory
  {
    public static ISimObject Create(ModelBase owner, IConnection template)
    {
      string connectionType = template.ConnectionType;
      switch (connectionType)
      {
        case "Variable":
        case "Parameter":
        case "Model":
          return new Connection(owner, template);
        case "Port":
          InternalPortConnector internalPortConnector = new InternalPortConnector(owner, template);
          // A port may sit in only one port connection. The duplicate is dropped, and the -1 takes
          // back the count recorded on both submodel ports without compiling. Callers then receive
          // null and must handle it.
          if (internalPortConnector.DoesSameFromOrToPortExistsInAnotherConnection())
          {
            LogUtilities.LogWarning(string.Concat("Port connection: ", internalPortConnector.FlattenName(), " is not added to the simulation as same From or To port exists in another connection"));
            ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(internalPortConnector.FromPort, internalPortConnector.ToPort, -1);
            return null;
          }

          return internalPortConnector;

        default:
          throw new ArgumentException(string.Join(string.Empty, "Invalid connection type ", template.ConnectionType));
      }
    }

    public static Connection CreateFromXml(ISimObject owner, XElement element)
    {
      XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      // Casting a missing element to string gives null, so an absent Name, Type, To or From
      // becomes null, and a missing end gets no RelativeKey.
      var connectionName = (string)element.Element(ns + "Name");
      if (!(owner is ModelBase ownerModel))
      {
        throw new Exception("Owner is not a model.");
      }

      string connType = (string)element.Element(ns + "Type");
      string toString = (string)element.Element(ns + "To");
      RelativeKey toRelKey = null;
      if (toString != null)
      {
        toRelKey = new RelativeKey(ownerModel, toString);
      }

      string fromString = (string)element.Element(ns + "From");
      RelativeKey fromRelKey = null;
      if (fromString != null)
      {
        fromRelKey = new RelativeKey(ownerModel, fromString);
      }

      // The name falls back to a generated unique name in three cases: it is empty, the naming
      // rules reject it, or AddConnection refuses it with ArgumentException. That last retry
      // happens once, and a second failure propagates to the caller.
      connectionName = string.IsNullOrEmpty(connectionName) ? ownerModel.UniqueName("Conn") : connectionName;
      try
      {
        ModelBase.ValidateNameRuleByType(connectionName, typeof(Connection));
      }
      catch (Ixvoto.RuleEngine.RulesValidationException)
      {
        connectionName = ownerModel.UniqueName("Conn");
      }

      // An existing connection with this name is reused. The Type, From and To read above then
      // reach it only through the visitor, not through AddConnection.
      ownerModel.TryGetConnection(connectionName, out Connection newConnection);

      if (newConnection == null)
      {
        try
        {
          newConnection = ownerModel.AddConnection(connectionName, connType, fromRelKey, toRelKey);
        }
        catch (ArgumentException)
        {
          connectionName = ownerModel.UniqueName("Conn");
          newConnection = ownerModel.AddConnection(connectionName, connType, fromRelKey, toRelKey);
        }
      }

      if (newConnection != null)
      {
        LoadFromXmlVisitor.LoadFrom(newConnection, element);
      }

      return newConnection;
    }
  }
}
