/*
 * Dispatches a value request on a simulation, model or snapshot to the strategy registered for the
 * requested property keyword. The constructor fills a keyword-to-strategy table once per instance.
 * GetVariant validates its arguments, then ReadValue looks up itemDescription.Property under the
 * caller's lock and delegates to the matching strategy, which makes its own type check. Properties
 * with no entry yield null. GetObjectType reports the item type string for the three supported
 * object kinds.
 */
using System;
using System.Collections.Generic;

using Ixvoto.Utilities.IData;

using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromSimulationStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Each keyword maps to one strategy instance, shared by all reads through this dispatcher.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantSolnStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();


        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so registering the same keyword twice makes
        /// construction fail; supporting a new property means adding one entry here.
        /// </summary>
        public VariantFromSimulationStrategyV2()
        {
            variantSolnStrategies.Add(SupportedKeywords.ERROR, new VariantFromModelErrorListStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.REVISION, new VariantFromSimulationRevisionStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.SIMULATIONMODE, new VariantFromSimulationModeStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.ERRORLIST, new VariantFromSimulationErrorsStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.CANVASBACKGROUNDCOLOR, new VariantFromModelColorStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.DYNAMICSMODECHANGE, new VariantFromSimulationDynamicsModeStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.DynamicRevert, new VariantFromSimulationDynamicRevertStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.SOLNSTATUS, new VariantFromSimulationSolnStatusStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.IsSolved, new SolveStatusDataPoint());
            variantSolnStrategies.Add(SupportedKeywords.LICENSEERROR, new VariantFromLicenseErrorStrategy());
            variantSolnStrategies.Add(SupportedKeywords.SIMULATIONACTIVITIES, new VariantFromSimulationActivitiesStrategy());
            variantSolnStrategies.Add(SupportedKeywords.MODELDESC, new VariantFromSimObjectDescStrategyV2());
            variantSolnStrategies.Add(SupportedKeywords.ISTYPESUPPRESSED, new IsTypeSuppressionDataPoints());
            variantSolnStrategies.Add(SupportedKeywords.SIMULATIONREADYISCOMPLETED, new VariantFromSimulationReadyIsCompletedStrategyV2());
        }


        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException(nameof(simObject));
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException(nameof(itemDescription));
            }

            return ReadValue(lockValue, itemDescription, simObject);
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Other object kinds get null here, while GetVariant still forwards them to the child
            // strategies, which decide for themselves whether to handle them.
            if (simObject is ISimulation || simObject is IModelBase || simObject is ISnapshot)
            {
                return simObject.ItemTypeString;
            }


            return null;
        }

        private Variant ReadValue(object lockValue, ItemDescriptionV2 itemDescription, ISimObject simObj)
        {
            Variant value = null;

            lock (lockValue)
            {
                // Child strategies take the same lock again; Monitor locks are re-entrant for the
                // thread that already holds them, so the nested lock does not block.
                if (this.variantSolnStrategies.ContainsKey(itemDescription.Property))
                {
                    value = this.variantSolnStrategies[itemDescription.Property].GetVariant(simObj, itemDescription, lockValue);
                }
            }

            return value;
        }
    }
}
