/*
 * Tracks per-model channel data for simulations, keyed by HandleKey, in a concurrent dictionary
 * that all methods share. Keys are admitted only when they point at a ModelBase inside a
 * simulation the simulation manager can find. Clients pull work through a round-robin scan that
 * remembers where the previous call stopped, so repeated calls spread work across entries instead
 * of always draining the first. Entries leave one at a time by key or in bulk for a whole
 * simulation, and counts by simulation or model name are available.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Managers;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.FrontEnd
{
    public class ChannelDataManagerHandle
    {
        /// <summary>
        /// One ChannelDataHandle per registered key; read and changed by every method below.
        /// </summary>
        private readonly ConcurrentDictionary<HandleKey, ChannelDataHandle> numericChannelDataDictionary =
            new ConcurrentDictionary<HandleKey, ChannelDataHandle>();

        /// <summary>
        /// Index of the entry served by the previous round-robin scan; it persists between calls.
        /// </summary>
        private int lastAccess;

        /// <summary>
        /// Registering a key that is already present does nothing. Keys that fail the
        /// model-in-simulation test are silently ignored, so no entry is created for them.
        /// </summary>
        public void RegisterHandleKey(HandleKey handleKey)
        {
            ChannelDataHandle channelData;
            if (!numericChannelDataDictionary.TryGetValue(handleKey, out channelData))
            {
                if (IsPrimaryKeyForModelInSimulation(handleKey))
                {
                    channelData = new ChannelDataHandle(handleKey);
                    // If another caller adds the same key first, TryAdd returns false and that
                    // caller's handle is kept.
                    numericChannelDataDictionary.TryAdd(handleKey, channelData);
                }
            }
        }

        static bool IsPrimaryKeyForModelInSimulation(HandleKey handleKey)
        {
           
                // The simulation lookup runs first, and the ModelBase check is only evaluated when
                // a simulation was found.
                return ChannelDataHandle.FindSimulation(handleKey,
                    DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance)) !=
                    null && handleKey.SimObject is ModelBase;
        }

        /// <summary>
        /// Returns false when the key was never registered or was already removed.
        /// </summary>
        public bool UnregisterPrimaryKey(HandleKey handleKey)
        {
            ChannelDataHandle channelData;
            return numericChannelDataDictionary.TryRemove(handleKey, out channelData);
        }

        public int DataDictionaryCount
        {
            get { return numericChannelDataDictionary.Count; }
        }

        public ChannelDataHandle GetChannelData(HandleKey handleKey)
        {
            ChannelDataHandle channelData;

            if (numericChannelDataDictionary.TryGetValue(handleKey, out channelData))
            {
                return channelData;
            }
            return null;
        }

        /*
         * Find first unit of work for client each call round robin through dictionary
         * return first one with something on it.  Basically randomizing whichs sims get data 
         */

        internal UnitOfWorkMsg GetNextUnitOfWorkForClient()
        {
            // Scans a snapshot of the values, so entries added or removed during the scan do not
            // affect it.
            var handleDictionaryArray = numericChannelDataDictionary.Values.ToArray();
            // Visits each entry at most once. For an empty dictionary the loop never runs, so the
            // modulo by zero is never reached and null is returned.
            for (int i = 0; i < handleDictionaryArray.Length; i++)
            {
                // Advances before reading. With three entries and lastAccess at 0, the order is 1,
                // 2, 0, and the next call starts after whichever entry served work.
                lastAccess = (lastAccess + 1) % handleDictionaryArray.Length;   // increment with wrap around
                ChannelDataHandle ch = handleDictionaryArray[lastAccess];
                if (ch.DataAvailable())
                {
                    UnitOfWorkMsg row = ch.GenerateUnitOfWork();
                    // An entry can report data yet produce no unit of work; the scan then moves on
                    // to the next entry.
                    if (row != null)
                    {
                        return row;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A simObjectId above zero matches by object id. Zero or a negative id falls back to
        /// matching on the simulation name.
        /// </summary>
        internal void RemoveSimulation(string simName, long simObjectId)
        {
            Predicate<ChannelDataHandle> pred = (ChannelDataHandle channelData) =>
            {
                if (simObjectId > 0)
                {
                    return channelData.Simulation.ObjectId == simObjectId;
                }
                else
                {
                    return channelData.Simulation.Name == simName;
                }
            };

            // Linq english: Return all channels where the simulation is mine

            var channelDataToRemove =
                from valuePair in numericChannelDataDictionary
                let channelData = valuePair.Value
                where pred(channelData)
                select new { valuePair.Key, channelData };

            // Foreach over selected dictionary items, remove from dictionary

            foreach (HandleKey key in channelDataToRemove.Select(dictItem => dictItem.Key).ToList())
            {
                ChannelDataHandle deleteMe;
                numericChannelDataDictionary.TryRemove(key, out deleteMe);
            }
        }
        /// <summary>
        /// Counts entries whose simulation has this exact name; the integer is returned boxed as
        /// object.
        /// </summary>
        internal object ChannelDataSimulationCount(string simName)
        {
            return numericChannelDataDictionary.Values.Count(channelData => channelData.Simulation.Name == simName);
        }
        internal object ChannelDataModelCount(string modelName)
        {
            return numericChannelDataDictionary.Values.Count(channelData => channelData.Model.Name == modelName);
        }
    }
}
