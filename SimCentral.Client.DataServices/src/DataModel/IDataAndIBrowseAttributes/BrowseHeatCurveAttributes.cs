using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Browse attributes for heat curves
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IHeatCurve))]
    [BrowseTypeAttributes("HeatCurve", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseHeatCurveAttributes : SingleTypeIBrowseCollectionAttributes<IFlowsheet>, IBrowseHeatCurveAttributes
    {
        /// <summary>
        /// MEF compatible constructor
        /// </summary>
        [ImportingConstructor]
        public BrowseHeatCurveAttributes()
          : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Internal use only, do not use the constructor that accepts an argument.
        /// </summary>
        /// <param name="browseItemQueueManager">Queue Manager for Performance Testing</param>
        public BrowseHeatCurveAttributes(IBrowseItemQueueManager browseItemQueueManager)
            : base(browseItemQueueManager)
        {
        }
        /// <summary>
        /// Add objects into the given parent BrowseContainer
        /// </summary>
        /// <param name="parent">parent of the object - FlowSheet</param>
        /// <param name="entityParser">entity parser in which the information of the object is stored</param>
        public override void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            // Add is routed through the same upsert as update, so a repeated add for the same
            // ObjectKey changes the existing heat curve.
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Update the current object in the browse container
        /// </summary>
        /// <param name="parent">parent BrowseContainer of the browse item specified in metadata</param>
        /// <param name="entityParser">entity parser in which the information of the object is stored</param>
        public override void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Remove the current object in the browse container.
        /// </summary>
        /// <param name="flowsheet">parent BrowseContainer of the browse item specified in metadata</param>
        /// <param name="entityParser">entity parser in which the information of the object is stored</param>
        public override void RemoveObject(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var heatCurve = GetHeatCurve(flowsheet, entityParser);
            if (heatCurve == null)
            {
                return;
            }
            // Subscriptions are cleared while the curve still holds its Sim, before it leaves the
            // flowsheet and is cleaned up.
            heatCurve.Monitoring.ClearAllSubscription(heatCurve.Sim);
            flowsheet.GetHeatCurves().Remove(heatCurve);
            // Cleanup runs last, once the curve is no longer reachable from the flowsheet.
            heatCurve.OnCleanupCalled();
        }

        private static void AddOrUpdate(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var heatCurve = GetHeatCurve(flowsheet, entityParser);
            // Records whether this call created the curve; it decides both the insert into the
            // flowsheet and the mode passed to UpdateFluidComposition.
            var flag = false;
            if (heatCurve == null)
            {
                var id = GetHeatCurveId(entityParser);
                var name = GetHeatCurveName(entityParser);
                heatCurve = new HeatCurve(flowsheet, name) { ObjectId = id };
                // The initial fluid composition is attached only to a newly created curve, before
                // Populate runs.
                BrowseItemAttributes.AddFluidComposition(entityParser, heatCurve);
                flag = true;
            }
            // A new curve is populated and its graphical object updated before it is added to the
            // flowsheet, so the collection never holds a half-filled curve.
            entityParser.Populate(heatCurve);
            BrowseItemAttributes.UpdateGraphicalObject(entityParser, heatCurve);

            if (flag)
            {
                flowsheet.GetHeatCurves().Add(heatCurve);
            }
            // Runs after the insert; the flag tells it whether the curve was just created.
            BrowseItemAttributes.UpdateFluidComposition(entityParser, heatCurve, flag);
        }

        private static string GetHeatCurveName(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<string>("Name");
        }

        private static long GetHeatCurveId(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<long>("ObjectKey");
        }

        private static IHeatCurve GetHeatCurve(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var heatCurveId = GetHeatCurveId(entityParser);
            // Lookup is by ObjectKey only; with duplicate ids the first match is used.
            return flowsheet.GetHeatCurves().FirstOrDefault(c => c.ObjectId == heatCurveId);
        }
    }
}
