/*
 * Fills a client ItemMsg from a library model, writing named entries into its Strings, Ints and
 * Bools dictionaries. AssembleItemMsg first makes sure the three dictionaries exist, then sets
 * ModelType and calls the helpers in a fixed order, passing error entries to
 * ErrorUnitOfWorkProcessor in between. The port and connector helpers add a key only when it is
 * missing, so values already in the item win. The string, int and bool helpers call Add
 * unconditionally, so with Dictionary a key already present throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
  public static class ModelItemMsgMethods
  {
    /// <summary>
    /// A connector with no FromPort reports this placeholder in place of a relative path.
    /// </summary>
    public const string DisconnectedFromPort = "<FromPath>";
    public const string DisconnectedToPort = "<ToPath>";

    public static ItemMsg AssembleItemMsg(ILmModelBase model, ItemMsg item)
    {
      // Must come first, because every later step writes into these dictionaries.
      AssembleItemMsgSetup(item);
      item.ModelType = model.ModelType;
      AssembleItemMsgForStrings(model, item);
      AssembleItemMsgForPortAndConnector(model, item);
      ErrorUnitOfWorkProcessor.AssembleItemMsgForErrors(item, model.ErrorList, null);
      AssembleItemMsgForInts(model, item);
      AssembleItemMsgForBools(model, item);
      return item;
    }

    private static void AssembleItemMsgForBools(ILmModelBase model, ItemMsg item)
    {
      // Add throws if the item already holds any of these keys.
      item.Bools.Add("ModelTypeDeleted", model.ModelTypeDeleted);
      item.Bools.Add("AllowEquations", model.AllowEquations);
      item.Bools.Add("AllowExternals", model.AllowExternals);
      item.Bools.Add("AllowVariables", model.AllowVariables);
      item.Bools.Add("AllowSubmodels", model.AllowSubmodels);
      item.Bools.Add("AllowPorts", model.AllowPorts);
      item.Bools.Add("IsValidAsSubmodel", model.IsValidAsSubmodel);
      item.Bools.Add("HideLibraryObject", model.HideLibraryObject);
      item.Bools.Add("IsConnectionModel", model.IsConnectionModel);
      item.Bools.Add("IsReplaceableModel", model.IsReplaceableModel);
      item.Bools.Add("Error", model.HasTemplateError);
    }

    private static void AssembleItemMsgForInts(ILmModelBase model, ItemMsg item)
    {
      // The key is left out when there is no value, so a missing "NameStartingNumber" means none
      // is set.
      if (model.NameStartingNumber.HasValue)
      {
        item.Ints.Add("NameStartingNumber", model.NameStartingNumber.Value);
      }
    }

    private static void AssembleItemMsgForStrings(ILmModelBase model, ItemMsg item)
    {
      AssignModelType(model, item);
      // The tooltip shown is that of the most severe entry in the model's error list.
      item.Strings.Add("ToolTip", model.ErrorList.MostSevereError.Tooltip);
      item.Strings.Add("Classification", ClassificationName(model.Implementation));
      item.Strings.Add("ClassificationTypes", LmModelBase.ImplementationTypes);
      item.Strings.Add("Direction", model.Direction.ToString());
      item.Strings.Add("DirectionTypes", LmModelBase.DirectionTypes);
      // The cast requires the model to be an LmModelBase; any other ILmModelBase implementation
      // throws InvalidCastException here.
      item.Strings.Add("PortDeclarationConnections", ((LmModelBase)model).PortDeclarationConnections.ToString());
      item.Strings.Add("PortDeclarationConnectionsTypes", LmModelBase.PortDeclarationConnectionsTypes);
      item.Strings.Add("SubmodelValidationMsg", model.ValidationMsg);
      item.Strings.Add("CanvasBackgroundColor", model.CanvasBackgroundColor);
      item.Strings.Add("NamePrefix", model.NamePrefix);
      // Dimension entries are added only when the owner is a ModelType and the model itself also
      // casts to ModelType. The local named owner holds the model, not model.Owner.
      if (model.Owner is ModelType)
      {
        var owner = model as ModelType;
        if (owner != null)
        {
          item.Strings.Add("Dimension", owner.Dimension);
          item.Strings.Add("DimensionChoices", owner.DimensionChoices);
        }
      }
      AssignSubmodelName(model, item);
    }

    /// <summary>
    /// The kind's name as the client reads it: a port (a port type or a model's port declaration)
    /// is a PortTemplate, a model (a model type or one declared in a type) a ModelTemplate;
    /// ToString prints whichever of the kind's names the runtime picks.
    /// </summary>
    private static string ClassificationName(LmModelImplementationType implementation) =>
      implementation == LmModelImplementationType.PortTemplate ? nameof(LmModelImplementationType.PortTemplate)
      : implementation == LmModelImplementationType.ModelTemplate ? nameof(LmModelImplementationType.ModelTemplate)
      : implementation.ToString();

    /// <summary>
    /// Sent only when names differ ignoring case. For example, Name "Pump2" with
    /// OriginalSubmodelLastName "Pump" adds "Pump", while "pump" against "Pump" adds nothing.
    /// </summary>
    private static void AssignSubmodelName(ILmModelBase model, ItemMsg item)
    {
      if (!model.Name.Equals(model.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase))
        item.Strings.Add("SubmodelName", model.OriginalSubmodelLastName);
    }

    /// <summary>
    /// Each key is omitted when its source is null, so clients must treat a missing key as no
    /// value.
    /// </summary>
    private static void AssignModelType(ILmModelBase model, ItemMsg item)
    {
      if (model.ModelTypePrimaryKey != null)
      {
        item.Strings.Add("ModelType", model.ModelTypePrimaryKey.FullName);
      }

      if (model.ModelTypeParameter != null)
      {
        item.Strings.Add("ModelTypeParameter", model.ModelTypeParameter);
      }
    }

    private static void AssembleItemMsgForPortAndConnector(ILmModelBase model, ItemMsg item)
    {
      // Port and Royal models get port line styling, and Connector models get their endpoints. A
      // model has one Implementation, so at most one branch runs.
      if (model.Implementation == LmModelImplementationType.Port ||
        model.Implementation == LmModelImplementationType.Royal)
      {
        AssembleItemMsgPort(model, item);
      }

      if (model.Implementation == LmModelImplementationType.Connector)
      {
        AssembleItemMsgConnector(model, item);
      }
    }

    /// <summary>
    /// Dictionaries are created only when null, so entries already placed in the item survive.
    /// </summary>
    private static void AssembleItemMsgSetup(ItemMsg item)
    {
      if (item.Strings == null)
      {
        item.Strings = new Dictionary<String, String>();
      }
      if (item.Ints == null)
      {
        item.Ints = new Dictionary<String, Int32>();
      }
      if (item.Bools == null)
      {
        item.Bools = new Dictionary<String, Boolean>();
      }
    }

    private static void AssembleItemMsgConnector(ILmModelBase model, ItemMsg item)
    {
      if (!item.Strings.ContainsKey("FromPort"))
      {
        // RelativePath names the connected port, and DisconnectedFromPort stands in when there is
        // none.
        var fromPort = model.FromPort != null ? model.FromPort.RelativePath : DisconnectedFromPort;
        item.Strings.Add("FromPort", fromPort);
      }

      if (!item.Strings.ContainsKey("ToPort"))
      {
        var toPort = model.ToPort != null ? model.ToPort.RelativePath : DisconnectedToPort;
        item.Strings.Add("ToPort", toPort);
      }

      if (!item.Strings.ContainsKey("Implementation"))
      {
        // Set only if absent, so a caller can put its own Implementation value in the item first.
        item.Strings.Add("Implementation", "Connector");
      }
    }

    private static void AssembleItemMsgPort(ILmModelBase model, ItemMsg item)
    {
      // Every port entry fills only a missing key, so values the caller already placed are kept.
      if (!item.Strings.ContainsKey("PortLineThickness"))
      {
        item.Strings.Add("PortLineThickness", model.PortLineThickness);
      }
      if (!item.Strings.ContainsKey("PortLineColor"))
      {
        item.Strings.Add("PortLineColor", model.PortLineColor);
      }

      if (!item.Strings.ContainsKey("PortLineStyle"))
      {
        item.Strings.Add("PortLineStyle", model.PortLineStyle);
      }

      if (!item.Ints.ContainsKey("PortLineThicknessIndex"))
      {
        item.Ints.Add("PortLineThicknessIndex", model.PortLineThicknessIndex);
      }

      if (!item.Ints.ContainsKey("PortLineStyleIndex"))
      {
        item.Ints.Add("PortLineStyleIndex", model.PortLineStyleIndex);
      }
      if (!item.Ints.ContainsKey("ConnectionCount"))
      {
        item.Ints.Add("ConnectionCount", model.ConnectionCount);
      }
      if (!item.Bools.ContainsKey("AllowLineStyles"))
      {
        item.Bools.Add("AllowLineStyles", model.AllowLineStyles);
      }
    }
  }
}
