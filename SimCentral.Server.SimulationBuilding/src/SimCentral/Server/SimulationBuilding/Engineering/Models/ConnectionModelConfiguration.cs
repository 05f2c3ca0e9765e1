using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// API configuration object used to configure ConnectionModels
    /// </summary>
    public class ConnectionModelConfiguration : SimObject
    {
        /// <summary>
        /// The list is read-only as a field but mutable, and Models returns this same instance.
        /// </summary>
        private readonly List<string> models = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owner of the connectionModel</param>
        /// <param name="name">Name of the connection model</param>
        /// <param name="type">Type of the connection model</param>
        public ConnectionModelConfiguration(ISimObject owner, string name, ItemTypes type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// The name of the port represented by this configuration.
        /// </summary>
        public string PortName { get; set; }
        /// <summary>
        /// A collection of all the model names that are valid connection models for this port.
        /// </summary>
        public List<string> Models => models;
        /// <summary>
        /// The model name of the connection model configured by the user for this port.
        /// </summary>
        public string ConfiguredModel { get; set; }

        /// <summary>
        /// Accept method for the visitor pattern.
        /// </summary>
        /// <param name="visitor">The visitor who wants to visit this node.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit runs before the connection-model visit, so visitors see the common
            // parts first.
            base.Accept(visitor);
            ((ISimObjectVisitor)visitor).VisitConnectionModel(this);
        }

        /// <summary>
        /// Constructs a unique name for a Connection Model
        /// </summary>
        /// <returns></returns>
        internal static string GetUniqueName(ISimulation simulation)
        {
            // The counter starts at 1, so names run "ConnectionModel 1", "ConnectionModel 2" and
            // so on; the first free one wins. With "ConnectionModel 1" and "ConnectionModel 3"
            // taken, the result is "ConnectionModel 2".
            int v = 0;
            string name = null;
            do
            {
                v = v + 1;
                var tryName = "ConnectionModel " + v;
                // Each try scans every connection model, so n taken names cost about n squared
                // comparisons. The loop always ends, because the names in the collection are
                // finite.
                var anyWithName = simulation.ConnectionModels.Any(i => i.Name == tryName);
                if (!anyWithName)
                {
                    name = tryName;
                }
            }
            while (name == null);
            return name;
        }

        /// <summary>
        /// Attempts to update the object with any values from the items stored in the unit of work
        /// </summary>
        /// <param name="strings">The changed string values to try to pull changed values for this object from</param>
        internal void UpdateFromUnitOfWorkDirtyItems(Dictionary<string, string> strings)
        {
            // A missing or null dictionary leaves ConfiguredModel and Revision unchanged. Revision
            // is bumped only when a ConfiguredModel entry is present.
            if (strings != null && strings.TryGetValue("ConfiguredModel", out var configuredModel))
            {
                ConfiguredModel = configuredModel;
                ++Revision;
            }
        }

        /// <summary>
        /// Called from library manage when a libary changes
        /// </summary>
        /// <param name="updatedModels"></param>
        internal void UpdateModelsOnLibChanges(IList<string> updatedModels)
        {
            // The list is cleared first, so a null argument leaves no valid models. Revision is
            // bumped in every case.
            Models.Clear();
            if (updatedModels != null)
            {
                Models.AddRange(updatedModels);
            }
            ++Revision;

        }

        /// <summary>
        /// A copy configures the same port with the same connection models.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            var copy = new ConnectionModelConfiguration(parent, newName, ItemType)
            {
                PortName = this.PortName,
                ConfiguredModel = this.ConfiguredModel,
            };
            copy.models.AddRange(this.models);
            return copy;
        }
    }
}
