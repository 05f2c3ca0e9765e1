/*
 * Declares a snapshot as a sim object inside a container, with its simulation mode, actions,
 * solved state, history details, creation date and auto-snapshot flag. It builds session-service
 * messages: an item message from a key and a bool, or a unit of work for a parameter element
 * change. It also exposes asynchronous overwrite, revert and special-revert calls, each returning
 * a task.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface ISnapshot : ISimObject, IContainerObject
    {
        CommonConstants.SimulationMode SimulationMode { get; }

        SnapshotActions SnapshotActions { get; }

        bool IsSolved { get; set; }

        bool HasHistory { get; }

        string HistoryDetails { get; }

        DateTime CreatedDate { get; }

        bool IsAutoSnapshot { get; }

        Messages.ItemMsg GenerateItemMsg(
            string key,
            bool value);

        Messages.UnitOfWorkMsg GenerateUowForParameterElementChange(
            string valueKey,
            string setByUserKey,
            string value,
            bool isSet);

        void OnCleanupCalled();

        Task SendSpecialRevertToServer(Dictionary<string, bool> specialRevertFlags);

        Task<bool> OverWriteSnapshot(bool includeHistory);

        Task Revert();
    }
}
