/*
 * Applies a client unit-of-work message to a library model in a fixed order: removed items first,
 * then new items, then dirty (edited) items, followed by a final compile and validate unless a
 * step already compiled. Each new item is created in the model and filled from its message. The
 * incoming list is then replaced by messages generated from the created objects, so assigned ids,
 * names and revisions flow back to the caller. While the model's NeedPropagation flag is set,
 * inserts, renames and template changes recompile for type propagation and push reference updates.
 * Port templates are mirrored in the port data of the owner's "Icons" graphical object, and
 * changed graphical objects are added to the outgoing work as extra messages. The shared
 * SessionService must be assigned before any path that sends updates or notifies clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.Utilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
  /// <summary>
  /// Holds no state apart from SessionService; every method changes the model and the passed
  /// messages in place.
  /// </summary>
  public static class ModelUpdateMethods
  {
    /// <summary>
    /// Read by UpdatePortTemplate, ExecuteStepThreeForModelsWithFluidParameters and
    /// UpdateConditions to send updates, delta updates and client notifications, so it must be set
    /// before those paths run.
    /// </summary>
    public static ICommunication SessionService { get; set; }

    #region Updating model values.
    /// <summary>
    /// A null model is ignored, while a null work still sets the flags and compiles.
    /// NeedPropagation is true only for the length of this call, and that is what lets the per-item
    /// helpers run their compile-and-propagate steps.
    /// </summary>
    public static void UpdateFromUnitOfWork(ILmModelBase model, UnitOfWorkMsg work)
    {
      if (model == null)
        return;

      // The creation, rename and template helpers check this flag to decide whether to compile for
      // type propagation and update references.
      model.NeedPropagation = true;
      // Reset so that the final compile below runs unless some step during this call sets the
      // flag.
      model.AlreadyCompileForPropagation = false;

      // Integration of the top object is stopped before any removal is applied.
      if (work?.RemovedItems != null)
      {
        model.StopIntegratingTopObject(); // causes solver to stop.
        UpdateRemovedItems(model, work);
      }

      if (work?.NewItems != null)
      {
        StopModelIntegrating(model, work.NewItems); // if the unit of work contains a model, it will destroy the PS.
        UpdateNewItems(model, work);
      }

      if (work?.DirtyItems != null)
        UpdateDirtyItems(model, work);

      if (!model.AlreadyCompileForPropagation)          // this check is temporary; we only need to compile twice (instead of three times) in some cases
        model.CompileAndValidate();

      // Cleared so that propagation checks made outside this method see false.
      model.NeedPropagation = false;
    }

    /// <summary>
    /// Calls the stop once for each new item whose type is not Trend, Shape or VariableReference.
    /// With three such items the stop is called three times, and a batch holding only those three
    /// types never stops integration.
    /// </summary>
    private static void StopModelIntegrating(ILmModelBase model, IEnumerable<ItemMsg> itemMsgs)
    {
      foreach (var msg in itemMsgs)
      {
        switch (msg.ItemType)
        {
          case "Trend":
          case "Shape":
          case "VariableReference":
            // Skips only the stop call for this item; the loop goes on to the next message.
            continue;
        }

        model.StopIntegratingTopObject(); // currently all other "ItemTypes" needed stopped before updating.
      }
    }

    /// <summary>
    /// Dispatches each new item by its ItemType string. Types not listed, such as "Trend", create
    /// no object and add no message, so they drop out of work.NewItems.
    /// </summary>
    private static void UpdateNewItems(ILmModelBase model, UnitOfWorkMsg work)
    {
      // Collects the messages regenerated from the created objects; one handler may add more than
      // one, as a port template also adds the Icons graphical object message.
      var list = new List<ItemMsg>();
      foreach (var msg in work.NewItems)
      {
        switch (msg.ItemType)
        {
          case "Equation":
            UpdateNewEquation(model, msg, list);
            break;
          case "ExternalDllInterface":
            UpdateNewExternalDllInterface(model, msg, list);
            break;
          case "Model":
            UpdateNewItemsForModel(model, list, msg);
            break;
          case "Variable":
            UpdateNewItemsForVariable(model, list, msg);
            break;
          case "Shape":
            UpdateNewShape(model, msg, list);
            break;
          case "Parameter":
            UpdateNewParameter(model, msg, list);
            break;
          case "Condition":
            UpdateNewCondition(model, msg, list);
            break;
          case "Connection":
            UpdateNewConnection(model, msg, list);
            break;
          case "CustomMessage":
            UpdateNewCustomMessage(model, msg, list);
            break;
          case "Group":
            ProcessNewGroupMessage(model, msg, list);
            break;
        }
      }

      // Replaces the incoming messages, so the caller sees the created objects' ids, names and
      // revisions instead of the client's values.
      work.NewItems = list.ToArray();
    }

    /// <summary>
    /// Same pattern as the other creation handlers: create by the requested name, copy the new id,
    /// the object's name and its revision into the incoming message, let LoadFrom apply the
    /// message's remaining values to the object, then append a freshly generated message.
    /// </summary>
    private static void ProcessNewGroupMessage(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      var newObject = model.AddGroup(itemMsg.Name);
      itemMsg.ObjectId = newObject.ObjectId;
      itemMsg.Name = newObject.Name;
      itemMsg.ObjectRevision = newObject.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newObject, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newObject));
    }

    private static void UpdateNewCustomMessage(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // The model is cast to LmModelBase, so any other ILmModelBase implementation raises
      // InvalidCastException here.
      var newObject = ((LmModelBase)model).AddCustomMessageType(itemMsg.Name);
      itemMsg.ObjectId = newObject.ObjectId;
      itemMsg.Name = newObject.Name;
      itemMsg.ObjectRevision = newObject.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newObject, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newObject));
    }

    private static void UpdateNewConnection(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // The ModelType's LastConnectionType is used only when the model is a ModelType and that
      // value is non-empty; in every other case the type is "Parameter".
      var connectionType = model is ModelType && !string.IsNullOrEmpty(((ModelType)model).LastConnectionType) ? ((ModelType)model).LastConnectionType : "Parameter";
      var newObject = model.AddConnection(itemMsg.Name, connectionType);
      itemMsg.ObjectId = newObject.ObjectId;
      itemMsg.Name = newObject.Name;
      itemMsg.ObjectRevision = newObject.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newObject, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newObject));
    }

    private static void UpdateNewCondition(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // Only ModelType and PortType models accept conditions. For any other model the exception
      // leaves the remaining new items unprocessed and work.NewItems unreplaced, because the
      // assignment at the end of UpdateNewItems is never reached.
      if (!(model is ModelType) && !(model is PortType))
        throw new ArgumentException("Condition can only be added to a model template; otherwise, condition can be created only from template.");

      var newConditionTemplate = model.AddConditionTemplate(itemMsg.Name);
      itemMsg.ObjectId = newConditionTemplate.ObjectId;
      itemMsg.Name = newConditionTemplate.Name;
      itemMsg.ObjectRevision = newConditionTemplate.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newConditionTemplate, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newConditionTemplate));

      // As in the other insertion handlers, the type-propagation compile comes before the
      // reference update for the new item.
      if (model.NeedPropagation)
      {
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceForConditions, newConditionTemplate.ObjectId);
      }
    }

    private static void UpdateNewParameter(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // Parameters follow the common creation pattern and then propagate to parameter references.
      var newParameter = model.AddParameter(itemMsg.Name);
      itemMsg.ObjectId = newParameter.ObjectId;
      itemMsg.Name = newParameter.Name;
      itemMsg.ObjectRevision = newParameter.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newParameter, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newParameter));

      if (model.NeedPropagation)
      {
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceForParameters, newParameter.ObjectId);
      }
    }

    private static void UpdateNewShape(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // The shape takes its ModelType from the message; unlike most other insertions, no compile
      // or reference update follows.
      var newShape = model.AddShape(itemMsg.Name, itemMsg.ModelType);
      itemMsg.ObjectId = newShape.ObjectId;
      itemMsg.Name = newShape.Name;
      itemMsg.ObjectRevision = newShape.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newShape, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newShape));
    }

    private static void UpdateNewExternalDllInterface(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // Created with two empty strings; LoadFrom then applies the message values. The LmModelBase
      // cast has the same requirement as for custom messages.
      var test = ((LmModelBase)model).AddExternalDllInterface(itemMsg.Name, string.Empty, string.Empty);
      itemMsg.ObjectId = test.ObjectId;
      itemMsg.Name = test.Name;
      itemMsg.ObjectRevision = test.Revision;
      LoadFromItemMsgVisitor.LoadFrom(test, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(test));

      // Unlike equations and parameters, no type-propagation compile runs before this reference
      // update.
      if (model.NeedPropagation)
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceForExternalDllInterfaces, test.ObjectId);
    }

    private static void UpdateNewEquation(ILmModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
    {
      // Equations are created with an empty string and true, then filled from the message before
      // propagation to equation references.
      var newEquation = model.AddEquation(itemMsg.Name, string.Empty, true);
      itemMsg.ObjectId = newEquation.ObjectId;
      itemMsg.Name = newEquation.Name;
      itemMsg.ObjectRevision = newEquation.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newEquation, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newEquation));

      if (model.NeedPropagation)
      {
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceForEquations, newEquation.ObjectId);
      }
    }

    /// <summary>
    /// Applies one edited item in this order: general values, then string commands that may replace
    /// child with another object, then custom message propagation, graphical doubles and port
    /// positions. Finally the revision of whatever object child refers to last is bumped. goItemMsg
    /// is set only when an Icons graphical object changed as a side effect.
    /// </summary>
    private static void UpdateFromUnitOfWorkDirtyItem(ILmModelBase model, ISimObject child, ItemMsg itemMsg, ref ItemMsg goItemMsg)
    {
      LoadFromItemMsgVisitor.LoadFrom(child, itemMsg);

      // Strings may carry Rename, SubmodelName, ModelTemplate or PortTemplate commands, and the
      // returned object replaces child for every later step.
      if (itemMsg.Strings != null)
        child = UpdateFromUnitOfWorkDirtyItemStrings(model, child, itemMsg,ref goItemMsg);

      if (child.ItemType == SimObject.ItemTypes.CustomMessage)       // child is null when itemMsg.Strings["SubmodelName"] is passed
        UpdateFromUnitOfWorkDirtyItemCustomMessage(child);

     
      if (itemMsg.Doubles != null)
      {
        // Only graphical objects take the doubles directly at this point.
        if (child is LmGraphicalObject go)
          go.UpdateDoubles(itemMsg.Doubles);
      }

      // The child's OriginalSubmodelLastName is the port name looked up in the icon's port data.
      UpdatePortPositions(model, child.OriginalSubmodelLastName, itemMsg,ref goItemMsg);

      // Incremented once per dirty message, after all changes, and copied into the message so the
      // reply carries the new revision.
      child.Revision++;
      itemMsg.ObjectRevision = child.Revision;
    }

    /// <summary>
    /// Case-insensitive match on the port name within one icon's list, returning null when none
    /// matches. Indexing PortsData throws KeyNotFoundException for an absent iconKey, so callers
    /// check the key first or iterate existing keys.
    /// </summary>
    private static NamedPoint FindPortNamedPoint(string portName, IGraphicalObject go, string iconKey)
    {
      return go.PortsData[iconKey].FirstOrDefault(p => string.Equals(p.Name, portName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Runs only when the message names an IconKey, the model has an Icons graphical object, that
    /// object has port data for the key, and a port matches portName. If any of these is missing,
    /// it returns silently and leaves goItemMsg as it was.
    /// </summary>
    private static void UpdatePortPositions(ILmModelBase model, string portName, ItemMsg itemMsg, ref ItemMsg goItemMsg)
    {
      string iconKey;
      if (itemMsg.Strings == null || !itemMsg.Strings.TryGetValue("IconKey", out iconKey))
        return;

      var go = model.GetGraphicalObject("Icons");
      if (go == null)
        return;

      if (!go.PortsData.ContainsKey(iconKey))
        return;

      var namedPoint = FindPortNamedPoint(portName, go, iconKey);
      if (namedPoint == null)
        return;

      UpdatePortPositions(itemMsg, namedPoint);

      // Overwrites goItemMsg, including a port-rename message set earlier for the same dirty item.
      goItemMsg = GenerateItemMsgVisitor.CreatePortsMessage(go, iconKey, namedPoint);
    }

    /// <summary>
    /// Copies only the values present in the message, so a message holding just GD:ParentCanvas:X
    /// moves X and keeps Y, X2 and Y2. Doubles is read without a null check, while Bools and
    /// Strings are optional.
    /// </summary>
    private static void UpdatePortPositions(ItemMsg itemMsg, NamedPoint namedPoint)
    {
      double x;
      if (itemMsg.Doubles.TryGetValue("GD:ParentCanvas:X", out x))
        namedPoint.X = x;

      double y;
      if (itemMsg.Doubles.TryGetValue("GD:ParentCanvas:Y", out y))
        namedPoint.Y = y;

      double x2;
      if (itemMsg.Doubles.TryGetValue("GD:ParentCanvas:X2", out x2))
        namedPoint.X2 = x2;

      double y2;
      if (itemMsg.Doubles.TryGetValue("GD:ParentCanvas:Y2", out y2))
        namedPoint.Y2 = y2;

      bool isPointPort;
      if (itemMsg.Bools != null && itemMsg.Bools.TryGetValue("GD:ParentCanvas:IsPointPort", out isPointPort))
        namedPoint.IsPointPort = isPointPort;

      string orientation;
      if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("GD:ParentCanvas:Orientation", out orientation))
        namedPoint.Orientation = (Orientation)Enum.Parse(typeof(Orientation), orientation);
    }

    /// <summary>
    /// Rename and SubmodelName exclude each other, and Rename wins when both are present. Template
    /// changes are checked afterwards in every case.
    /// </summary>
    private static ISimObject UpdateFromUnitOfWorkDirtyItemStrings(ILmModelBase model, ISimObject child, ItemMsg itemMsg, ref ItemMsg goItemMsg)
    {
      string newName;
      if (itemMsg.Strings.TryGetValue("Rename", out newName))
      {
        child = UpdateFromUnitOfWorkDirtyItemRename(model, child, itemMsg, newName);
        // The shared name-cache revision is incremented on every Rename command, whether or not
        // validation allowed the rename.
        SimObject.SimNameCacheControl.Revision++;

        if (child is IVariable variable)
        {
          // For a variable, library models tied to this model's primary key are gathered, and each
          // is recompiled before the rename is propagated to variable references.
          variable.ReservedOldReferencedBy();
          var workInProgress = new WorkInProgress();
          var libraryModelsThatUseTheRenamedVariable = new HashSet<LmModelBase>();
          LibManager.GatherModelsForValidationInLibraries(model.PrimaryKey, workInProgress,
            libraryModelsThatUseTheRenamedVariable);

          foreach (var m in libraryModelsThatUseTheRenamedVariable)
            m.CompileAndValidateForTypePropagation();

          model.UpdateReference(SimulationReferenceSupport.PropagationReason.Renaming, SimulationReferenceSupport.PropagationTarget.ReferenceForVariables, child.ObjectId);
        }
        else if (child is IParameter parameter)
        {
          // For a parameter, only the owning model is recompiled before propagation.
          parameter.ReservedOldReferencedBy();
          model.CompileAndValidateForTypePropagation();
          model.UpdateReference(SimulationReferenceSupport.PropagationReason.Renaming, SimulationReferenceSupport.PropagationTarget.ReferenceForParameters, child.ObjectId);
        }
      }
      else if (itemMsg.Strings.TryGetValue("SubmodelName", out newName))
      {
        // The result is cast to LmModelBase below, so SubmodelName is expected only on model
        // children.
        child = UpdateFromUnitOfWorkDirtyItemSubmodelRename(model, child, newName, ref goItemMsg);
        // Template and PortTemplate take the same steps and differ only in the propagation target.
        if (((LmModelBase)child).Implementation == LmModelImplementationType.Template)
        {
          SimObject.SimNameCacheControl.Revision++;
          model.CompileAndValidateForTypePropagation();
          model.UpdateReference(SimulationReferenceSupport.PropagationReason.Renaming, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForModelTemplates, child.ObjectId);
        }
        if (((LmModelBase)child).Implementation == LmModelImplementationType.PortTemplate)
        {
          SimObject.SimNameCacheControl.Revision++;
          model.CompileAndValidateForTypePropagation();
          model.UpdateReference(SimulationReferenceSupport.PropagationReason.Renaming, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForPortTemplates, child.ObjectId);
        }
      }

      child = UpdateFromUnitOfWorkDirtyItemTemplate(model, child, itemMsg);
      return child;
    }

    /// <summary>
    /// ModelTemplate and PortTemplate changes are independent, and both run when both keys are
    /// present.
    /// </summary>
    private static ISimObject UpdateFromUnitOfWorkDirtyItemTemplate(ILmModelBase model, ISimObject child, ItemMsg itemMsg)
    {
      string templateLink;
      if (itemMsg.Strings.TryGetValue("ModelTemplate", out templateLink))
      {
        var newModelType = new PrimaryKey(templateLink);
        var lmModelBase = (ILmModelBase)child;

        IParameter fluidParameter = null;
        string fluidMemberPropertyString = null;
        // Worked example: templateLink "A.B.C" gives the member suffix ".C" and the fluid link
        // "A.B". If a FluidType parameter keyed "A.B" is named P, ModelTypeParameter becomes
        // "P.C". Otherwise "A.B.C" is matched against ModelType parameters.
        if (templateLink.Contains('.'))
          fluidMemberPropertyString = templateLink.Substring(templateLink.LastIndexOf('.'));

        if (!string.IsNullOrEmpty(fluidMemberPropertyString))
        {
          var newFluidTypeLink = new PrimaryKey(templateLink.Substring(0, templateLink.LastIndexOf('.')));
          fluidParameter = GetFluidTypeParameter(model, newFluidTypeLink);
        }

        if (fluidParameter != null)
          lmModelBase.ModelTypeParameter = fluidParameter.Name + fluidMemberPropertyString;
        else
        {
          var modelTypeParameter = GetModelTypeParameter(model, newModelType);

          if (modelTypeParameter != null)
            lmModelBase.ModelTypeParameter = modelTypeParameter.Name;
          else if (!string.IsNullOrEmpty(lmModelBase.ModelTypeParameter))
            lmModelBase.ModelTypeParameter = string.Empty;
        }

        // newModelType is the full link, including any member suffix.
        child = UpdateModelTemplate(model, itemMsg, newModelType);
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.ChangingTemplate, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForModelTemplates, child.ObjectId);
      }

      if (itemMsg.Strings.TryGetValue("PortTemplate", out templateLink))
      {
        // Replaces any client Bools, because UpdatePortTemplate later calls Bools.Add for
        // IsValidAsSubmodel and Add throws on a duplicate key.
        itemMsg.Bools = new Dictionary<string, bool>();
        var newModelType = new PrimaryKey(templateLink);
        child = UpdatePortTemplate(model, itemMsg, newModelType);

        if (child != null)
        {
          // Propagation runs on the port's owner, which need not be the model passed in, and only
          // while that owner has NeedPropagation set.
          var propagationModel = (ILmModelBase)child.Owner;
          if (propagationModel != null && propagationModel.NeedPropagation)
          {
            propagationModel.CompileAndValidateForTypePropagation();
            propagationModel.UpdateReference(SimulationReferenceSupport.PropagationReason.ChangingTemplate, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForPortTemplates, child.ObjectId);
          }
        }
      }

      return child;
    }

    private static void UpdateFromUnitOfWorkDirtyItemCustomMessage(ISimObject child)
    {
      // The reference update is issued on the custom message's owner, not on the model being
      // processed.
      var owner = (ILmModelBase)child.Owner;
      // Msg Names can't be changed.
      // Only reference to msg names currently is in the conditions so only this should be a need
      var reason = SimulationReferenceSupport.PropagationReason.EditingCustomMessage;
      var target = SimulationReferenceSupport.PropagationTarget.ReferenceForCustomMessages;
      owner.UpdateReference(reason, target, child.ObjectId);
    }

    private static IParameter GetModelTypeParameter(ILmModelBase model, PrimaryKey newModelType)
    {
      // Matching uses the original key with an ordinal, case-sensitive comparison.
      return model.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == LmParameterDataType.ModelType &&
                                                           p.PrimaryKey.OriginalKey.Equals(newModelType.OriginalKey, StringComparison.Ordinal));
    }

    /// <summary>
    /// The same lookup as GetModelTypeParameter, restricted to FluidType parameters; it returns
    /// null when none matches.
    /// </summary>
    private static IParameter GetFluidTypeParameter(ILmModelBase model, PrimaryKey newFluidTypeLink)
    {
      return model.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == LmParameterDataType.FluidType &&
                                                           p.PrimaryKey.OriginalKey.Equals(newFluidTypeLink.OriginalKey, StringComparison.Ordinal));
    }

    /// <summary>
    /// Enum.Parse throws for an ItemType string that is not an ItemTypes name. When
    /// ValidateNewNameRename returns false, nothing is renamed and child is returned unchanged.
    /// </summary>
    private static ISimObject UpdateFromUnitOfWorkDirtyItemRename(ILmModelBase model, ISimObject child, ItemMsg itemMsg, string newName)
    {
      var itemType = (SimObject.ItemTypes)Enum.Parse(typeof(SimObject.ItemTypes), itemMsg.ItemType);

      if (ModelValidateMethods.ValidateNewNameRename(model, newName, itemMsg.Name, itemType))
      {
        var oldName = child.Name;
        // The object returned by RenameChild replaces child for the rest of the update.
        child = model.RenameChild(child, newName);

        // Renaming a condition rewrites the ConditionName of children and the icon condition that
        // used the old name.
        if (child.ItemType == SimObject.ItemTypes.Condition)
          UpdateConditions(model, oldName, child.Name);

        var lmModelBase = child as LmModelBase;
        if (lmModelBase != null)
          itemMsg.ModelType = lmModelBase.ModelType;
      }

      return child;
    }

    /// <summary>
    /// Validates and renames with newName plus the model's ConditionName, while
    /// OriginalSubmodelLastName keeps the bare name. For example, newName "Pump" with ConditionName
    /// "_Off" renames the child to "Pump_Off" and stores "Pump".
    /// </summary>
    private static ISimObject UpdateFromUnitOfWorkDirtyItemSubmodelRename(ILmModelBase model, ISimObject child, string newName, ref ItemMsg itemMsg)
    {
      var lmModelBase = child as LmModelBase;
      if (lmModelBase == null)
        return null;

      var itemType = lmModelBase.SubmodelType;
      var oldName = lmModelBase.OriginalSubmodelLastName;
      var conditionalNewName = newName + lmModelBase.ConditionName;

      if (ModelValidateMethods.ValidateNewNameRename(model, conditionalNewName, oldName, itemType))
      {
        LmModelBase.ValidateNameRule(conditionalNewName, child);
        child = model.RenameChild(child, conditionalNewName);
        child.OriginalSubmodelLastName = newName;

        // Only ports touch the Icons port data. The rename message goes out through the ref
        // parameter and is null when there is no Icons object.
        if (itemType == SimObject.ItemTypes.Port)
          itemMsg = UpdatePortNameInGraphicalObject(model, oldName, newName);
      }

      return child;
    }

    /// <summary>
    /// Renames the port in every icon list that holds it, then builds a rename message even if no
    /// icon held the port.
    /// </summary>
    private static ItemMsg UpdatePortNameInGraphicalObject(ILmModelBase ownerTemplate, string oldName, string newName)
    {
      var go = ownerTemplate.GetGraphicalObject("Icons");
      if (go == null)
        return null;

      foreach (var key in go.PortsData.Keys)
      {
        var namedPoint = FindPortNamedPoint(oldName, go, key);
        if (namedPoint != null)
          namedPoint.Name = newName;
      }

      return GenerateItemMsgVisitor.CreateGraphicalObjectRenamePortMsg(go, oldName, newName);
    }

    private static ISimObject UpdateModelTemplate(ILmModelBase model, ItemMsg itemMsg, NameKey newModelType)
    {
      ISimObject child;
      // If it does not have an Id, it must be a submodel; initial creation of a template defaults to Id = 0
      if (itemMsg.ObjectId > 0)
        child = model.ChangeModelType(itemMsg.ObjectId, newModelType);
      else
        child = model.ChangeModelType(itemMsg.Name, newModelType);

      var childModel = child as LmModelBase;
      if (childModel != null)
      {
        itemMsg.ModelType = childModel.ModelType;
        // Strings is non-null here because the caller found ModelTemplate in it; Add throws if a
        // ModelType entry is already present.
        itemMsg.Strings.Add("ModelType", newModelType.FullName);
        // Replaces any existing Bools with a single IsValidAsSubmodel entry.
        itemMsg.Bools = new Dictionary<string, bool> {{"IsValidAsSubmodel", true}};
      }

      return child;
    }

    private static ISimObject UpdatePortTemplate(ILmModelBase model, ItemMsg itemMsg, NameKey newModelType)
    {
      // in case we are changing the port template type after having added the object to the graphical object
      LmModelBase child;
      // Looks up by id when one is set, otherwise by submodel name; a non-LmModelBase result is
      // treated as not found.
      if (itemMsg.ObjectId > 0)
        child = model.GetChildByHandle(itemMsg.ObjectId) as LmModelBase;
      else
        child = model.GetChildBySubmodelName(itemMsg.Name) as LmModelBase;

      if (child != null)
      {
        child.ModelTypePrimaryKey = newModelType;
        ModelLoadFromMethods.LoadFromItemDoubles(child, itemMsg);
        itemMsg.ModelType = child.ModelType;
        itemMsg.Strings.Add("ModelType", newModelType.FullName);
        itemMsg.Bools.Add("IsValidAsSubmodel", true);

        // Compiles into a fresh WorkInProgress, validates, and sends the result at once,
        // separately from the final compile in UpdateFromUnitOfWork.
        var modelWip = new WorkInProgress();
        model.Compile(modelWip, false);
        ModelValidateMethods.Validate(model);
        SessionService.SendUpdate(modelWip);
      }

      return child;
    }

    /// <summary>
    /// The implementation type starts as Template for a template parent and Submodel otherwise. A
    /// Classification string overrides it, and an Implementation string overrides again. The
    /// message's ModelType becomes the template key only when there is no Implementation string, so
    /// Classification "PortTemplate" with ModelType set creates a PortTemplate based on that
    /// ModelType.
    /// </summary>
    private static void UpdateNewItemsForModel(ILmModelBase model, List<ItemMsg> newItems, ItemMsg itemMsg)
    {
      var implementationType = model.IsTemplate() ? LmModelImplementationType.Template : LmModelImplementationType.Submodel;

      string classification;
      if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Classification", out classification))
        implementationType = (LmModelImplementationType)Enum.Parse(typeof(LmModelImplementationType), classification);

      PrimaryKey modelTemplatePrimaryKey = null;

      if (itemMsg.Strings != null && itemMsg.Strings.ContainsKey("Implementation"))
        implementationType = GetImplementationType(itemMsg, implementationType);
      else if (!string.IsNullOrEmpty(itemMsg.ModelType))
        modelTemplatePrimaryKey = new PrimaryKey(itemMsg.ModelType);

      var newModel = ((LmModelBase)model).AddModel(itemMsg.Name, modelTemplatePrimaryKey, implementationType);
      itemMsg.ObjectId = newModel.ObjectId;
      itemMsg.Name = newModel.Name;
      itemMsg.ObjectRevision = newModel.Revision;
      LoadFromItemMsgVisitor.LoadFrom(newModel, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newModel));

      // A port template also gets an entry in the owner's icon port data, and the Icons message is
      // appended to the new items.
      if (implementationType == LmModelImplementationType.PortTemplate)
      {
        AddPortsDataToGraphicalObject(model, newModel, newItems);

        if (model.NeedPropagation)
        {
          model.CompileAndValidateForTypePropagation();
          model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForPortTemplates, newModel.ObjectId);
        }
      }
      else if (implementationType == LmModelImplementationType.Template && model.NeedPropagation)
      {
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceAndOthersForModelTemplates, newModel.ObjectId);
      }
    }

    private static void AddPortsDataToGraphicalObject(ILmModelBase ownerTemplate, LmModelBase portTemplate, IList<ItemMsg> newItems)
    {
      var go = ownerTemplate.GetGraphicalObject("Icons");
      if (go == null)
        return;

      // Must run before the loop; otherwise a graphical object with no port data would get no port
      // entry at all.
      InitPorstDataIfNotYet(go);

      foreach (var key in go.PortsData.Keys.ToList())
      {
        // The keys are copied before the loop, so assigning to the dictionary here is safe.
        // Here it only happens for keys that already hold null.
        var namedPoints = go.PortsData[key];
        if (namedPoints == null)
        {
          namedPoints = new List<NamedPoint>();
          go.PortsData[key] = namedPoints;
        }
        // Each icon key gets a NamedPoint named after the port template, with its other properties
        // left at their defaults.
        namedPoints.Add(new NamedPoint {Name = portTemplate.Name});
      }

      // The graphical object message is appended even when there were no icon keys to add to.
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(go));
    }

    /// <summary>
    /// Creates an empty list only when there is no port data yet and there is exactly one icon.
    /// With two icons and no port data, the caller's loop finds no keys and adds no port.
    /// </summary>
    private static void InitPorstDataIfNotYet(IGraphicalObject go)
    {
      if (go.PortsData.Count == 0 && go.Icons.Count == 1)
      {
        var key = go.Icons.First().Key;
        go.PortsData[key] = new List<NamedPoint>();
      }
    }

    // Fluid properties working
    public static void ResetEquationsForModelFluidParameters(ISimObject parentModel, UnitOfWorkMsg unitOfWork)
    {
      // Returns early when the unit of work holds anything besides new items. A null unit of work
      // continues but finds no created models.
      if (unitOfWork != null && !unitOfWork.HasOnlyNewItems())
        return;

      foreach (var createdModel in GetCreatedModelsFromWork(parentModel, unitOfWork))
        ExecuteStepThreeForModelsWithFluidParameters(createdModel as LmModelBase);
    }

    /// <summary>
    /// Runs StepThree for the model and its model templates that have a FluidType parameter with a
    /// non-empty instance value, collecting all results into one WorkInProgress sent as a single
    /// delta update.
    /// </summary>
    private static void ExecuteStepThreeForModelsWithFluidParameters(LmModelBase parentmodel)
    {
      var modelsForStepThree = new List<LmModelBase> { parentmodel };
      modelsForStepThree.AddRange(parentmodel.ModelTemplateDictionary);
      var modelMgs = FindModelsWithFluidParameters(modelsForStepThree);
      var modelWorkInProgress = new WorkInProgress();
      foreach (var modelWithFluidParameters in modelMgs)
        ModelCompileMethods.StepThree(modelWithFluidParameters, modelWorkInProgress);

      // Sent even when no model qualified.
      SessionService.SendDeltaUpdate(modelWorkInProgress);
    }

    /// <summary>
    /// Looks up each new "Model" message by name among the parent's children; after UpdateNewItems
    /// those names are the created objects' names.
    /// </summary>
    private static IEnumerable<ISimObject> GetCreatedModelsFromWork(ISimObject parentModel, UnitOfWorkMsg unitOfWork)
    {
      var modelObjects = new List<ISimObject>();
      if (!HasNewModels(unitOfWork))
        return modelObjects;

      foreach (var modelMsg in unitOfWork.NewItems.Where(t => t.ItemType == "Model"))
      {
        var created = parentModel.GetChildByName(modelMsg.Name);
        modelObjects.Add(created);
      }
      return modelObjects;
    }

    private static bool HasNewModels(UnitOfWorkMsg work)
    {
      return work?.NewItems != null && work.NewItems.Any(item => item.ItemType == "Model");
    }

    /// <summary>
    /// Filters in place: it iterates a copy, removes each model with no parameters or no usable
    /// FluidType parameter from the passed collection, and returns that same collection.
    /// </summary>
    private static IEnumerable<LmModelBase> FindModelsWithFluidParameters(ICollection<LmModelBase> modelCollection)
    {
      foreach (var model in modelCollection.ToList())
      {
        if (model.ParameterDictionary != null && model.ParameterDictionary.Any())
        {
          if (!GetFuildTypeParameters(model).Any())
            modelCollection.Remove(model);
        }
        else
          modelCollection.Remove(model);
      }

      return modelCollection;
    }

    private static IEnumerable<IParameter> GetFuildTypeParameters(LmModelBase model)
    {
      // A FluidType parameter counts only when its InstanceValue is not the empty string.
      return model.ParameterDictionary.Where(parameter => parameter.ParameterDataType == LmParameterDataType.FluidType && !parameter.InstanceValue.Equals(string.Empty));
    }

    /// <summary>
    /// The incoming implementationType is used only as the out target, so its value is discarded.
    /// Parsing ignores case, and an unknown name throws ArgumentException with the text filled into
    /// {0}.
    /// </summary>
    private static LmModelImplementationType GetImplementationType(ItemMsg itemMsg, LmModelImplementationType implementationType)
    {
      var implementationString = itemMsg.Strings["Implementation"];
      if (!Enum.TryParse(implementationString, true, out implementationType))
        throw new ArgumentException("ModelUpdateMethods.UpdateNewItemsForModel: Invalid ImplementationType {0}".FormatWith(implementationString));

      return implementationType;
    }

    /// <summary>
    /// VarType stays null when Strings is absent or lacks the key.
    /// </summary>
    private static void UpdateNewItemsForVariable(ILmModelBase model, List<ItemMsg> newItems, ItemMsg itemMsg)
    {
      string varType = null;
      if (itemMsg.Strings != null)
        itemMsg.Strings.TryGetValue("VarType", out varType);

      var newVariable = model.AddVariable(itemMsg.Name, varType);
      itemMsg.ObjectId = newVariable.ObjectId;
      itemMsg.Name = newVariable.Name;
      itemMsg.ObjectRevision = newVariable.Revision;

      LoadFromItemMsgVisitor.LoadFrom(newVariable, itemMsg);
      newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newVariable));

      // Force Get Variables to re-evaluate; insertions of equations are done very late during Compile.
      model.SetNeedsSolveAnalyzeForTopObject(true, true, true);

      if (model.NeedPropagation)
      {
        // As for renamed variables, old referencing data is reserved before the compile and the
        // reference update.
        newVariable.ReservedOldReferencedBy();
        model.CompileAndValidateForTypePropagation();
        model.UpdateReference(SimulationReferenceSupport.PropagationReason.InsertingItem, SimulationReferenceSupport.PropagationTarget.ReferenceForVariables, newVariable.ObjectId);

      }
    }

    /// <summary>
    /// ValidateNameRule runs on the prefix before it is stored, so a prefix it rejects by throwing
    /// is never assigned.
    /// </summary>
    public static void UpdateNamePrefix(ILmModelBase model, string namePrefix)
    {
      LmModelBase.ValidateNameRule(namePrefix, model);
      model.NamePrefix = namePrefix;
    }
    #endregion

    #region Removing items from model.

    /// <summary>
    /// For each removed message it finds the object by id, falling back to name, and skips objects
    /// not found. It then checks the revision and removes either the owner's reference or the
    /// object itself. Afterwards it fixes conditions, custom message references and connections.
    /// IsChildErrorStatusChanged is set only if at least one object was found.
    /// </summary>
    private static void UpdateRemovedItems(ILmModelBase model, UnitOfWorkMsg work)
    {
      bool anyItemRemoved = false;

      foreach (var itemMsg in work.RemovedItems)
      {
        var simObject = model.GetSimObject(itemMsg.ObjectId);
        ISimObject simObjectFound;

        if (simObject == null && model.TryGetSimObject(itemMsg.Name, out simObjectFound))
          simObject = simObjectFound;

        if (simObject == null)
          continue;
        
        // Runs before any change is made to the object.
        simObject.CheckVersionNumbers(itemMsg.ObjectRevision);

        // When the owner held a reference by this name, only that reference is removed and the
        // message records the owner's id; the object itself stays in the model.
        if (RemoveObjectReference(simObject))
          itemMsg.Ints = new Dictionary<string, int> {{"OwnerObjectId", (int)simObject.Owner.ObjectId}};
        else
        {
          model.RemoveChild(simObject);
          RemovePortsDataFromGraphicalObject(model, simObject, work);
        }

        // Deleting a condition clears it, as an empty string, from children and from the icon
        // condition that named it.
        if (simObject.ItemType == SimObject.ItemTypes.Condition)
          UpdateConditions(model, simObject.Name, string.Empty);

        if (simObject.ItemType == SimObject.ItemTypes.CustomMessage)
          model.UpdateReference(
            SimulationReferenceSupport.PropagationReason.DeletingItem,
            SimulationReferenceSupport.PropagationTarget.ReferenceForCustomMessages,
            simObject.ObjectId);

        anyItemRemoved = true;
        // Runs for every removed object, whichever branch was taken above.
        InvalidateSimObjectInConnections(model, simObject, work);
      }

      if (anyItemRemoved)
        model.IsChildErrorStatusChanged = true;
    }

    /// <summary>
    /// Condition names on children are compared case-insensitively, but on icon conditions
    /// ordinally, and only the first icon condition holding the old value is updated. A unit of
    /// work with the icon change as its dirty item is sent to clients, even when it is empty.
    /// </summary>
    internal static void UpdateConditions(ILmModelBase model, string oldName, string newName)
    {
      var umWork = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(model);
      var addedToUmDirtyItems = new List<ItemMsg>();
      // update children
      foreach (var modelChild in model.Children)
      {
        if (oldName.Equals(modelChild.ConditionName, StringComparison.OrdinalIgnoreCase))
          modelChild.ConditionName = newName;
      }

      // update conditions on icons
      var go = model.GraphicalObjects.FirstOrDefault(b => b.Name == "Icons");
      if (go != null)
      {
        var condition = go.Conditions.FirstOrDefault(b => b.Value.Equals(oldName, StringComparison.Ordinal));
        // A default KeyValuePair means no icon condition held the old name.
        if (!condition.Equals(default(KeyValuePair<string, string>)))
        {
          // For example, a condition key "Open" gives the property "Condition.Open".
          var prop = "Condition" + '.' + condition.Key;
          var dirtyItem = GenerateItemMsgVisitor.CreateEmptyItemMsg(go);
          var dirtyStrings = new Dictionary<string, string> { { prop, newName } };
          go.UpdateStrings(dirtyStrings);
          dirtyItem.Strings = dirtyStrings;
          addedToUmDirtyItems.Add(dirtyItem);
        }
      }
      umWork.DirtyItems = addedToUmDirtyItems.ToArray();
      SessionService.NotifyClients(model.TopObject, umWork);
    }

    /// <summary>
    /// Builds the full name by concatenation, so Namespace "N", NameKey "K" and object "X" give
    /// "NK.X". It then clears PreviousSimObject on every connection endpoint in the library whose
    /// name equals it exactly.
    /// </summary>
    private static void InvalidateSimObjectInConnections(ILmModelBase modelTemplate, ISimObject simObject, UnitOfWorkMsg work)
    {
      var simObjectName = work.Namespace + work.NameKey + "." + simObject.Name;
      // Every model child of the library is scanned, not only the model being edited.
      var connections = GetLibrary(modelTemplate).Children;
      foreach (var conn in connections)
      {
        var lmMod = conn as LmModelBase;
        if (lmMod == null)
          continue;

        foreach (var connection in lmMod.ConnectionsRecursive)
          SetConnectionFromToPreviousSimObject(connection, simObjectName);
      }
    }

    private static void SetConnectionFromToPreviousSimObject(IConnection connection, string simObjectName)
    {
      // Each endpoint is compared ordinally through NameKey.ToString(), and the two ends are
      // checked separately.
      if (connection.ConnectionFrom != null && connection.ConnectionFrom.NameKey.ToString() == simObjectName)
        connection.ConnectionFrom.PreviousSimObject = null;

      if (connection.ConnectionTo != null && connection.ConnectionTo.NameKey.ToString() == simObjectName)
      {
        connection.ConnectionTo.PreviousSimObject = null;
      }
    }

    /// <summary>
    /// Uses TopObject when it is a Library; otherwise it walks up the Owner chain until a Library
    /// is reached.
    /// </summary>
    private static Library GetLibrary(ILmModelBase model)
    {
      var lib = model.TopObject as Library;

      if (lib == null) // if it does not have a Library as topObject then it must be at the model level
      {
        var owner = model.Owner;
        while (!(owner is Library))
          owner = owner.Owner;

        lib = owner as Library;
      }

      return lib;
    }

    /// <summary>
    /// Only port templates have icon port entries; any other object returns at once.
    /// </summary>
    private static void RemovePortsDataFromGraphicalObject(ILmModelBase ownerTemplate, ISimObject simObject, UnitOfWorkMsg work)
    {
      var portTemplate = simObject as LmModelBase;
      if (portTemplate == null || portTemplate.Implementation != LmModelImplementationType.PortTemplate)
        return;

      var name = portTemplate.Name;
      var go = ownerTemplate.GetGraphicalObject("Icons");
      if (go == null)
        return;

      foreach (var key in go.PortsData.Keys)
      {
        var namedPoints = go.PortsData[key];
        var namedPoint = FindPortNamedPoint(name, go, key);
        if (namedPoint != null)
          namedPoints.Remove(namedPoint);
      }

      // A remove-port message for the Icons object is added to the work's removed items.
      work.AddRemovedItem(GenerateItemMsgVisitor.CreateGraphicalObjectRemovePortMsg(go, portTemplate.Name));
    }

    /// <summary>
    /// Removes a reference (item msg) from an ownerModel.
    /// Returns true if a removal is successful. This is used for Ports to determine whether to remove reference to port under
    /// container or both a reference to port + port itself.
    /// </summary>
    /// <param name="simObject"></param>
    private static bool RemoveObjectReference(ISimObject simObject)
    {
      return simObject.Owner != null && simObject.Owner.RemoveReference(simObject.Name);
    }
    #endregion

    #region Updating existing items in model.      // Updating existing items occurs after Removal and New Items are done for any unit of work.
    /// <summary>
    /// Processes the dirty messages in order and appends any graphical object messages they produce
    /// to work.DirtyItems. The WorkInProgress collects the updated objects but is not sent here.
    /// </summary>
    public static void UpdateDirtyItems(ILmModelBase model, UnitOfWorkMsg work)
    {
      var itemsAdded = new List<ItemMsg>();
      var dirtyItems = new WorkInProgress();

      foreach (var dirtyItemMsg in work.DirtyItems)
      {
        var goItemMsg = UpdateDirtyItem(model, dirtyItemMsg, dirtyItems);
        if (goItemMsg != null)
          itemsAdded.Add(goItemMsg);
      }

      // The array is replaced only when at least one extra message was produced.
      if (work.DirtyItems != null && itemsAdded.Count > 0)
        work.DirtyItems = work.DirtyItems.Concat(itemsAdded).ToArray();
    }

    private static ItemMsg UpdateDirtyItem(ILmModelBase model, ItemMsg itemMsg, WorkInProgress workInProgress)
    {
      // The lookup is by id only: unlike removal, there is no name fallback, and unknown ids are
      // skipped.
      var child = model.GetSimObject(itemMsg.ObjectId);
      ItemMsg goItemMsg = null;

      if (child != null)
      {
        UpdateFromUnitOfWorkDirtyItem(model, child, itemMsg,ref goItemMsg);
        workInProgress.AddDirtyItem(child);
      }

      return goItemMsg;
    }

    /// <summary>
    /// Overwrites the seven Allow and validity flags from the model, creating Bools if absent and
    /// leaving any other entries in place.
    /// </summary>
    public static void UpdateDirtyItemMsgBooleans(ILmModelBase model, ItemMsg itemMsg)
    {
      if (itemMsg.Bools == null)
        itemMsg.Bools = new Dictionary<string, bool>();

      itemMsg.Bools["AllowEquations"] = model.AllowEquations;
      itemMsg.Bools["AllowExternals"] = model.AllowExternals;
      itemMsg.Bools["AllowVariables"] = model.AllowVariables;
      itemMsg.Bools["AllowSubmodels"] = model.AllowSubmodels;
      itemMsg.Bools["AllowPorts"] = model.AllowPorts;
      itemMsg.Bools["AllowLineStyles"] = model.AllowLineStyles;
      itemMsg.Bools["IsValidAsSubmodel"] = model.IsValidAsSubmodel;
    }
    #endregion
  }
}
