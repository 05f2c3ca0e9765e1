/*
 * Turns the current unit of work (`this.work`) into a typed data object plus a `MessageType`, and
 * picks how that work is executed. The work's new and dirty `ItemMsg` entries carry keyed
 * `Strings`, `Doubles` and `Bools` dictionaries, which the parsers read into data objects. Most
 * parsers read only the first new or dirty item and take the simulation name from the first
 * dot-separated segment of `NameKey` or from `ExtractSimulationNameFromWorkItem`. A parser that
 * does not match mostly returns `MessageType.Unknown` with a null result. Undo/redo tracking runs
 * only when `canTrackUndoRedo` is set, and `GeneralProcess` chooses a name-based or handle-based
 * task from `handleKey`.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Xml.Linq;
  using IConfig;
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Saving;
  using JetBrains.Annotations;
  using LibraryManagement;
  using LibraryManagement.Engineering.Utilities;
  using NextGenServices.Contract.ISimSessionService.Messages;
  using Repository;
  using Shared;
  using SimulationBuilding.Interfaces;
  using SimulationBuilding.Engineering.Models;
  using SimulationBuilding.Managers;
  using UOWDataParsers;
  using UndoEngine;

  public partial class UpdateUoWProcessor : IUpdateUoWProcessor
  {
    private MessageType DecodePlotDirtyItemMessage(out IBaseSimulationData result)
    {
      result = null;
      // Only the first dirty item's `ItemType` decides the route; `DirtyItems` must hold at least
      // one entry, or the indexer throws.
      var modelType = this.work.DirtyItems[0].ItemType;
      if (!modelType.IsNullOrEmpty())
      {
        if (modelType.Equals("TrendTimeSeries", StringComparison.Ordinal) || modelType.Equals("TrendAxis", StringComparison.Ordinal))
        {
          // Trend time series and trend axis items go to the trend parser, which needs at least
          // three segments in `NameKey`.
          return this.ParseChangeTrendGraphicalAttributeMessage(out result);
        }
      }

      // This check is outside the null guard above; a null or empty ItemType falls through to
      // Unknown.
      if (string.Equals(modelType, "TrendReference", StringComparison.Ordinal) || string.Equals(modelType, "ProfileReference", StringComparison.Ordinal))
      {
        // The returned message type is used only if the parser filled `result`. Otherwise the
        // method falls through to `Unknown`, so callers can rely on a null result meaning
        // `Unknown` here.
        var returnMessage = this.ParseChangePlotReferenceGraphicalAttributeMessage(out result);
        if (result != null)
        {
          return returnMessage;
        }
      }

      return MessageType.Unknown;
    }

    private MessageType ParseDisconnectPortConnectionMessage(out IBaseSimulationData result, ItemMsg itemMsg)
    {
      // Reads a disconnect from the given item. A connector counts as disconnected when one of its
      // ends carries the literal placeholder `<FromPath>` or `<ToPath>` instead of a real port
      // path.
      var updateData = new DisconnectPortConnectionData();

      Dictionary<string, string> stringsInDirtyItems = itemMsg.Strings;
      // Sets `PortName` and `PortValue` only when a placeholder end is found, so a non-null
      // `PortName` below means the item really is a disconnect.
      ParseDisconnectedPorts(stringsInDirtyItems, updateData);

      if (updateData.PortName != null)
      {
        // End coordinates are copied in as well, because a disconnected connector keeps its drawn
        // position.
        ParseEndPositions(updateData.Positions, itemMsg.Doubles);
        updateData.SimulationName = this.ExtractSimulationNameFromWorkItem();
        updateData.PortConnectionName = itemMsg.Name;
        updateData.PortConnectionObjectId = itemMsg.ObjectId;
        // Without a connector name the disconnect is not reported, and control reaches the
        // `Unknown` return below.
        if (!updateData.PortConnectionName.IsNullOrEmpty())
        {
          result = updateData;
          return MessageType.DisconnectPortConnection;
        }
      }
      else
      {
        //DisconnectPortConnection will set either FromPort or ToPort, leaving the other one "hanging"
        string port;
        // Neither end holds a placeholder, so a real port value on either end means the connector
        // was reattached; the item is re-parsed as a connect.
        if ((stringsInDirtyItems.TryGetValue("FromPort", out port) && port != "<FromPath>") || (stringsInDirtyItems.TryGetValue("ToPort", out port) && port != "<ToPath>"))
        {
          return this.ParseConnectingTwoModelsMessage(out result, itemMsg);
        }
      }

      result = null;
      return MessageType.Unknown;
    }

    /// <summary>
    /// Reports a change of model type only when the first dirty item carries a `MergeModel` string.
    /// That string becomes the new type name, and the item's name is the instance being changed.
    /// </summary>
    private MessageType ParseChangeModelTypeMessage(out IBaseSimulationData result)
    {
      var updateData = new ChangeModelTypeData();

      var stringsInDirtyItems = this.work.DirtyItems[0].Strings;

      // The simulation name is filled in before the key check, but the object is discarded when
      // `MergeModel` is missing.
      updateData.SimulationName = this.ExtractSimulationNameFromWorkItem();

      string mergeModel;
      if (stringsInDirtyItems != null && stringsInDirtyItems.TryGetValue("MergeModel", out mergeModel))
      {
        updateData.ModelTypeName = mergeModel;
        updateData.ModelInstanceName = this.work.DirtyItems[0].Name;

        result = updateData;
        return MessageType.ChangeModelType;
      }

      result = null;
      return MessageType.Unknown;
    }

    private static void ParseDisconnectedPorts(IReadOnlyDictionary<string, string> strings, DisconnectPortConnectionData parsed)
    {
      string port;
      if (strings.TryGetValue("FromPort", out port) && port == "<FromPath>")
      {
        parsed.PortName = "FromPort";
        parsed.PortValue = "<FromPath>";
      }
      else if (strings.TryGetValue("ToPort", out port) && port == "<ToPath>")
      {
        parsed.PortName = "ToPort";
        parsed.PortValue = "<ToPath>";
      }
    }

    private MessageType ParseSetPortConnectorPositionsMessage(out IBaseSimulationData result)
    {
      SetPortConnectorPositionsData updateData = new SetPortConnectorPositionsData();

      Dictionary<string, double> doublesInDirtyItems = this.work.DirtyItems[0].Doubles;
      Dictionary<string, string> stringsInDirtyItems = this.work.DirtyItems[0].Strings;

      result = null;

      var messageRet = MessageType.Unknown;
      // `ParseChangeConnector.TryParse` decides success and fills `updateData`; `result` stays
      // null unless it returns true.
      if (ParseChangeConnector.TryParse(updateData, this.work, stringsInDirtyItems, doublesInDirtyItems))
      {
        result = updateData;
        messageRet = MessageType.SetPortConnectorPositions;
      }

      return messageRet;
    }

    /// <summary>
    /// The return value is not a success flag. It is false for a reference plot (`IsReference` key
    /// present and true) and true for a plain plot; both paths always set `result`.
    /// </summary>
    private bool ParseAddingPlot(out IBaseSimulationData result)
    {
      if (this.work.NewItems[0].Bools != null && this.work.NewItems[0].Bools.ContainsKey("IsReference") && this.work.NewItems[0].Bools["IsReference"])
      {
        this.ParseAddingPlotWithReferenceData(out result);
        return false;
      }

      this.ParseAddingPlotData(out result);
      return true;
    }

    /// <summary>
    /// A new shape takes its anchor from the canvas start-point keys when present, otherwise from
    /// plain `X` and `Y`. Whichever pair is chosen must be complete, or the dictionary indexer
    /// throws `KeyNotFoundException`.
    /// </summary>
    private MessageType ParseAddingShapeData(out IBaseSimulationData result)
    {
      var updateData = new AddShapeData(this.ExtractSimulationNameFromWorkItem(),this.work.NewItems[0].ModelType);

      var dblsInNewItems = this.work.NewItems[0].Doubles;

      double x;
      if (dblsInNewItems.TryGetValue("GD:ParentCanvas:StartPointPositionX", out x))
      {
        updateData.GraphicalProperties.X = x;
        updateData.GraphicalProperties.Y = dblsInNewItems["GD:ParentCanvas:StartPointPositionY"];
      }
      else
      {
        updateData.GraphicalProperties.X = dblsInNewItems["X"];
        updateData.GraphicalProperties.Y = dblsInNewItems["Y"];
      }

      var strInNewItems = this.work.NewItems[0].Strings;

      if (!strInNewItems.IsNullOrEmpty())
      {
        // Only the presence of a `Text` key matters; the incoming value is not copied, and the
        // fixed placeholder text is stored instead.
        if (strInNewItems.ContainsKey("Text"))
        {
          updateData.GraphicalProperties.Text = "Enter Text here";
        }
        string ownerFlowsheetId;
        if (strInNewItems.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
        {
          updateData.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
        }
      }

      result = updateData;
      return MessageType.AddShape;
    }

    private void ParseAddingPlotWithReferenceData(out IBaseSimulationData result)
    {
      // `NameKey` is split on dots. For example, `Sim1.Plots.PlotA` gives the simulation `Sim1`
      // and the plot name `PlotA`, while a key with two or fewer segments leaves `PlotName` unset.
      var parts = this.work.NameKey.Split('.');
      var updateData = new AddPlotData(parts[0]);
      if (parts.Length > 2)
      {
        updateData.PlotName = parts[2];
      }

      bool isReference;
      // Reached only after `ParseAddingPlot` found `IsReference` true, so `Bools` is non-null here
      // and this copies true.
      if (this.work.NewItems[0].Bools.TryGetValue("IsReference", out isReference))
      {
        updateData.IsReference = isReference;
      }

      var dblsInNewItems = this.work.NewItems[0].Doubles;

      double x;
      if (dblsInNewItems.TryGetValue("GD:ParentCanvas:StartPointPositionX", out x))
      {
        updateData.GraphicalProperties.X = x;
        updateData.GraphicalProperties.Y = dblsInNewItems["GD:ParentCanvas:StartPointPositionY"];
      }
      else
      {
        updateData.GraphicalProperties.X = dblsInNewItems["X"];
        updateData.GraphicalProperties.Y = dblsInNewItems["Y"];
      }

      var strInNewItems = this.work.NewItems[0].Strings;

      string ownerFlowsheetId;
      if (!strInNewItems.IsNullOrEmpty() && strInNewItems.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
      {
        updateData.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }

      result = updateData;
    }

    private void ParseAddingModelReferenceData(out IBaseSimulationData result)
    {
      // Builds a model reference from the first new item. `X` and `Y` must both exist among the
      // doubles, or the indexer throws.
      var updateData = new AddModelReferenceData(this.work.NameKey.Split('.')[0]);
      Dictionary<string, double> dblsInNewItems = this.work.NewItems[0].Doubles;

      updateData.GraphicalProperties.X = dblsInNewItems["X"];
      updateData.GraphicalProperties.Y = dblsInNewItems["Y"];

      Dictionary<string, string> strInNewItems = this.work.NewItems[0].Strings;

      if (!strInNewItems.IsNullOrEmpty())
      {
        string ownerFlowsheetId;
        if (strInNewItems.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
        {
          updateData.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
        }

        string copyValue;
        // A pasted reference carries an XML fragment. `XElement.Parse` throws on malformed text,
        // and every element lookup uses the `Flowsheet.XNamespaceZaldeLin` namespace.
        if (strInNewItems.TryGetValue("PasteReference", out copyValue))
        {
          XElement val = XElement.Parse(copyValue).Element(Flowsheet.XNamespaceZaldeLin + "Models");
          // With no `Models` child, the reference is returned with only its position and owner
          // flowsheet set.
          if (val == null)
          {
            result = updateData;
            return;
          }

          var models =  val.Elements(Flowsheet.XNamespaceZaldeLin + "Model").ToList();
          if (models.Count > 0)
          {
            // Only the first `Model` element is used. Its `Name` child may be absent, which leaves
            // `ModelName` null.
            updateData.ModelName = models.First().Element(Flowsheet.XNamespaceZaldeLin + "Name")?.Value;
             var graphicDataElements = models.First().Elements(Flowsheet.XNamespaceZaldeLin + "GraphicData").ToList();
            if (graphicDataElements.Count > 0)
            {
              var icon = graphicDataElements.First().Element(Flowsheet.XNamespaceZaldeLin + "Icon")?.Element(Flowsheet.XNamespaceZaldeLin + "Name");
              // The graphical object name comes from `GraphicData/Icon/Name` of the first model
              // and defaults to `ParentCanvas` when the icon name is missing. When there is no
              // `GraphicData` at all, the name is left untouched.
              updateData.GraphicalObjectName = icon != null ? icon.Value : "ParentCanvas";
            }
          }
        }
      }

      result = updateData;
    }

    private void ParseAddingPlotData(out IBaseSimulationData result)
    {
      // A plain plot only needs the simulation name; no position or owner data is read.
      var updateData = new AddPlotData(this.ExtractSimulationNameFromWorkItem());
      result = updateData;
    }

    private MessageType ParseConnectingTwoModelsMessage(out IBaseSimulationData result, ItemMsg itemMsg)
    {
      result = this.ParseConnectTwoModels(itemMsg);
      return MessageType.ConnectTwoModels;
    }

    /// <summary>
    /// Connector data is read from the given item by the shape of the work: new-only work describes
    /// a fresh connector, dirty-only work a reconnect. Mixed work returns data holding just the
    /// simulation name.
    /// </summary>
    private IBaseSimulationData ParseConnectTwoModels(ItemMsg itemMsg)
    {
      var parsed = new ConnectTwoModelsData
      {
        SimulationName = this.ExtractSimulationNameFromWorkItem()
      };

      if (this.work.HasOnlyNewItems())
      {
        this.ParseWorkForNewConnector(parsed, itemMsg);
      }
      else if (this.work.HasOnlyDirtyItems())
      {
        ParseWorkForReconnect(parsed, itemMsg);
      }

      return parsed;
    }

    /// <summary>
    /// Copies each connection key that is present; missing keys leave the matching property at its
    /// default, so partial reconnects (one end only) are carried as they are.
    /// </summary>
    private static void ParseWorkForReconnect(ConnectTwoModelsData parsed, ItemMsg itemMsg)
    {
      var dirtyItems = itemMsg.Strings;
      string fromPort;
      if (dirtyItems.TryGetValue("FromPort", out fromPort))
      {
        parsed.FromPort = fromPort;
      }
      string toPort;
      if (dirtyItems.TryGetValue("ToPort", out toPort))
      {
        parsed.ToPort = toPort;
      }
      string fromReference;
      if (dirtyItems.TryGetValue("FromReference", out fromReference))
      {
        parsed.FromReference = fromReference;
      }
      string toReference;
      if (dirtyItems.TryGetValue("ToReference", out toReference))
      {
        parsed.ToReference = toReference;
      }
      string usingModelTypeName;
      if (dirtyItems.TryGetValue("UsingModelTypeName", out usingModelTypeName))
      {
        parsed.UsingModelTypeName = usingModelTypeName;
      }
      string hiddenModelName;
      if (dirtyItems.TryGetValue("HiddenModelName", out hiddenModelName))
      {
        parsed.HiddenModelName = hiddenModelName;
      }
      string ownerFlowsheetId;
      if (dirtyItems.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
      {
        parsed.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }

      // The connector name and object id are copied only together and only when the name is
      // non-empty.
      if (!string.IsNullOrEmpty(itemMsg.Name))
      {
        parsed.ConnectorName = itemMsg.Name;
        parsed.ConnectorObjectId = itemMsg.ObjectId;
      }

      ParseEndPositions(parsed.Positions, itemMsg.Doubles);
    }

    /// <summary>
    /// Each double key is reduced to its third colon-separated segment. For example,
    /// `GD:Connector:StartX` stores `StartX`. A key with fewer than three segments throws
    /// `IndexOutOfRangeException`, and a later key with the same segment overwrites an earlier one.
    /// </summary>
    private static void ParseEndPositions(IDictionary<string, double> positions, IDictionary<string, double> msgDoubles)
    {
      if (msgDoubles != null)
      {
        foreach (var kvp in msgDoubles)
        {
          positions[kvp.Key.Split(':')[2]] = kvp.Value;
        }
      }
    }

    private void ParseWorkForNewConnector(ConnectTwoModelsData parsed, ItemMsg newItem)
    {
      var newItemKey = newItem.Strings;
      // The connector name is taken unconditionally here, unlike the reconnect path, which skips
      // empty names.
      parsed.ConnectorName = newItem.Name;
      string fromPort;
      if (newItemKey.TryGetValue("FromPort", out fromPort))
      {
        parsed.FromPort = fromPort;
      }
      string toPort;
      if (newItemKey.TryGetValue("ToPort", out toPort))
      {
        parsed.ToPort = toPort;
      }
      string fromReference;
      if (newItemKey.TryGetValue("FromReference", out fromReference))
      {
        parsed.FromReference = fromReference;
      }
      string toReference;
      if (newItemKey.TryGetValue("ToReference", out toReference))
      {
        parsed.ToReference = toReference;
      }
      string usingModelTypeName;
      if (newItemKey.TryGetValue("UsingModelTypeName", out usingModelTypeName))
      {
        parsed.UsingModelTypeName = usingModelTypeName;
      }
      string hiddenModelName;
      if (newItemKey.TryGetValue("HiddenModelName", out hiddenModelName))
      {
        parsed.HiddenModelName = hiddenModelName;
      }

      // Style strings come from the first new item of the work, not from `newItem`. A key is kept
      // only if its last colon segment is in `connectorProperties`; for example,
      // `GD:Connector:LineColor` is stored as `LineColor` when that name is listed.
      foreach (var kvp in this.work.NewItems[0].Strings)
      {
        string reducedKey = kvp.Key.Split(':').Last();
        if (this.connectorProperties.Contains(reducedKey))
        {
          parsed.Strings[reducedKey] = kvp.Value;
        }
      }

      string ownerFlowsheetId;
      if (newItemKey.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
      {
        parsed.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }

      // The canvas-scoped owner id is checked second, so it overrides a plain `OwnerFlowsheetId`
      // when both are present.
      if (newItemKey.TryGetValue("GD:ParentCanvas:OwnerFlowsheetId", out ownerFlowsheetId))
      {
        parsed.GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }

      if (newItem.Doubles != null)
      {
        foreach (var kvp in newItem.Doubles)
        {
          // Same reduction to the third colon segment as `ParseEndPositions`, with the same
          // `IndexOutOfRangeException` on shorter keys.
          parsed.Positions[kvp.Key.Split(':')[2]] = kvp.Value;
        }
      }
    }


    private MessageType ParseAddingModelToSimulationMessage(ItemMsg newItem, out IBaseSimulationData result, IList<string> graphicalObjectNames)
    {
      // Model and connector additions share `ParseModelWork` and differ only in the data type
      // created and the message type returned.
      var updateData = new AddModelToSimulationData(this.ExtractSimulationNameFromWorkItem(), newItem.ModelType);

      ParseModelWork(newItem, updateData, graphicalObjectNames);

      result = updateData;
      return MessageType.AddModelOrPortToSimulation;
    }

    private MessageType ParseAddingModelAndConnectorToSimulationMessage(out IBaseSimulationData result, IList<string> graphicalObjectNames)
    {
      var newItem = this.work.NewItems[0];

      var updateData = new AddModelAndConnectorsToSimulationData(this.ExtractSimulationNameFromWorkItem(), newItem.ModelType);

      // `AddModelAndConnectorsToSimulationData` is passed where `AddModelToSimulationData` is
      // expected, so it derives from that type and shares the same instance and graphics parsing.
      ParseModelWork(newItem, updateData, graphicalObjectNames);

      result = updateData;
      return MessageType.AddModelAndConnectorsToSimulation;
    }

    private static void ParseModelWork(ItemMsg newItem, AddModelToSimulationData parsedData, IList<string> graphicalObjectNames)
    {
      AssertUtilities.IsNotNull(parsedData);

      if (!string.IsNullOrEmpty(newItem.Name))
      {
        parsedData.InstanceName = newItem.Name; //Could be a Model or a PortConnector
      }

      var dblsInNewItems = newItem.Doubles;

      // With exactly one graphical object, that object's values fill the top-level
      // `GraphicalProperties`. With several, `parsedData` must be an
      // `AddModelAndModelReferenceToSimulationData` whose `ModelGraphicalProperties` list is at
      // least as long as the names list, filled by index. With zero names, nothing is parsed.
      if (graphicalObjectNames.Count == 1) //For single graphical object case sets parentCanvas so add graphics.
      {
        ParseGraphicalProperties(newItem, parsedData.GraphicalProperties, dblsInNewItems, graphicalObjectNames.FirstOrDefault());
      }
      else
      {
        for (var i = 0; i < graphicalObjectNames.Count; i++)
        {
          ParseGraphicalProperties(newItem, ((AddModelAndModelReferenceToSimulationData) parsedData).ModelGraphicalProperties[i], dblsInNewItems, graphicalObjectNames[i]);
        }
      }
    }

    private static void ParseGraphicalProperties(ItemMsg newItem, GraphicalProperties graphicalProperties, Dictionary<string, double> doubles, string graphicalObjectName)
    {
      var prefix = "GD:" + graphicalObjectName + ":";
      // The test looks for a start-point key on any object, but the values are read under this
      // object's prefix. For example, with object `Icon1` it reads `GD:Icon1:StartPointPositionX`.
      // Start-point placement forces `Z` and `Rotation` to 0, and a missing prefixed key throws
      // `KeyNotFoundException`.
      if (doubles.Keys.Any(b => b.EndsWith(":StartPointPositionX", StringComparison.Ordinal)))
      {
        graphicalProperties.X = doubles[prefix + "StartPointPositionX"];
        graphicalProperties.Y = doubles[prefix + "StartPointPositionY"];
        graphicalProperties.Z = 0;
        graphicalProperties.Rotation = 0;
      }
      else
      {
        graphicalProperties.X = doubles[prefix + "X"];
        graphicalProperties.Y = doubles[prefix + "Y"];
        graphicalProperties.Z = doubles[prefix + "Z"];
        graphicalProperties.Rotation = doubles[prefix + "Rotation"];
      }

      graphicalProperties.Name = graphicalObjectName;
      // Height, width and both initial sizes are required in every case; any missing one throws.
      graphicalProperties.Height = doubles[prefix + "Height"];
      graphicalProperties.Width = doubles[prefix + "Width"];
      graphicalProperties.InitialHeight = doubles[prefix + "InitialHeight"];
      graphicalProperties.InitialWidth = doubles[prefix + "InitialWidth"];

      ParseGraphicalStrings(newItem.Strings, graphicalProperties);
    }

    private static void ParseGraphicalStrings(IReadOnlyDictionary<string, string> strings, GraphicalProperties graphicalProperties)
    {
      if (strings == null)
      {
        return; // nothing to parse
      }

      // The prefix comes from the string keys themselves, not from the object name used for the
      // doubles.
      var objectName = strings.Select((b) => b.Key).GetGraphicalObjectName();
      var prefix = "GD:" + objectName + ":";

      string obstacle;
      if (strings.TryGetValue(prefix + "Obstacle", out obstacle))
      {
        graphicalProperties.IsObstacle = obstacle;
      }

      string flipX;
      if (strings.TryGetValue(prefix + "FlipX", out flipX))
      {
        graphicalProperties.FlipX = flipX;
      }

      string flipY;
      if (strings.TryGetValue(prefix + "FlipY", out flipY))
      {
        graphicalProperties.FlipY = flipY;
      }

      string ownerFlowsheetId;
      if (strings.TryGetValue("OwnerFlowsheetId", out ownerFlowsheetId))
      {
        graphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }

      // A prefixed owner id is read after the plain one, so it wins when both exist.
      if (strings.TryGetValue(prefix + "OwnerFlowsheetId", out ownerFlowsheetId))
      {
        graphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
      }
    }

    private MessageType ParseChangeModelGraphicalAttributeMessage(out IBaseSimulationData result)
    {
      var parts = this.work.NameKey.Split('.');
      // A `NameKey` whose second segment is `Models` (for example `Sim1.Models.Pump`) is not
      // treated as a graphical attribute change and yields `Unknown`.
      if (parts.Length > 1 && parts[1] == "Models")
      {
        result = null;
        return MessageType.Unknown;
      }

      var parsed = new BaseSimulationData
      {
        SimulationName = parts[0],
      };

      var returnMessage = MessageType.Unknown;
      result = null;
      // Every dirty item is examined, and each one with a name and usable GD strings is added to
      // the list. The result and message type are set as soon as one item qualifies, so a single
      // match is enough.
      foreach (var dirtyItem in this.work.DirtyItems)
      {
        var properties = new ChangeModelGraphicalAttributeData
        {
          SimulationName = parsed.SimulationName,
          ModelInstanceName = dirtyItem.Name,
          ModelInstanceId = dirtyItem.ObjectId
        };

        if (!properties.SimulationName.IsNullOrEmpty() && !properties.ModelInstanceName.IsNullOrEmpty())
        {
          var strings = dirtyItem.Strings;
          if (ParseChangeModelGraphicalAttributeMessageForStrings(properties, strings))
          {
            properties.GraphicalObjectName = dirtyItem.Strings.Select(b => b.Key).GetGraphicalObjectName();
            parsed.SimulationDataList.Add(properties);
            result = parsed;
            returnMessage = MessageType.ChangeModelGraphicalAttribute;
          }
        }
      }

      return returnMessage;
    }

    private static bool ParseChangeModelGraphicalAttributeMessageForStrings(ChangeModelGraphicalAttributeData parsed, Dictionary<string, string> strings)
    {
      if (!strings.IsNullOrEmpty())
      {
        // Only the entries that pass `GDFiltering` are merged into `StringProperties`; an empty
        // outcome means the item is skipped.
        BaseSimulationDataParser.FilterAndMergeDictionary(BaseSimulationDataParser.GDFiltering, strings, parsed.StringProperties);
        if (parsed.StringProperties.Count > 0)
        {
          parsed.PropertyType = "StyleColorLabel";
          return true;
        }
      }

      return false;
    }

    private MessageType ParseChangeShapeGraphicalAttributeMessage(out IBaseSimulationData result)
    {
      // `ParseChangeShape.TryParse` decides the message type and the result; the seed data carries
      // the first dirty item's name.
      return ParseChangeShape.TryParse(this.work, this.MakeChangeShapeGraphicalAttributeData(), out result);
    }

    private ChangeShapeGraphicalAttributeData MakeChangeShapeGraphicalAttributeData()
    {
      return new ChangeShapeGraphicalAttributeData
      {
        SimulationName = this.ExtractSimulationNameFromWorkItem(),
        ShapeInstanceName = this.work.DirtyItems[0].Name
      };
    }

    private MessageType ParseRenameMessage(out IBaseSimulationData result, bool renameGraphicalContainerObject = true)
    {
      result = null;
      var dirtyItem = this.work.DirtyItems[0];
      string newName;
      // Without a `Rename` string, or with an empty one, nothing is produced and the result stays
      // null.
      if (dirtyItem.Strings.TryGetValue("Rename", out newName))
      {
        var currentName = dirtyItem.Name;
        if (!newName.IsNullOrEmpty())
        {
          // Old and new names are packed into `UserName` joined by a dot. For example, renaming
          // `Pump1` to `Pump2` gives `Pump1.Pump2`.
          result = new BaseSimulationData
          {
            SimulationName = this.ExtractSimulationNameFromWorkItem(),
            UserName = $"{currentName}.{newName}"
          };
          // The default argument yields the container rename; passing false yields a plain
          // graphical object rename.
          if (!renameGraphicalContainerObject)
          {
            return MessageType.RenameGraphicalObject;
          }
          return MessageType.RenameGraphicalContainerObject;
        }
      }

      return MessageType.Unknown;
    }

    private MessageType ParseChangeModelPlotGraphicalAttributeMessage(out IBaseSimulationData result)
    {
      var parts = this.work.NameKey.Split('.');
      var parsed = new ChangeTrendGraphicalAttributeData() {TrendLayoutType = string.Empty, SimulationName = parts[0]};
      // `NameKey` must have at least two segments, since `parts[1]` throws
      // `IndexOutOfRangeException` otherwise; the second segment is passed as the model instance
      // name.
      var modelInstanceName = parts[1];
      parsed.TrendInstanceName = this.work.DirtyItems[0].Name;

      return ParseChangeModelPlot.TryParse(this.work, modelInstanceName, parsed, out result);
    }

    private MessageType ParseChangeTrendGraphicalAttributeMessage(out IBaseSimulationData result)
    {
      var parsed = new ChangeTrendGraphicalAttributeData();

      var parts = this.work.NameKey.Split('.');
      // For example, `Sim1.Trends.TrendA` gives the simulation `Sim1` and the trend `TrendA`,
      // while the first dirty item names the trend reference. Shorter keys yield `Unknown` with a
      // null result.
      if (parts.Length > 2)
      {
        parsed.SimulationName = parts[0];
        parsed.TrendInstanceName = parts[2];
        parsed.TrendReferenceName = this.work.DirtyItems[0].Name;
        return ParseChangeTrend.TryParse(this.work, parsed, out result);
      }

      result = null;
      return MessageType.Unknown;
    }

    private string GetActionType()
    {
      string actionType = string.Empty;
      // Only key presence is checked, not the boolean value. The order sets the precedence:
      // `SetTags`, then `ScreenTags`, then `UpdateLastGoodTags`. With none present, the action
      // type is an empty string.
      if (this.work.DirtyItems[0].Bools.ContainsKey("SetTags"))
      {
        actionType = "SetTags";
      }
      else if (this.work.DirtyItems[0].Bools.ContainsKey("ScreenTags"))
      {
        actionType = "ScreenTags";
      }
      else if (this.work.DirtyItems[0].Bools.ContainsKey("UpdateLastGoodTags"))
      {
        actionType = "UpdateLastGoodTags";
      }

      return actionType;
    }

    private MessageType ParseApplyExternalDataToVariablesMessage(out IBaseSimulationData result)
    {
      var parsed = new ExternalTagMappingData
      {
        SimulationName = this.ExtractSimulationNameFromWorkItem(),
        TagCollectionName = this.work.DirtyItems[0].Name,
        ActionType = this.GetActionType()
      };
      // Unlike the other parsers, `result` is set even when `Unknown` is returned for an empty tag
      // collection name.
      result = parsed;
      if (string.IsNullOrEmpty(parsed.TagCollectionName))
      {
        return MessageType.Unknown;
      }

      return MessageType.ExternalTagMappingData;
    }

    private MessageType ParseChangePlotReferenceGraphicalAttributeMessage(out IBaseSimulationData result)
    {
      var parsed = new ChangeGraphicalAttributeData
      {
        SimulationName = this.ExtractSimulationNameFromWorkItem(),
        InstanceName = this.work.DirtyItems[0].Name,
        Handle = this.work.DirtyItems[0].ObjectId
      };

      // Both names must be present before the strings are handed to
      // `ParseChangePlotReference.TryParse`; otherwise the result is null.
      if (!parsed.SimulationName.IsNullOrEmpty() && !parsed.InstanceName.IsNullOrEmpty())
      {
        var strings = this.work.DirtyItems[0].Strings;
        if (ParseChangePlotReference.TryParse(parsed, strings))
        {
          result = parsed;
          return MessageType.ChangePlotReferenceGraphicalAttribute;
        }
      }

      result = null;
      return MessageType.Unknown;
    }


    /// <summary>
    /// A plain lookup through `simulationManager`; whatever it returns for an unknown name is
    /// passed straight through.
    /// </summary>
    public ISimulationInternal FindSimulation(string simulationName)
    {
      return this.simulationManager.FindSimulation(simulationName);
    }

    private void TrackFlowsheet(ISimulationInternal simulation)
    {
      // `TrackFlowsheet` and `CommitTrackChanges` are gated by the same flag, so with tracking off
      // neither one touches the undo/redo service.
      if (this.canTrackUndoRedo)
      {
        simulation.UndoRedoService.TrackFlowsheet(this.work, simulation.MainIFlowsheet);
      }
    }

    private void CommitTrackChanges(ISimulationInternal simulation)
    {
      if (this.canTrackUndoRedo)
      {
        simulation.UndoRedoService.CommitTrackChanges();
      }
    }

    [MustUseReturnValue]
    private Task<Ixvoto.Utilities.Saving.Saved> GeneralProcess()
    {
      // A handle of zero or below means the item has no handle, so it is addressed by name
      // instead.
      if (this.handleKey.Handle <= 0)
      {
        return this.ExecuteNameTask();
      }

      // Specialized methods to execute updates (based on namekey) in both library and/or simulation namespace.
      return this.ExecuteHandleTask();
    }

    [MustUseReturnValue]
    private Task<Ixvoto.Utilities.Saving.Saved> ExecuteHandleTask()
    {
      // When the handle is in neither the library nor the simulation namespace, the task completes
      // at once with `default(Saved)`.
      var returnTask = Task.FromResult(default(Saved));
      if (this.handleKey.InLibraryNamespace)
      {
        returnTask = this.ExecuteTaskForLibraryHandle();
      }
      else if (this.handleKey.InSimulationNamespace)
      {
        var parts = this.work.NameKey.Split('.');
        // Simulation-namespace keys whose second segment is `Models` are routed to the library
        // handle path rather than the simulation one.
        if (parts.Length > 1 && parts[1] == "Models")
        {
          returnTask = this.ExecuteTaskForLibraryHandle();
          return returnTask;
        }

        returnTask = this.ExecuteTaskForSimulationHandle();
      }

      return returnTask;
    }
  }
}
