using IDataFramework.Interfaces;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities.IData;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Server.FrontEnd.IDataImplementation
{
  /// <summary>
  /// Has methods to write to the AFItems
  /// </summary>
  public class DataWriter : IDataWriter
  {
    /// <summary>
    /// The write handle that commits the writes directly
    /// </summary>
    private const uint CommitWriteHandle = 1;

    /// <summary>
    /// The object that is used to provide thread-safety
    /// </summary>
    private readonly object syncRoot = new object();

    /// <summary>
    /// The registries that contain description of the writes
    /// </summary>
    private readonly Dictionary<uint, IDataWriteRegistry<ItemStatus>> writeRegistries = new Dictionary<uint, IDataWriteRegistry<ItemStatus>>();

    /// <summary>
    /// The simulations map to base solve mode values
    /// </summary>
    private readonly Dictionary<long, SolveSufficiencyEnabled> statusMap = new Dictionary<long, SolveSufficiencyEnabled>();

    /// <summary>
    /// Writes the values.
    /// </summary>
    /// <param name="writeHandle">The write handle.</param>
    /// <param name="items">The items.</param>
    /// <param name="values">The values.</param>
    /// <param name="itemRegistryField">The item registry field.</param>
    public Task<Task<Saved>> WriteValues(uint writeHandle, ItemIdentityCollection items, WriteValueCollection values, IItemRegistryV2 itemRegistryField)
    {
      // The outer task only wraps the inner one; the caller unwraps it to wait for the save.
      Task<Task<Saved>> writeTask = new Task<Task<Saved>>(() =>
      {
        return ExecuteWrite(writeHandle, items, values, itemRegistryField);
      });
      ImmediateTaskStarter.Instance.Queue(writeTask);
      return writeTask;
    }

    /// <summary>
    /// Runs the whole write: registers the handle, pauses solving unless committing directly,
    /// writes each item, then restores solve mode or saves.
    /// </summary>
    [MustUseReturnValue]
    private Task<Saved> ExecuteWrite(uint writeHandle, ItemIdentityCollection items, WriteValueCollection values, IItemRegistryV2 itemRegistryField)
    {
      Task<Saved> result = Task.FromResult<Saved>(0);
      // The registry must exist before any item status is enqueued, since DoWrite and
      // SetErrorItemStatus index it by handle.
      InitializeWrite(writeHandle, items.Count);

      // Simulations are collected up front so each one is paused once and restored once, however
      // many of its items are written.
      ICollection<ISimulationInternal> simulations = GetSimulations(items, itemRegistryField);

      // The commit handle skips the pause, so each write on it can trigger solving; only its
      // simulations are saved afterwards.
      if (writeHandle != CommitWriteHandle)
      {
        CacheAndTurnOffSolveMode(simulations);
      }

      List<Tuple<ItemIdentity, WriteValue>> itemTuples = GetItemTuple(items, values);

      DoWrite(writeHandle, itemRegistryField, itemTuples);

      if (writeHandle != CommitWriteHandle)
      {
        // Restoring must follow DoWrite so the pause covers every item in the batch.
        result = result.With(ResetSolveMode(simulations));
      }
      else
      {
        result = result.With(SaveSimulations(simulations));
      }
      // Marked only after every item has a status queued; ReadStatus returns nothing until this is
      // set.
      GetRegistry(writeHandle).IsWriteFinished = true;
      return result;
    }

    /// <summary>
    /// Items not found in the registry still get a NOT_FOUND status, so every item yields exactly
    /// one queued status.
    /// </summary>
    private void DoWrite(uint writeHandle, IItemRegistryV2 itemRegistryField, List<Tuple<ItemIdentity, WriteValue>> tuples)
    {
      foreach (var tuple in tuples)
      {
        IRegisteredItemV2 registeredItem = itemRegistryField.GetRegisteredItem(tuple.Item1.Id);
        ProcessRegisteredItem(writeHandle, tuple.Item1, tuple.Item2, registeredItem);
      }
    }

    /// <summary>
    /// Pairs items with values by position; values must hold at least as many entries as items, or
    /// the indexer throws.
    /// </summary>
    private static List<Tuple<ItemIdentity, WriteValue>> GetItemTuple(ItemIdentityCollection items, WriteValueCollection values)
    {
      return items.Select((t, itemIndex) => new Tuple<ItemIdentity, WriteValue>(t, values[itemIndex])).ToList();
    }

    private void ProcessRegisteredItem(uint writeHandle, ItemIdentity item, WriteValue value, IRegisteredItemV2 registeredItem)
    {
      if (registeredItem != null)
      {
        SetValue(writeHandle, item, value, registeredItem);
        return;
      }
      SetErrorItemStatus(writeHandle, item);
    }

    /// <summary>
    /// The data source fills in the status by reference, so the status is queued only after Set
    /// returns.
    /// </summary>
    private void SetValue(uint writeHandle, ItemIdentity item, WriteValue value, IRegisteredItemV2 registeredItem)
    {
      if (registeredItem.DataSource != null)
      {
        IDataWriteRegistry<ItemStatus> registry = GetRegistry(writeHandle);
        ItemStatus itemStatusToAdd = new ItemStatus()
        {
          Item = item
        };
        registeredItem.DataSource.Set(registeredItem.DataSourceHandle, value, ref itemStatusToAdd);
        registry.Enqueue(itemStatusToAdd);
        return;
      }
      SetErrorItemStatus(writeHandle, item);
    }

    /// <summary>
    /// Solve modes are reset after all the writes are done to a sim
    /// </summary>
    /// <param name="simulations"></param>
    [MustUseReturnValue()]
    private Task<Saved> ResetSolveMode(IEnumerable<ISimulationInternal> simulations)
    {
      // Decrements the shared count under the lock; only the last overlapping write restores the
      // cached mode, e.g. two writes pausing the same sim leave it paused until both finish.
      Task<Saved> result = Task.FromResult<Saved>(0);
      foreach (ISimulationInternal sim in simulations)
      {
        lock (syncRoot)
        {
          sim.IDataWriteReferenceCount--;
          if (sim.IDataWriteReferenceCount == 0)
          {
            if (!sim.IsDynamicsRunning)
            {
              sim.SetNeedsSolveAnalyzeForTopObject(true, true, false);
              // The cached mode came from the first pause, which is why the entry is removed only
              // when the count reaches zero.
              sim.OnUpdateSolveMode(statusMap[sim.ObjectId]);
            }
            // Revision changes whenever the count reaches zero, even when dynamics are running and
            // the mode is left alone.
            sim.Revision++;
            statusMap.Remove(sim.ObjectId);
          }
        }
        // Every simulation is saved, whether or not solve mode was restored.
        result = result.With(sim.Save(true));
      }
      return result;
    }

    /// <summary>
    /// Saves the simulations written with the commit write handle
    /// </summary>
    /// <param name="simulations"></param>
    [ExcludeFromCodeCoverage]
    private Task<Saved> SaveSimulations(IEnumerable<ISimulationInternal> simulations)
    {
      Task<Saved> result = Task.FromResult<Saved>(0);
      foreach (ISimulationInternal sim in simulations)
      {
        lock (syncRoot)
        {
          sim.Revision++;
        }
        result = result.With(sim.Save(true));
      }
      return result;
    }

    /// <summary>
    /// Turns off solve mode so that each write doesnt lead to a resolve.
    /// Increments the ref count to jsut turning on and off when no writes are done on the sim
    /// </summary>
    /// <param name="simulations">Simulations to turn off solve mode</param>
    private void CacheAndTurnOffSolveMode(IEnumerable<ISimulationInternal> simulations)
    {
      foreach (ISimulationInternal sim in simulations)
      {
        lock (syncRoot)
        {
          // Only the first overlapping write caches the mode; later ones would see NEITHER_ENABLED
          // and cache that instead.
          if (!statusMap.ContainsKey(sim.ObjectId))
          {
            statusMap.Add(sim.ObjectId, sim.SolveSufficiencyMode);
          }
          sim.IDataWriteReferenceCount++;
          // While dynamics run the solve mode is left untouched, but the count and revision still
          // change so the reset stays balanced.
          if (!sim.IsDynamicsRunning)
          {
            sim.SetNeedsSolveAnalyzeForTopObject(false, false, false);
            sim.OnUpdateSolveMode(SolveSufficiencyEnabled.Off);
          }
          sim.Revision++;
        }
      }
    }

    /// <summary>
    /// Deduplicates by ObjectId; items with no registered entry, no data source, or a non-internal
    /// simulation add nothing.
    /// </summary>
    private static ICollection<ISimulationInternal> GetSimulations(ItemIdentityCollection items, IItemRegistryV2 itemRegistryField)
    {
      Dictionary<long, ISimulationInternal> simHash = new Dictionary<long, ISimulationInternal>();
      foreach (ItemIdentity item in items)
      {
        IRegisteredItemV2 registeredItem = itemRegistryField.GetRegisteredItem(item.Id);
        if (registeredItem != null && registeredItem.DataSource != null)
        {
          if (registeredItem.DataSource.GetSimulation(registeredItem.DataSourceHandle) is ISimulationInternal sim && !simHash.ContainsKey(sim.ObjectId))
          {
            simHash.Add(sim.ObjectId, sim);
          }
        }
      }
      return simHash.Values;
    }

    /// <summary>
    /// Sets the error on item status
    /// </summary>
    /// <param name="writeHandle">The identifier to use when storing the write</param>
    /// <param name="item">The item.</param>
    private void SetErrorItemStatus(uint writeHandle, ItemIdentity item)
    {
      IDataWriteRegistry<ItemStatus> registry = GetRegistry(writeHandle);
      ItemStatus itemStatusToAdd = new ItemStatus()
      {
        ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.NOT_FOUND),//Item is not registered, so must be marked as error
        Item = item,
      };
      registry.Enqueue(itemStatusToAdd);
    }

    /// <summary>
    /// Initializes the write.
    /// </summary>
    /// <param name="writeHandle">The write handle.</param>
    /// <param name="count">The count.</param>
    private void InitializeWrite(uint writeHandle, int count)
    {
      // A handle already in use keeps its registry and original request count; new statuses are
      // appended to it.
      lock (syncRoot)
      {
        if (!writeRegistries.ContainsKey(writeHandle))
        {
          writeRegistries[writeHandle] = new DataWriteRegistry<ItemStatus>(count) { IsWriteFinished = false };
        }
      }
    }

    private IDataWriteRegistry<ItemStatus> GetRegistry(uint writeHandle)
    {
      lock (syncRoot)
      {
        return writeRegistries[writeHandle];
      }
    }

    /// <summary>
    /// Reads the status.
    /// </summary>
    /// <param name="writeHandle">The cookie.</param>
    /// <returns></returns>
    public ItemStatusCollection ReadStatus(uint writeHandle)
    {
      ItemStatusCollection results = new ItemStatusCollection();
      // An unknown handle, or one still writing, yields an empty collection rather than an error.
      IDataWriteRegistry<ItemStatus> registry;
      bool found;
      lock (syncRoot)
      {
        found = writeRegistries.TryGetValue(writeHandle, out registry);
      }
      if (found)
      {
        if (registry.IsWriteFinished)
        {
          while (registry.TryDequeue(out ItemStatus itemStatus))
          {
            results.Add(itemStatus);
          }
          // Dequeued statuses count as processed; the registry is dropped once all requested items
          // have been read.
          FinalizeWrite(writeHandle, registry);
        }
      }
      return results;
    }

    /// <summary>
    /// This clears a registry when all the processing is completed and when all the writes are finished
    /// </summary>
    /// <param name="writeHandle">The identifier to used when storing the registry</param>
    /// <param name="registry">The registry that is associated with the write handle</param>
    private void FinalizeWrite(uint writeHandle, IDataWriteRegistry<ItemStatus> registry)
    {
      lock (syncRoot)
      {
        // Removal needs the processed count to equal the request count, so a partial read leaves
        // the handle registered for later reads.
        if (registry.IsProcessingFinished && writeRegistries.ContainsKey(writeHandle))
        {
          //All processing is completed, so remove it
          writeRegistries.Remove(writeHandle);
        }
      }
    }
  }
}
