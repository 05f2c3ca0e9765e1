using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities;


namespace SimCentral.Server.FrontEnd {
    /// <summary>
    ///     Holds reference to the data that will be sent to the client
    /// </summary>
    public class ChannelDataHandle {

        /// <summary>
        ///     Create a new ChannelData object
        /// </summary>
        /// <param name="handleKey"></param>
        public ChannelDataHandle(HandleKey handleKey) {

            HandleKey = handleKey;

            // Checked before the simulation lookup, since FindSimulation returns null for keys
            // outside the simulation namespace.
            if (!handleKey.InSimulationNamespace) {
                throw new ArgumentException(StringUtilities.FormatWith("Object {0} is not in the simulation name space", handleKey.NameKey.FirstName));
            }

            sim = FindSimulation(handleKey, DependencyContainer.ServiceProvider.GetService<ISimulationManager>());

            if (sim == null) {
                throw new ArgumentException(StringUtilities.FormatWith("Unable to locate simulation {0}", handleKey.NameKey.FirstName));
            }

            // The model comes from the object already held by the handle key, not from a lookup by
            // name.
            model = handleKey.SimObject as ModelBase;
            if (model == null) {
                throw new ArgumentException(StringUtilities.FormatWith("Primary Key {0} does not refer to a model", handleKey.NameKey.FullName));
            }
        }

        /// <summary>
        ///     Find the simulation that has the model
        /// </summary>
        /// <param name="handleKey"></param>
        /// <param name="simulationManager"></param>
        /// <returns></returns>
        public static ISimulation FindSimulation(HandleKey handleKey, ISimulationManager simulationManager) {
            // Lookup uses the top handle rather than the first name of the name key.
            if (handleKey.InSimulationNamespace) {
                return simulationManager.FindSimulation(handleKey.TopHandle);
            }
            return null;
        }

        /// <summary>
        ///     Handle key of the model
        /// </summary>
        public HandleKey HandleKey { get; set; }

        /// <summary>
        ///     TickCount at the time of the last message sent to the client
        /// </summary>
        public int TickCount { get; set; }

        /// <summary>
        ///     Reference to the Simulation
        /// </summary>
        [CLSCompliant(false)]
        public ISimulation Simulation {
            get { return sim; }
            set { sim = value; }
        }

        /// <summary>
        ///     Reference to the Model
        /// </summary>
        [CLSCompliant(false)]
        public ModelBase Model {
            get { return model; }
            set { model = value; }
        }

        private ModelBase model;
        private ISimulation sim;

        /// <summary>
        ///     Determine if simulation has new data that has not been sent to the client
        /// </summary>
        /// <returns></returns>
        public bool DataAvailable() {
            if (!sim.IsDynamicsRunning) {
                return false;
            }
            return sim.SimulationDynamic.TickCount > TickCount;
        }

        /// <summary>
        ///     Generate a unit of work message from the data associated with this simulation
        /// </summary>
        /// <returns></returns>
        internal UnitOfWorkMsg GenerateUnitOfWork() {
            var oldTickCount = TickCount;
            // The tick count is taken even when no message results, so an empty model or a missing
            // name key is skipped until the next tick.
            TickCount = sim.SimulationDynamic.TickCount;

            //generate the unit of work message
            if (TickCount > oldTickCount) {

                // create a list of ItemMsg from the associated model
                var itemMsgList = Model.VariableDictionary.Select(GenerateItemMsgVisitor.GenerateItemMsg).ToList();
                // No message is sent for a model without variables.
                if (itemMsgList.Count == 0) {
                    return null;
                }

                // Without a name key there is no namespace or key to address the message, so
                // nothing is sent even though data changed.
                if (HandleKey.NameKey == null) {
                    //model does not have a namekey (model is not in simulation)
                    return null;
                }

                //create a unit of work message from the ItemMsg list
                var message = new UnitOfWorkMsg {
                    Namespace = HandleKey.NameKey.Namespace,    //namespace
                    NameKey = HandleKey.NameKey.OriginalKey,      //primarykey
                    ItemType = Model.ItemTypeString,    //object type
                    DirtyItems = itemMsgList.ToArray()  //Changed items
                };
                return message;
            }
            return null;
        }
    }
}
