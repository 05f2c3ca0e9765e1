namespace SimCentral.Server.LibraryManagement.Engineering.Models;

using System.Collections.Generic;
using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

/// <summary>
/// Static helpers that recheck a model's connections after a batch of edits and send any status
/// changes to the session. SessionService must be set before any method that sends an update is
/// called.
/// </summary>
public static class ModelConnectionMethods
{
    public static ICommunication SessionService { get; set; }

    /// <summary>
    /// Check and return the connections that need to have their status updated.
    /// This will modify the Status and ToolTip text appropriately.
    /// </summary>
    /// <param name="connections">The connections to be checked for errors</param>
    public static List<IConnection> CheckConnectionsStatic(IEnumerable<IConnection> connections)
    {
        List<IConnection> modifiedConnections = new List<IConnection>();

        // Every connection is rechecked and so may have its Status and ToolTip changed, even when
        // it is not added to the result.
        foreach (IConnection connection in connections)
        {
            string oldToolTip = connection.ToolTip;
            connection.CheckConnection();
            // A change in tooltip text is taken as the sign that the error status changed; a
            // connection whose status changes while its tooltip stays the same is not reported.
            if (oldToolTip != connection.ToolTip)
            {
                modifiedConnections.Add(connection);
            }
        }

        return modifiedConnections;
    }

    /// <summary>
    /// Check that connections are still valid
    /// </summary>
    /// <param name="connections">list of connections</param>
    public static void CheckConnections(IEnumerable<IConnection> connections, WorkInProgress work)
    {
        foreach (IConnection connection in CheckConnectionsStatic(connections))
        {
            work.AddDirtyItem(connection);
        }
    }

    /// <summary>
    /// Check that connections are still valid and update the unit of work
    /// </summary>
    /// <param name="connections">list of connections</param>
    public static void CheckConnectionsAndUpdateUnitOfWork(IEnumerable<IConnection> connections)
    {
        var work = new WorkInProgress();
        CheckConnections(connections, work);
        // An update is sent even when no connection changed, so the session may receive an empty
        // unit of work.
        SessionService.SendUpdate(work);
    }

    /// <summary>
    /// A work message that is null or has no matching items leads to no check and no update being
    /// sent.
    /// </summary>
    public static void CheckConnectionsFromUnitOfWork(ILmModelBase model, UnitOfWorkMsg work)
    {
        // renaming or deleting variables or parameters can affect everything, so just check everything
        if (HasRenamedParameters(work) ||
            HasDeletedParameters(work) ||
            HasRenamedSubmodels(work) ||
            HasChangedModelType(work) ||
            HasRenamedVariables(work) ||
            HasDeletedVariables(work))
        {
            // Structural edits can break or repair any connection, so every connection in the
            // model and its submodels is rechecked.
            CheckConnectionsAndUpdateUnitOfWork(model.ConnectionsRecursive);
            // Returning here keeps the narrower check below from running a second time and sending
            // a second update.
            return;
        }

        // adding variables or parameters might resolve errors, so only check connections with errors
        if (HasNewParameters(work) || HasNewVariables(work))
        {
            // A new item can only clear an existing error and cannot add one, so connections
            // without an error are skipped.
            CheckConnectionsAndUpdateUnitOfWork(model.ConnectionsRecursive.Where(e => e.ConnectionError));
        }
    }

    private static bool HasDeletedParameters(UnitOfWorkMsg work)
    {
        return work?.RemovedItems is not null && work.RemovedItems.Any(wi => wi.ItemType == "Parameter");
    }

    private static bool HasDeletedVariables(UnitOfWorkMsg work)
    {
        return work?.RemovedItems is not null && work.RemovedItems.Any(wi => wi.ItemType == "Variable");
    }

    private static bool HasNewParameters(UnitOfWorkMsg work)
    {
        return work?.NewItems != null && work.NewItems.Any(wi => wi.ItemType == "Parameter");
    }

    private static bool HasNewVariables(UnitOfWorkMsg work)
    {
        return work?.NewItems != null && work.NewItems.Any(wi => wi.ItemType == "Variable");
    }

    private static bool HasRenamedParameters(UnitOfWorkMsg work)
    {
        // A dirty item counts as a rename only when its Strings map carries a "Rename" key; other
        // dirty edits to the same item are ignored.
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Parameter" && wi.Strings is not null && wi.Strings.ContainsKey("Rename"));
    }

    private static bool HasRenamedVariables(UnitOfWorkMsg work)
    {
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Variable" && wi.Strings is not null && wi.Strings.ContainsKey("Rename"));
    }

    private static bool HasRenamedSubmodels(UnitOfWorkMsg work)
    {
        // Submodel renames and model type changes arrive as dirty Model items and are told apart
        // by the "SubmodelName" and "ModelType" keys.
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Model" && wi.Strings is not null && wi.Strings.ContainsKey("SubmodelName"));
    }

    private static bool HasChangedModelType(UnitOfWorkMsg work)
    {
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Model" && wi.Strings is not null && wi.Strings.ContainsKey("ModelType"));
    }
}
