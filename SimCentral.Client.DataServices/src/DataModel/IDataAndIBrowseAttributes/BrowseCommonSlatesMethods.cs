namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Linq;

    using Ixvoto.Utilities.IBrowse;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Defines class for common methods
    /// </summary>
    internal static class BrowseCommonSlatesMethods
    {
        /// <summary>
        /// Creates the slate files.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="name">The name.</param>
        /// <returns>Slate slate</returns>
        private static UomSlate CreateSimulationSlate(ISimulation simulation, EntityParser entityParser, string name)
        {
            // These values are applied only when a slate is created; UpdateBasis later changes
            // only the basis fields.
            string slateType = entityParser.GetPropertyValue<string>("SlateType");
            string description = entityParser.GetPropertyValue<string>("Description");
            var slate = new UomSlate(name)
            {
                Description = description,
                Owner = simulation.Name,
                SlateType = slateType,
                Category = "Simulation",
                PBasisDisplayUnit = entityParser.GetPropertyValue<string>("PBasisDisplayUnit"),
                PBasisValue = entityParser.GetPropertyValue<double>("PBasisValue"),
                AnnualBasisValue = entityParser.GetPropertyValue<double>("AnnualBasisValue")
            };

            // The slate goes into both the simulation's list and the client-wide SlatesList.
            simulation.Slates.Add(slate);

            ServerFactory.ClientDataModel.SlatesList.Add(slate);
            return slate;
        }

        /// <summary>
        /// Clears the monitor on open slate.
        /// </summary>
        private static void ClearMonitorOnOpenSlate()
        {
            // Disposes the monitor of the currently open slate, if there is one, and clears the
            // reference so it is not disposed again.
            if (ServerFactory.ClientDataModel.OpenUomSlate != null
                && ServerFactory.ClientDataModel.OpenUomSlate.Monitor != null)
            {
                ServerFactory.ClientDataModel.OpenUomSlate.Monitor.Dispose();
                ServerFactory.ClientDataModel.OpenUomSlate.Monitor = null;
            }
        }

        /// <summary>
        /// Adds the or update object to simulation.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            string name = entityParser.GetPropertyValue<string>("Name");

            // Slates are keyed by Name, so a renamed slate is treated as a new one.
            IUomSlate uomSlate = simulation.Slates.FirstOrDefault(t => t.Name == (name));
            if (uomSlate == null)
            {
                // For a new slate, the old open-slate monitor is released before a new monitor is
                // set up.
                uomSlate = AddSimulationSlate(simulation, entityParser);
                ClearMonitorOnOpenSlate();
                BrowseItemAttributes.SimulationAttributes.SimulationSlatesProperties.SetupMonitor(uomSlate, IBrowseMonitors.SimulationSlatesProperties);
                
            }
            else
            {
                // Only the basis values reach an existing slate; the simulation is then refreshed
                // so values shown in that basis update.
                UpdateBasis(uomSlate, entityParser);
                simulation.RefreshVariable();
            }
        }

        /// <summary>
        /// Adds the slate to the simulation from the slate files.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public static IUomSlate AddSimulationSlate(ISimulation simulation, EntityParser entityParser)
        {
            string name = entityParser.GetPropertyValue<string>("Name");

            // Returns the existing slate with this name when there is one, so calling this again
            // creates no duplicate.
            return simulation.Slates.FirstOrDefault(t => t.Name == (name)) ?? CreateSimulationSlate(simulation, entityParser, name);
        }

        /// <summary>
        /// Updates the basis from reborn browse item.
        /// </summary>
        /// <param name="slate">The slate.</param>
        /// <param name="entityParser">The entity parser.</param>
        public static void UpdateBasis(IUomSlate slate, EntityParser entityParser)
        {
            string pBasisDisplayUnit;
            
            // Each basis field is set only when the entity carries it; absent properties keep
            // their current values.
            if (entityParser.TryGetPropertyValue("PBasisDisplayUnit", out pBasisDisplayUnit))
            {
                slate.PBasisDisplayUnit = pBasisDisplayUnit;
            }

            double pBasisValue;
            
            if (entityParser.TryGetPropertyValue("PBasisValue", out pBasisValue))
            {
                slate.PBasisValue = pBasisValue;
            }

            double annualBasisValue;
            
            if (entityParser.TryGetPropertyValue("AnnualBasisValue", out annualBasisValue))
            {
                slate.AnnualBasisValue = annualBasisValue;
            }
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public static void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
            // Deletion is done by name through the internal simulation interface, which requires
            // the simulation to implement IInternalSimulation.
            string name = entityParser.GetPropertyValue<string>("Name");
            
            ((IInternalSimulation)simulation).DeleteSlateObject(name);
        }
    }
}
