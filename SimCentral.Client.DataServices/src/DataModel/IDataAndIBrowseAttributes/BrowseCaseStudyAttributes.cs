namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Linq;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    
    /// <summary>
    /// This class defines the browse attributes for the CaseStudy folder
    /// </summary>
    [BrowseTypeAttributes("CaseStudy", typeof(IBrowseTypeAttributes<ISimulation>))]
    internal class BrowseCaseStudyAttributes : IBrowseCaseStudyAttributes
    {
        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Updates an object in the attributes/connections tree
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
            // Removal looks the case study up by Name, while add and update look it up by
            // ObjectKey.
            string caseStudyName = entityParser.GetPropertyValue<string>("Name");
            ICaseStudy caseStudy = simulation.GetSimulationCaseStudies().CaseStudies.FirstOrDefault(set => set.Name == caseStudyName);
            if (caseStudy != null)
            {
                simulation.GetSimulationCaseStudies().CaseStudies.Remove(caseStudy);
            }
        }

        /// <summary>
        /// Adds the or update object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        private static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // The cast assumes every entry in CaseStudies is a concrete CaseStudy; any other
            // implementation throws InvalidCastException.
            CaseStudy caseStudy = (CaseStudy)simulation.GetSimulationCaseStudies().CaseStudies
                .FirstOrDefault(item => item.ObjectId == objectId);
            // When no case study has this ObjectKey, a new one is created and added before
            // ProcessEntity, so a repeated add becomes an update.
            if (caseStudy == null)
            {
                string caseStudyName = entityParser.GetPropertyValue<string>("Name");
                caseStudy = new CaseStudy(simulation, caseStudyName) { ObjectId = objectId };
                simulation.GetSimulationCaseStudies().CaseStudies.Add(caseStudy);
            }

            // Runs for both new and existing case studies, so the entity data is always applied.
            caseStudy.ProcessEntity(entityParser);
        }
    }
}
