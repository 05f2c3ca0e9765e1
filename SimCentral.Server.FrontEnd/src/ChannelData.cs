using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd {

    /// <summary>
    ///     Hold a reference to the dynamics channel data being sent to a client
    /// </summary>
    public class ChannelData {

        /// <summary>
        ///     Primary key of the Model
        /// </summary>
        public PrimaryKey PrimaryKey { get; set; }

        /// <summary>
        ///     Reference to the simulation being sent to the client
        /// </summary>
        public ISimulation Simulation {
            get { return sim; }
            set { sim = value; }
        }

        /// <summary>
        ///     Reference to the model being sent to the client
        /// </summary>
        public ModelBase Model {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        ///     Tick count at the time of the last message sent to the client
        /// </summary>
        public int TickCount { get; set; }

        /// <summary>
        ///     Unique identifier that differentiates objects
        /// </summary>
        public int Id {
            get { return id; }
        }

        private static int refCount;    //the number of instances created
        /// <summary>
        /// The counter is static and incremented without synchronization, so ids are distinct only
        /// when instances are created on one thread at a time.
        /// </summary>
        private readonly int id = refCount++;   // unique ID is set at construction
        private ModelBase model;                // reference to the Library Model or simulation Model
        private ISimulation sim;                // reference to the simulation


        /// <summary>
        ///     Create a new ChannelData object
        /// </summary>
        /// <param name="primaryKey"></param>
        public ChannelData(PrimaryKey primaryKey) {
            PrimaryKey = primaryKey;

            //confirm that the object is in the simulation namespace
            if (!primaryKey.InSimulationNamespace) {
                throw new ArgumentException(StringUtilities.FormatWith("Object {0} is not in the simulation name space", primaryKey.FirstName));
            }

            // The simulation must be found first, because model lookup reads the simulation's
            // primary key dictionary.
            FindSimulartion(primaryKey);

            FindAndValidateModel(primaryKey);
        }

        /// <summary>
        ///     Find the model matching the primary key in the simulation
        /// </summary>
        /// <param name="primaryKey"></param>
        private void FindAndValidateModel(PrimaryKey primaryKey) {
            ISimObject simObject;
            if (sim.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject)) {
                model = simObject as ModelBase;
            }
            // Also throws when the key names an object that exists but is not a ModelBase.
            if (model == null) {
                throw new ArgumentException(StringUtilities.FormatWith("Primary Key {0} does not refer to a model", primaryKey.FullName));
            }
        }

        private void FindSimulartion(PrimaryKey primaryKey) {

            //confirm that you can find the simulation
            var simManager = DependencyContainer.ServiceProvider.GetService<ISimulationManager>();
            sim = simManager.FindSimulation(primaryKey.FirstName);
            if (sim == null) {
                throw new ArgumentException(StringUtilities.FormatWith("Unable to locate simulation {0}", primaryKey.FirstName));
            }
        }

        /// <summary>
        ///     Determine if simulation has new data that has not been sent to the client
        /// </summary>
        /// <returns></returns>
        public bool DataAvailable() {
            // While dynamics are stopped no data is reported, even if the simulation tick count is
            // ahead of this object's.
            if (!sim.IsDynamicsRunning) {
                return false;
            }
            return sim.SimulationDynamic.TickCount > TickCount;
        }

        /// <summary>
        ///     Generate a unit of work message from the data associated with this model
        /// </summary>
        /// <returns></returns>
        internal UnitOfWorkMsg GenerateUnitOfWork() {
            // The stored tick count is advanced before any message is built, so a model with no
            // variables is not retried on the same tick.
            var oldTickCount = TickCount;
            TickCount = sim.SimulationDynamic.TickCount;

            // Equal or smaller ticks yield null; after a rename resets TickCount to 0, any
            // positive simulation tick counts as new.
            if (TickCount > oldTickCount) {
                var itemMsgList = Model.VariableDictionary.Select(GenerateItemMsgVisitor.GenerateItemMsg).ToList();
                // An empty variable dictionary produces no message rather than an empty one.
                if (itemMsgList.Count == 0) {
                    return null;
                }

                return CreateUnitOfWork(itemMsgList);
            }
            return null;
        }

        /// <summary>
        ///     Create a unit of work message from the model and the associated items
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private UnitOfWorkMsg CreateUnitOfWork(List<ItemMsg> items) {
            // The message uses the key's original spelling, so the client sees the name as
            // registered.
            var message = new UnitOfWorkMsg {
                Namespace = PrimaryKey.Namespace,
                NameKey = PrimaryKey.OriginalKey,
                ItemType = Model.ItemTypeString,
                DirtyItems = items.ToArray()
            };
            return message;
        }
    }
}
