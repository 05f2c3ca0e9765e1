/*
 * Records, before a model add or delete is applied, what the undo engine needs to reverse it.
 * TrackBeforeChanges stores under the Old key an inverse unit of work built by RecordUnitOfWork:
 * added items become removed items, and removed models and graphical objects become new items. For
 * deletes it also saves each removed model's graphics and the connector works of its ports,
 * collects removed variable references, and takes a full Old snapshot. TrackBeforeUndo later runs
 * the same inversion on the stored Old work to fill the New key.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using NewCode;
using ModelKernel = NewCode.ModelKernel;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
  /// <summary>
  /// Class AddDeleteModelCommandAssembler.
  /// Implements the <see cref="UndoRedoAssembler" />
  /// </summary>
  /// <seealso cref="UndoRedoAssembler" />
  public class AddDeleteModelCommandAssembler : UndoRedoAssembler
  {
    /// <summary>
    /// Changeset key for the state captured before the change; TrackBeforeUndo and
    /// RecordNewItemsFromUnitOfWork use the literal "New" for the other side.
    /// </summary>
    private const string OldKey = "Old";

    /// <summary>
    /// String keys written by UpdateWorkItemMessageForConnectorPort to record the connector's path
    /// to the port at its other end.
    /// </summary>
    private const string FromPort = "FromPort";

    private const string ToPort = "ToPort";

    /// <summary>
    /// Extra works that RecordUnitOfWork groups under each key; the two-argument constructor leaves
    /// this null.
    /// </summary>
    private readonly List<UnitOfWorkMsg> dirtyWorks;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddDeleteModelCommandAssembler"/> class.
    /// </summary>
    /// <param name="simObject">The sim object.</param>
    /// <param name="uow">The uow.</param>
    public AddDeleteModelCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
      : base(simObject, uow)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AddDeleteModelCommandAssembler"/> class.
    /// </summary>
    /// <param name="simObject">The sim object.</param>
    /// <param name="dirtyWorks">The dirty works.</param>
    /// <param name="addOrRemoveWork">The add or remove work.</param>
    public AddDeleteModelCommandAssembler(
      ISimObject simObject, List<UnitOfWorkMsg> dirtyWorks, UnitOfWorkMsg addOrRemoveWork)
      : this(simObject, addOrRemoveWork)
    {
      this.dirtyWorks = dirtyWorks;
    }

    #region PUBLIC METHODS

    /// <summary>
    /// Tracks before changes.
    /// </summary>
    /// <param name="simulation">The simulation.</param>
    /// <returns>Changeset.</returns>
    public override Changeset TrackBeforeChanges(ISimulation simulation)
    {
      var changeSet = new Changeset();
      var referenceItemMsgs = new List<ItemMsg>();

      RecordUnitOfWork(changeSet, OldKey, UnitOfWork, simulation);

      // Only deletes need the extra state: the removed models, connectors and references are read
      // from the live flowsheet here, before the work is applied.
      if (UndoEngineUtilities.HasRemovedItems(UnitOfWork))
      {
        RecordUnitOfWorkBeforeChanges(changeSet, referenceItemMsgs);
        RecordVariableReference(changeSet, referenceItemMsgs);
        TakeFullSnapshot(changeSet, OldKey, simulation);
      }

      return changeSet;
    }

    #endregion

    #region PRIVATE METHODS

    private void RecordUnitOfWorkBeforeChanges(Changeset changeset, ICollection<ItemMsg> referenceItemMsgs)
    {
      // Example: removing a model and a variable reference records the model's graphics and ports
      // now and only queues the reference for RecordVariableReference; other item types are
      // ignored.
      foreach (ItemMsg item in UnitOfWork.RemovedItems)
      {
        switch (item.ItemType)
        {
          case "Model":
            RecordModelBeforeChange(changeset, item);
            break;

          case "GraphicalObject":
            RecordGraphicalObjectBeforeChange(changeset, item);
            break;

          case "VariableReference":
            referenceItemMsgs.Add(item);
            break;
        }
      }
    }

    private void RecordGraphicalObjectBeforeChange(Changeset changeset, ItemMsg item)
    {
      // A null graphical object, as when the item has no OwnerObjectName string, records nothing.
      var (model, graphicalObject) = GetModelAndGraphicalObjectFromStringsCollection(item);

      if (graphicalObject != null)
      {
        RecordGraphicalInformation(changeset, model.Name, graphicalObject);
        RecordConnectedPorts(changeset, model, OldKey, graphicalObject);
      }
    }

    private void RecordModelBeforeChange(Changeset changeset, ItemMsg item)
    {
      // Looks up by handle first and falls back to the item name; the asserts then require that a
      // model was found.
      var model = ParentObject.GetChildByHandle(item.ObjectId) as IModelBase;
      if (model == null && ParentObject.TryGetChildByName(item.Name, out ISimObject child))
      {
        model = (IModelBase)child;
      }

      AssertUtilities.IsNotNull(model);
      AssertUtilities.IsKindOf(model, typeof(IModelBase));

      RecordGraphicalInformation(changeset, model);
      RecordConnectedPorts(changeset, model, OldKey, null);
    }

    /// <summary>
    /// Tracks the before undo.
    /// </summary>
    /// <param name="changeset">The changeSet.</param>
    /// <param name="simulation">The simulation.</param>
    public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
    {
      // Feeds the inverse stored under Old back through RecordUnitOfWork, so the New key holds a
      // work that re-applies the original add or delete.
      RecordUnitOfWork(changeset, "New", changeset.UnitOfWorkMsgPair[OldKey], simulation);
    }

    private void RecordUnitOfWork(
      Changeset changeset, string key, UnitOfWorkMsg work, ISimulation simulation)
    {
      // The header always comes from this assembler's UnitOfWork, even when work is the stored Old
      // inverse.
      UnitOfWorkMsg newWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);

      // A work with new items is treated as an add; its removed items, if any, are not inverted.
      if (UndoEngineUtilities.HasNewItems(work))
      {
        // Undoing an add removes the same items.
        newWork.RemovedItems = work.NewItems;
        RecordSnapshotForGVars(changeset, work, simulation);
      }
      else if (UndoEngineUtilities.HasRemovedItems(work))
      {
        RecordNewItemsFromUnitOfWork(changeset, work, newWork, simulation);
      }

      // Groups dirtyWorks under the same key as the inverse work.
      changeset.AddGroupOfWorks(key, dirtyWorks);
      changeset.UnitOfWorkMsgPair[key] = newWork;
    }

    private static void RecordSnapshotForGVars(
      Changeset changeset, UnitOfWorkMsg work, ISimulation simulation)
    {
      // Every new item's model type is checked for global variables.
      foreach (ItemMsg newItem in work.NewItems)
      {
        string modelType = newItem.ModelType;
        // A model type the main flowsheet does not find gives null and is skipped.
        LmModelBase lmModel = simulation.MainFlowsheet.FindModelType(modelType);

        // Global variables or parameters are shared outside the model, so only a full snapshot can
        // restore them. TakeFullSnapshot keeps an existing Old snapshot, so a second call never
        // overwrites it.
        if (lmModel != null &&
            (lmModel.VariableDictionary.Any(b => b.IsGlobal) ||
             lmModel.ParameterDictionary.Any(b => b.IsGlobal)))
        {
          TakeFullSnapshot(changeset, OldKey, simulation);
        }
      }
    }

    private static void RecordNewItemsFromUnitOfWork(
      Changeset changeset, UnitOfWorkMsg work, UnitOfWorkMsg newWork, ISimulation simulation)
    {
      // Only models and graphical objects are re-added; removed variable references are left out
      // of the inverse work.
      newWork.NewItems = work.RemovedItems.Where(
        t => t.ItemType == "Model" || t.ItemType == "GraphicalObject").ToArray();

      TakeFullSnapshot(changeset, "New", simulation);
    }

    private (IModelBase model, ICanvasGraphicalObject graphicalObject) GetModelAndGraphicalObjectFromStringsCollection(
        ItemMsg item)
    {
      if (item.Strings != null && item.Strings.TryGetValue("OwnerObjectName", out string ownerName))
      {
        // The casts assume the owner exists and is a graphical container; a missing owner name
        // returns (null, null) instead.
        var model = (IModelBase)ParentObject.GetChildByName(ownerName);
        var canvasGraphicalObject = ((IGraphicalContainer)model).GetGraphicalObject(item.Name);
        return (model, canvasGraphicalObject);
      }

      return (null, null);
    }

    private void RecordConnectedPorts(
      Changeset changeset, IModelBase model, string key, ICanvasGraphicalObject graphicalObject)
    {
      List<UnitOfWorkMsg> connectedObjectsWork = new List<UnitOfWorkMsg>();
      // Example: a port element yields two works, connector link and connector position; a single,
      // connected port yields one; a multiple or unconnected non-element port yields none.
      foreach (var portBase in model.GetPorts())
      {
        var port = (IPortInstance)portBase;
        if (port.IsPortElement)
        {
          connectedObjectsWork.Add(GenerateUoWForUpdateConnector(port, graphicalObject));
          connectedObjectsWork.Add(GenerateWorkForUpdateConnectorPosition(port));
        }
        else if (!port.IsMultiple && port.ConnectionCount != 0)
        {
          connectedObjectsWork.Add(GenerateUoWForUpdateConnector(port, graphicalObject));
        }
      }

      changeset.AddGroupOfWorks(key, connectedObjectsWork);
    }

    private UnitOfWorkMsg GenerateUoWForUpdateConnector(
      IPortInstance port, ICanvasGraphicalObject graphicalObject)
    {
      ISimObject connector = null;

      var modelKernel = (ModelKernel)port;
      var simulation = (ISimulation)((ISimObject)port).Owner.Owner.Owner;
      // A ConnectorId of -1, or a handle missing from the simulation's primary key dictionary,
      // gives an empty work, which is still added to the group.
      if (modelKernel.ConnectorId != -1 &&
          ((ISimObject)simulation).PrimaryKeyDictionary.TryGetValueFromHandle(modelKernel.ConnectorId, out connector))
      {
        var portConnector = connector as IPortConnector;

        UnitOfWorkMsg uowToSave =
          UndoEngineUtilities.PrepareUnitOfWorkForConnectorPortUpdate(portConnector);

        // Add an item that relates the port to the port connector, and the direction
        UpdateWorkItemMessageForConnectorPort(uowToSave.DirtyItems[0], (IModelBase)port, portConnector);
        // Both calls write into DirtyItems[0] of the prepared work.
        RecordReference(uowToSave.DirtyItems[0], portConnector);

        return uowToSave;
      }

      return new UnitOfWorkMsg();
    }

    private UnitOfWorkMsg GenerateWorkForUpdateConnectorPosition(IPortInstance port)
    {
      // Here the simulation comes from the parent flowsheet; an unset or unknown connector again
      // gives an empty work.
      if (((ModelKernel)port).ConnectorId != -1 &&
          ((Flowsheet)ParentObject).Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(
              ((ModelKernel)port).ConnectorId, out ISimObject connector))
      {
        UnitOfWorkMsg uowToSave =
          UndoEngineUtilities.PrepareUnitOfWorkForConnectorPortPositionUpdate((IModelBase)connector);

        // Add an item that relates the port to the port connector, and the direction
        UpdateWorkItemMessageForConnectorPositionPort(
          uowToSave.DirtyItems[0], port, (IPortConnector)connector);

        return uowToSave;
      }

      return new UnitOfWorkMsg();
    }

    private static void UpdateWorkItemMessageForConnectorPositionPort(
      ItemMsg message, IPortInstance portInstance, IPortConnector connector)
    {
      // Only multiple ports get the connector's ParentCanvas graphical values copied; for other
      // ports the item stays as prepared.
      if (portInstance.IsMultiple)
      {
        foreach (var doublePair in UndoEngineUtilities.GetGraphicalDoubles(connector, "ParentCanvas"))
        {
          message.Doubles.Add(doublePair.Key, doublePair.Value);
        }
      }
    }

    private static void UpdateWorkItemMessageForConnectorPort(
      ItemMsg message, IModelBase port, IPortConnector connector)
    {
      // An outbound port stores the connector's to-port path, an inbound port its from-port path;
      // any other direction adds neither.
      switch (((IPortInstance)port).Direction)
      {
        case DirectionType.OutBoundPort:
          message.Strings.Add(ToPort, connector.ToPortRelativePath);
          break;

        case DirectionType.InBoundPort:
          message.Strings.Add(FromPort, connector.FromPortRelativePath);
          break;
      }
    }

    #endregion
  }
}
