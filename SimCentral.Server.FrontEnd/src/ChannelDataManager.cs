using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities;

namespace SimCentral.Server.FrontEnd {

    /// <summary>
    ///     Manages the channel data dictionary
    /// </summary>
    public class ChannelDataManager {

        private readonly ConcurrentDictionary<PrimaryKey, ChannelData> numericChannelDataDictionary = new ConcurrentDictionary<PrimaryKey, ChannelData>();
        private int lastAccess;

        /// <summary>
        ///     Register new ChannelData with the Server DataContext
        /// </summary>
        /// <param name="primaryKey"></param>
        public void RegisterPrimaryKey(PrimaryKey primaryKey) {
            ChannelData channelData;
            // Keys already registered or not naming a model in a live simulation are ignored, so
            // the ChannelData constructor does not throw here.
            if(!numericChannelDataDictionary.TryGetValue(primaryKey, out channelData) && IsPrimaryKeyForModelInSimulation(primaryKey)) {
                channelData = new ChannelData(primaryKey);
                // If another thread adds the same key in between, TryAdd fails and this new
                // instance is dropped.
                numericChannelDataDictionary.TryAdd(primaryKey, channelData);
            }
        }

        private static bool IsPrimaryKeyForModelInSimulation(PrimaryKey primaryKey) {
            if(!primaryKey.InSimulationNamespace) {
                return false;
            }

            // A missing simulation or a non-model object both result in false rather than an
            // exception.
            var simulation = DependencyContainer.ServiceProvider.GetService<ISimulationManager>().FindSimulation(primaryKey.FirstName);
            if(simulation != null) {
                ISimObject simObject;
                if(simulation.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject)) {
                    if(simObject is ModelBase) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Remove the primary key from the Server DataContext
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public bool UnregisterPrimaryKey(PrimaryKey primaryKey) {
            ChannelData channelData;
            return numericChannelDataDictionary.TryRemove(primaryKey, out channelData);
        }

        /// <summary>
        ///     The number of ChannelData objects registered (Used for debugging)
        /// </summary>
        public int DataDictionaryCount {
            get { return numericChannelDataDictionary.Count; }
        }

        /// <summary>
        ///     Get the channel data with the matching primary key (generated from the NameKey)
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public ChannelData GetChannelData(PrimaryKey primaryKey) {
            ChannelData channelData;
            if (numericChannelDataDictionary.TryGetValue(primaryKey, out channelData)) {
                return channelData;
            }
            return null; //not found
        }

        /// <summary>
        ///     Provide the next unit of work for the client
        /// </summary>
        /// <returns></returns>
        public UnitOfWorkMsg GetNextUnitOfWorkForClient() {

            //Convert the dictionary to an array
            var dataArray = numericChannelDataDictionary.Values.ToArray();

            //iterate the array once to find dirty data.
            for (var i = 0; i < dataArray.Length; i++) {
                // Starting one past the last position gives round-robin fairness across calls;
                // with an empty array the loop does not run, so the modulo by zero is never
                // reached.
                lastAccess = (lastAccess + 1) % dataArray.Length;   //get the next position to check in the array
                var channelData = dataArray[lastAccess];            //get the channelData to check

                //**** generate unit of work message if there is new data
                if (channelData.DataAvailable()) {
                    // Locks on the simulation so the tick count read and variable snapshot are
                    // consistent with other holders of that lock.
                    lock (channelData.Simulation) {
#pragma warning disable CC0027 // Not on a transient child object
                        var message = channelData.GenerateUnitOfWork();
#pragma warning restore CC0027 // Not on a transient child object
                        // A null message means the model had no variables; the search continues to
                        // the next entry.
                        if (message != null) {
                            return message;
                        }
                    }
                }
            }
            return null; //No available data
        }

        /// <summary>
        ///     Remove primary keys for a simulation
        /// </summary>
        /// <param name="simName"></param>
        /// <param name="simObjectId"></param>
        public void RemoveSimulation(string simName, long simObjectId) {
            // A positive object id takes precedence; zero or negative falls back to matching by
            // simulation name.
            Predicate<ChannelData> pred = channelData => simObjectId > 0 ? channelData.Simulation.ObjectId == simObjectId : channelData.Simulation.Name == simName;

            // Keys are collected into a list first so removal does not happen during the
            // enumeration of matches.
            foreach (var mm in numericChannelDataDictionary.Where(item => pred(item.Value)).Select(item => item.Key).ToList()) {
                ChannelData channelData;
                numericChannelDataDictionary.TryRemove(mm, out channelData);
            }
        }

        /// <summary>
        ///     Gets the number of dictionary entries in the manager for a particular simulation for debugging purposes.
        /// </summary>
        /// <param name="simName"></param>
        /// <returns>The count.</returns>
        public object ChannelDataSimulationCount(string simName) {
            return numericChannelDataDictionary.Values.Count(channelData => channelData.Simulation.Name == simName);
        }

        /// <summary>
        ///     Gets the number of dictionary entries in the manager for a particular model for debugging purposes.
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns>The count.</returns>
        public object ChannelDataModelCount(string modelName) {
            return numericChannelDataDictionary.Values.Count(channelData => channelData.Model.Name == modelName);
        }

        #region rename methods
        /// <summary>
        ///     Internally rename the primary keys of all stored Objects
        /// </summary>
        /// <param name="oldKey"></param>
        /// <param name="newKey"></param>
        /// <returns></returns>
        public int RenamePrimaryKeys(PrimaryKey oldKey, PrimaryKey newKey) {
            ISimulation simulation = null;
            ModelBase model = null;

            //we are looking for one of two types of primary keys, they will not be mixed.
            if (oldKey.OriginalLevels.Count == 1) {
                //rename a simulation, the simulation should be in the new simulation manager
                simulation = DependencyContainer.ServiceProvider.GetService<ISimulationManager>().FindSimulation(newKey.FirstName);
            }
            else {
                //Rename a model
                model = GetModel(newKey);
            }

            var count = 0;
            //For every channelData item
            foreach (var item in numericChannelDataDictionary) {
                var key = item.Key;
                var channelData = item.Value;

                //if the beginning of the primary key (old name) is the same. 
                if (key.IsParent(oldKey) || Equals(key, oldKey)) {
                    PrimaryKey newChannelDataKey = null;

                    //if we are renaming a simulation
                    if (simulation != null) {
                        //**** set the ChannelData simulation directly
                        channelData.Simulation = simulation;

                        //Primary keys need to be exact 
                        newChannelDataKey = ReplaceSimulationInPrimaryKey(newKey.FirstName, key);

                        //update the model as well.  
                        channelData.Model = GetModel(newChannelDataKey);
                    }
                    // if we should set the model in the primary key
                    else if (model != null) {
                        // Every matching entry gets the same renamed model, including entries for
                        // objects beneath it.
                        channelData.Model = model;
                        //Primary keys need to be exact 
                        newChannelDataKey = ReplaceModelInPrimaryKey(newKey, oldKey, key);
                    }

                    //did we really change the primary key
                    if (newChannelDataKey != null) {
                        ChannelData tempChannelData;
                        //remove from numericChannelDictionary
                        if (numericChannelDataDictionary.TryRemove(key, out tempChannelData)) { //temp is not used
                            count++;
                        }

                        //update the key name and reset the tick count to 0
                        channelData.PrimaryKey = newChannelDataKey;
                        // Zero makes the entry report data on the next running tick, so the client
                        // gets a full update under the new key.
                        channelData.TickCount = 0;

                        //add to DataDictionary
                        numericChannelDataDictionary.TryAdd(channelData.PrimaryKey, channelData);
                    }
                }
            }
            return count;
        }

        /// <summary>
        ///     Replace the model in a primary key with a new model name
        /// </summary>
        /// <param name="newKey"></param>
        /// <param name="oldKey"></param>
        /// <param name="targetKey"></param>
        /// <returns></returns>
        public static PrimaryKey ReplaceModelInPrimaryKey(PrimaryKey newKey, PrimaryKey oldKey, PrimaryKey targetKey) {
            var oldLevel = oldKey.OriginalLevels;
            var newLevel = newKey.OriginalLevels;
            // Returns null when the keys differ in depth, so the entry keeps its old key.
            if (newLevel.Count != oldLevel.Count) {
                return null;
            }

            var j = -1;
            // Level 0 is skipped; the first differing level at 1 or deeper marks the
            // renamed part. For old "a.b.c.d" and new "a.b.x.d", j is 2.
            for (var i = 1; i < newLevel.Count; i++) {
                if (oldLevel[i] != newLevel[i]) {
                    j = i;
                    break;
                }
            }

            // Null when no level from 1 onward differs, so nothing is re-keyed.
            if (j == -1) {
                return null;
            }
            // New levels up to j are joined, then the target's remaining levels. With j=2 and
            // target "a.b.c.d.e", the result is "a.b.x.d.e".
            var s = newLevel[0];
            for (var i = 1; i <= j; i++) {
                s = s + "." + newLevel[i];
            }

            var primaryLevel = targetKey.OriginalLevels;
            for (var i = j + 1; i < primaryLevel.Count; i++) {
                s = s + "." + primaryLevel[i];
            }
            return new PrimaryKey(oldKey.keyNamespace, s);
        }

        /// <summary>
        ///     Replace the simulation name (which is always first in the primary key)
        /// </summary>
        /// <param name="newSimName"></param>
        /// <param name="pk"></param>
        /// <returns></returns>
        public static PrimaryKey ReplaceSimulationInPrimaryKey(string newSimName, PrimaryKey pk) {
            var levels = pk.OriginalLevels;

            // Level 0 is dropped and levels from 1 on are kept. For "s.m.v" and new name "t", the
            // key becomes namespace + "t.m.v".
            var key = levels[1];
            for (var i = 2; i < levels.Count; i++) {
                key = key + "." + levels[i];
            }
            return new PrimaryKey(pk.Namespace + newSimName + "." + key);
        }

        /// <summary>
        ///     Get the model with the matching primary key
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        private static ModelBase GetModel(PrimaryKey primaryKey) {
            var simName = primaryKey.FirstName;
            // The simulation is found from the key's first name, so null results when it is
            // unknown or the key names a non-model.
            var simulation = DependencyContainer.ServiceProvider.GetService<ISimulationManager>().FindSimulation(simName);
            ModelBase model = null;
            if (simulation != null) {
                ISimObject simObject;
                if (simulation.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject)) //find the associated simObject
                {
                    model = simObject as ModelBase;
                }
            }
            return model;
        }
        #endregion
    }
}
