using System;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using DIRECTION_TYPE = SimCentral.Server.SimulationBuilding.Interfaces.DirectionType;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using static SimCentral.Server.SimulationBuilding.Engineering.Models.ModelUpdateMethods;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models;
/// <summary>
/// Provides methods for loading Simulation-Building Model
/// </summary>
/// 

public static class ModelLoadFromMethods
{
    /// <summary>
    /// Loads properties from an item message into a model's properties.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="message">The message.</param>
    public static void LoadFrom(ModelBase model, ItemMsg message)
    {
        if (message.Strings != null)
        {
            LoadFromItemStrings(model, message);
        }

        // Doubles are checked for null inside LoadFromDoubles, unlike strings and bools which are
        // checked here.
        LoadFromDoubles(model, message);
        if (message.Bools != null)
        {
            LoadFromItemBools(model, message);
        }

        // Update the ports if necessary 
        // In nodal tranmission model, the ports of the nodal connectors(like valves etc) will be updated if user does type mapping for them.
        // If we don't need to update ports, just return the function.
        if (message.Strings != null && message.Strings.ContainsKey("UsingModelTypeName") && !message.Strings.ContainsKey("ConnModelCommand"))
        {
            return;
        }

        UpdateConnector(model, message);
    }

    /// <summary>
    /// Load double properties from message
    /// </summary>
    /// <param name="model">target model</param>
    /// <param name="message">message</param>
    private static void LoadFromDoubles(ModelBase model, ItemMsg message)
    {
        if (message.Doubles != null)
        {
            LoadFromItemDoubles(model, message);
        }
    }
    /// <summary>
    /// Method to set string properties on the model
    /// </summary>
    /// <param name="model">The model being updated.</param>
    /// <param name="item">The item to update the model with.</param>
    public static void LoadFromItemStrings(ModelBase model, ItemMsg item)
    {
        foreach (var key in item.Strings.Keys)
        {
            var value = item.Strings[key];
            switch (key)
            {
                //If a change in classification is detected, it means that the model has switched between custom and simulator
                case "Classification":
                    // Enum.Parse throws on an unknown classification name, and the assertion
                    // requires the implementation type to be unchanged.
                    var newItemModelType = (ModelImplementationType)Enum.Parse(typeof(ModelImplementationType), value);
                    AssertUtilities.AreEqual(model.Implementation, newItemModelType);
                    UpdateDirtyItemMsgBooleans(model, item);
                    break;
                case "Direction":
                    // Any parse failure is logged by exception type only and rethrown as
                    // ArgumentException carrying the bad value.
                    try
                    {
                        var direction = (DIRECTION_TYPE)Enum.Parse(typeof(DIRECTION_TYPE), value);
                        model.Direction = direction;
                    }
                    catch (Exception e)
                    {
                        LogUtilities.LogInfo("Type: {0}", e.GetType().Name);
                        throw new ArgumentException("Invalid direction type: " + value);
                    }
                    break;
                case "Validation":
                    ModelValidateMethods.Validate(model);
                    ModelParameterMethods.ValidateModelFluidTypes(model);
                    break;
                case "FromPort":
                    // The cast throws InvalidCastException if the model is not a PortConnector, so
                    // port keys are only valid on connectors.
                    LoadStringForFromPort((PortConnector)model, value);
                    break;
                case "ToPort":
                    LoadStringForToPort((PortConnector)model, value);
                    break;
                case "PortLineThickness":
                    model.PortLineThickness = value;
                    break;
                case "PortLineColor":
                    model.PortLineColor = value;
                    break;
                case "PortLineStyle":
                    model.PortLineStyle = value;
                    break;
                //Update the canvas bgcolor
                case "CanvasBackgroundColor":
                    model.CanvasBackgroundColor = value;
                    break;
                //Create the graphical object and ste the sValue
                default:
                    // Keys take the form category:id:attribute, for example "GD:Shape1:Fill" sets
                    // attribute Fill on graphical object Shape1; a key with fewer than three parts
                    // throws IndexOutOfRangeException.
                    if (StringUtilities.Contains(key, ':'))
                    {
                        var elements = key.Split(':');
                        var category = elements[0];
                        var gobjId = elements[1];
                        var attrib = elements[2];
                        if (category == "GD")
                        {
                            // A graphical object missing from the model is created on first
                            // reference.
                            var gobj = model.GetGraphicalObject(gobjId) ?? model.AddGraphicalObject(gobjId);
                            gobj?.SetSValue(attrib, value);
                        }
                    }

                    break;
            }
        }

        //2366362 Add revision on the load to prevent event stream being lost.
        model.Revision++;
    }

    /// <summary>
    /// If a model To port is set for a port connector, validates and handles port connection accordingly.
    /// </summary>
    /// <remarks>Method exposed for Unit tests.</remarks>
    /// <param name="connector"></param>
    /// <param name="value"></param>
    public static void LoadStringForToPort(PortConnector connector, string value)
    {
        // The trailing indexer is removed so the key names the port itself; for multi-ports the
        // element name is rebuilt from the connection.
        value = SimObjectNameParser.RemoveLastIndexerIfAny(value);
        // An empty value or the "<ToPort>" placeholder leaves the connector's ToPort unchanged.
        var toPortKey = !string.IsNullOrEmpty(value) && value != "<ToPort>" ? new RelativeKey(connector.Owner, value) : null;

        if (toPortKey == null)
        {
            return;
        }

        // A key that does not resolve to a port instance is still stored, so the connection can be
        // left pending.
        if (toPortKey.SimObject is PortInstance toPort)
        {
            SetToPortOnConnector(connector, toPortKey);
            ConnectPort(connector, toPortKey);
            // Bumping the port revision marks it as changed alongside the connector.
            toPort.Revision++;
        }
        else
        {
            connector.ToPort = toPortKey;
        }
    }

    private static void SetToPortOnConnector(PortConnector connector, RelativeKey toPortKey)
    {
        if (toPortKey != null && toPortKey.SimObject is PortInstance portInstance)
        {
            // An invalid pairing returns silently, leaving ToPort as it was.
            if (!IsValidPortForConnection(connector, portInstance))
            {
                return;
            }
            // Reset runs before ToPort is assigned, because it only clears the end point while
            // ToPort is still null.
            ResetConnectorEndPoint(connector);

            if (portInstance.IsMultiple)
            {
                var ownerPortKey = GetExpectedMultiPortElementName(connector, portInstance);
                connector.ToPort = new RelativeKey(connector.Owner, portInstance.Owner.Name, ownerPortKey);
            }
            else
            {
                // A single port may hold one connection; reconnecting the same key is allowed, any
                // other key throws.
                if (portInstance.ConnectionCount > 0 && !toPortKey.Equals(connector.ToPort))
                {
                    throw new RulesValidationException(StringUtilities.FormatWith(StringResources.InvalidMultiPortConnection, "To", toPortKey.RelativePath));
                }
                connector.ToPort = new RelativeKey(connector.Owner, portInstance.Owner.Name, portInstance.Name);
            }
        }
    }

    /// <summary>
    /// Form the key 
    /// </summary>
    /// <param name="connector"></param>
    /// <param name="portInstance"></param>
    /// <returns></returns>
    public static string GetExpectedMultiPortElementName(IPortConnector connector, PortInstance portInstance)
    {
        string ownerPortKey;
        var connectionModelInstance = connector.InterpolateToConnectionModel();
        if (connectionModelInstance != null)
        {
            // For example port "Inlet" with connection model "V1" gives "Inlet[V1]"; without a
            // connection model the connector name is used.
            ownerPortKey = portInstance.Name + "[" + connectionModelInstance.ReferencedModelInstance.Name + "]";
        }
        else
        {
            ownerPortKey = portInstance.Name + "[" + connector.Name + "]";
        }

        return ownerPortKey;
    }

    private static bool IsValidPortForConnection(PortConnector connector, ModelBase toPort)
    {
        // With no resolved FromPort the connection is accepted unchecked.
        if (connector.FromPort?.SimObject != null)
        {
            // FD model can't connect to backup FD model , and from -> to validation will be done
            var portInstance = (PortInstance)connector.FromPort.SimObject;
            // Ends are rejected when they share a direction or differ in model type.
            if (portInstance.Direction == toPort.Direction || portInstance.ModelType != toPort.ModelType)
            {
                return false;
            }
        }
        return true;
    }

    private static void ResetConnectorEndPoint(PortConnector connector)
    {
        var parentCanvasGraphicalObject = connector.GetGraphicalObject("ParentCanvas");
        if (parentCanvasGraphicalObject != null && connector.ToPort == null)
        {
            ((GraphicalObject)parentCanvasGraphicalObject).EndPoint = new Point();
        }
    }

    /// <summary>
    /// Loads the string for from port.
    /// </summary>
    /// <param name="connector">The connector.</param>
    /// <param name="value">The value.</param>
    public static void LoadStringForFromPort(PortConnector connector, string value)
    {
        value = SimObjectNameParser.RemoveLastIndexerIfAny(value);
        var fromPortKey = !string.IsNullOrEmpty(value) && value != "<FromPort>" ? new RelativeKey(connector.Owner, value) : null;

        if (fromPortKey == null)
        {
            return;
        }

        if (fromPortKey.SimObject is PortInstance fromPort)
        {
            SetFromPortOnConnector(connector, fromPortKey);
            ConnectPort(connector, fromPortKey);
            fromPort.Revision++;
        }
        else
        {
            connector.FromPort = fromPortKey;
        }
    }

    private static void SetFromPortOnConnector(PortConnector connector, RelativeKey fromPortKey)
    {
        if (fromPortKey != null && fromPortKey.SimObject is PortInstance portInstance)
        {
            // Unlike the To side, the From side runs no direction or model type check.
            ResetConnectorStartPoint(connector);
            if (portInstance.IsMultiple)
            {
                var ownerPortKey = GetExpectedMultiPortElementName(connector, portInstance);
                connector.FromPort = new RelativeKey(connector.Owner, portInstance.Owner.Name, ownerPortKey);
            }
            else
            {
                // A single port may hold one connection; reconnecting the same key is allowed, any
                // other key throws.
                if (portInstance.ConnectionCount > 0 && !fromPortKey.Equals(connector.FromPort))
                {
                    throw new RulesValidationException(StringUtilities.FormatWith(StringResources.InvalidMultiPortConnection, "From", fromPortKey.RelativePath));
                }
                connector.FromPort = new RelativeKey(connector.Owner, portInstance.Owner.Name, portInstance.Name);
            }
        }
    }

    private static void ResetConnectorStartPoint(PortConnector connector)
    {
        var parentCanvasGraphicalObject = connector.GetGraphicalObject("ParentCanvas");
        if (parentCanvasGraphicalObject != null && connector.FromPort == null)
        {
            ((GraphicalObject)parentCanvasGraphicalObject).StartPoint = new Point();
        }
    }

    /// <summary>
    /// Connects the port.
    /// </summary>
    /// <param name="portConnector">The port connector.</param>
    /// <param name="portKey">To or From port key</param>
    private static void ConnectPort(PortConnector portConnector, RelativeKey portKey)
    {
        var port = portKey?.SimObject as PortInstance;
        port?.Connect(portConnector);
    }

    /// <summary>
    /// Method to set string properties, for a GraphicalObject, on the model
    /// </summary>
    /// <param name="graphic">The items graphical being updated.</param>
    /// <param name="item">The item to update the model with.</param>
    public static void LoadFromItemDoubles(GraphicalContainer graphic, ItemMsg item)
    {
        // Keys take the form category:id:attribute; only category "GD" is applied and other keys
        // are ignored.
        foreach (var key in item.Doubles.Keys)
        {
            var value = item.Doubles[key];
            //Create the graphical object and set the dValue
            if (StringUtilities.Contains(key, ':'))
            {
                var elements = key.Split(':');
                var category = elements[0];
                var gobjId = elements[1];
                var attrib = elements[2];
                if (category == "GD")
                {
                    var gobj = graphic.GetGraphicalObject(gobjId) ?? graphic.AddGraphicalObject(gobjId);
                    gobj?.SetDValue(attrib, value);
                }
            }
        }
    }

    /// <summary>
    /// Method to set bool properties on the model.
    /// </summary>
    /// <param name="model">The model being updated.</param>
    /// <param name="item">The item to update the model with.</param>
    public static void LoadFromItemBools(ModelBase model, ItemMsg item)
    {
        foreach (var key in item.Bools.Keys)
        {
            var value = item.Bools[key];
            // Keys other than these two are ignored.
            switch (key)
            {
                case "HideLibraryObject":
                    model.HideLibraryObject = value;
                    break;
                case "IsHiddenModel":
                    model.IsHiddenModel = value;
                    break;
            }
        }
    }
}
