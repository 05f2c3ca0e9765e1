/*
 * Mirrors the variables of an optimization set from browse entities, keyed by each entity's
 * ObjectKey. Adding builds and fills a variable, and only when no variable with that key exists
 * does it apply the reference update, add it to the set and subscribe its data points. Updating
 * refreshes an existing variable's properties and references, and removing clears its
 * subscriptions before taking it out of the set. The class is one shared part that uses the shared
 * browse item queue manager unless one is passed in.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;

    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    [ExportBrowseMonitorCollection(typeof(IOptimizationSet))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class BrowseOptimizationSetVariableAttributes : SingleTypeIBrowseCollectionAttributes<IOptimizationSet>, IBrowseOptimizationSetVariableAttributes
    {
        private readonly Lazy<IMonitoringService> monitoringService;

        [ImportingConstructor]
        public BrowseOptimizationSetVariableAttributes(Lazy<IMonitoringService> monitoringService)
            : this(monitoringService, BrowseItemQueueManager.Instance.Value)
        {
        }

        public BrowseOptimizationSetVariableAttributes(Lazy<IMonitoringService> monitoringService, IBrowseItemQueueManager queueManager)
            : base(queueManager)
        {
            this.monitoringService = monitoringService;
        }

        public override void AddObject(IOptimizationSet parent, EntityParser entityParser)
        {
            // The key doubles as the variable's value string, written with the invariant culture
            // so 1234 becomes "1234" on any locale.
            string value = GetOptimizationVariable(entityParser).ToString(CultureInfo.InvariantCulture);
            var newOptimizationSetVariableData = new OptimizationSetVariableData(parent, value) { ObjectId = entityParser.GetPropertyValue<long>("ObjectKey") };
            newOptimizationSetVariableData.ProcessEntity(entityParser);

            // The new object is built and filled before this check, so for a duplicate ObjectKey
            // it is simply dropped and the existing variable is left untouched.
            if (parent.Variables.All(a => a.ObjectId != newOptimizationSetVariableData.ObjectId))
            {
                newOptimizationSetVariableData.ReferenceManager.ProcessIBrowseUpdate(entityParser);
                parent.Variables.Add(newOptimizationSetVariableData);
                this.monitoringService.Value.GenericSubscribeIDataPoints(newOptimizationSetVariableData);
            }
        }

        public override void UpdateObject(IOptimizationSet parent, EntityParser entityParser)
        {
            var optimizerVariableObjectId = GetOptimizationVariable(entityParser);
            // First throws when no variable has this key, so an update must come after the add for
            // that key; the item must also be an OptimizationSetVariableData for the casts below.
            var item = parent.Variables.First(c => c.ObjectId == optimizerVariableObjectId);
            ((OptimizationSetVariableData)item).ProcessEntity(entityParser);
            ((OptimizationSetVariableData)item).ReferenceManager.ProcessIBrowseUpdate(entityParser);
        }

        public override void RemoveObject(IOptimizationSet parent, EntityParser entityParser)
        {
            var optimizerVariableObjectId = GetOptimizationVariable(entityParser);
            IOptimizerVariableData optimizerVariable = parent.Variables.FirstOrDefault(item => item.ObjectId == optimizerVariableObjectId);
            if (optimizerVariable != null)
            {
                ((OptimizationSetVariableData)optimizerVariable).ReferenceManager.ClearIDataSubscription();
                this.monitoringService.Value.GenericUnsubscribeIDataPoints(optimizerVariable);
                optimizerVariable.Monitoring.ClearAllSubscription(optimizerVariable.Sim);
                parent.Variables.Remove(optimizerVariable);
            }
        }

        private static long GetOptimizationVariable(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<long>("ObjectKey");
        }
    }
}
