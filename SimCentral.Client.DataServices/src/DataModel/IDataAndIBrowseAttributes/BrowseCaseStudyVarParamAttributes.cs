namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    
    /// <summary>
    /// This class defines the browse attribute for case study variable parameter
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(ICaseStudy))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseCaseStudyVarParamAttributes :
        SingleTypeIBrowseCollectionAttributes<ICaseStudy>,
        IBrowseCaseStudyVariableParameterAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseCaseStudyVarParamAttributes"/> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseCaseStudyVarParamAttributes()
            : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseCaseStudyVarParamAttributes"/> class.
        /// </summary>
        /// <param name="queueManager">The queue manager.</param>
        public BrowseCaseStudyVarParamAttributes(IBrowseItemQueueManager queueManager)
            : base(queueManager)
        {
        }

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="parent">Parant object</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void AddObject(ICaseStudy parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Updates an object in the attributes/connections tree
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void UpdateObject(ICaseStudy parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Adds the or update object.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        /// <param name="entityParser">The entity parser.</param>
        private static void AddOrUpdateObject(ICaseStudy caseStudy, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // The cast requires each VariableParameters entry to be a
            // CaseStudyVariableParameterData.
            CaseStudyVariableParameterData variableParameter =
                (CaseStudyVariableParameterData)caseStudy.VariableParameters.FirstOrDefault(item => item.ObjectId == objectId);

            if (variableParameter == null)
            {
                var name = entityParser.GetPropertyValue<string>("Name");

                variableParameter = new CaseStudyVariableParameterData(caseStudy, name)
                {
                    ObjectId = entityParser.GetPropertyValue<long>("ObjectKey")
                };

                caseStudy.VariableParameters.Add(variableParameter);
            }

            // Reference subscriptions are processed before the entity values are applied, on both
            // add and update.
            variableParameter.ReferenceManager.ProcessIBrowseUpdate(entityParser);
            variableParameter.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Removes an object from the attributes/connection tree.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void RemoveObject(ICaseStudy parent, EntityParser entityParser)
        {
            long id = GetObjectKey(entityParser);

            // Matched by ObjectKey; an unknown key leaves the collection unchanged.
            ICaseStudyVarParamData item = parent.VariableParameters.FirstOrDefault(varParam => varParam.ObjectId == id);
            if (item != null)
            {
                var variableParameter = (CaseStudyVariableParameterData)item;
                // Both subscription kinds are cleared while the item is still reachable, before it
                // leaves the collection.
                variableParameter.ReferenceManager.ClearIDataSubscription();
                variableParameter.Monitoring.ClearAllSubscription(variableParameter.Sim);
                parent.VariableParameters.Remove(item);
            }
        }

        /// <summary>
        /// Gets the object key.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>object id</returns>
        private static long GetObjectKey(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<long>("ObjectKey");
        }
    }
}
