/*
 * Sends variant reads for case-study variable parameter data objects to a sub-strategy chosen by
 * the requested property keyword. The only entry added to the map is ERROR, which maps to the
 * error strategy. Any other keyword, or an object of another type, yields null. The sub-strategy
 * runs while holding the caller's lock object, and the same lock object is passed down to it.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.IData;
using SimCentral.Server.FrontEnd.IDataImplementation;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    public class VariantFromCaseStudyVariableParameterDataStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Written only in the constructor and read later inside the caller's lock.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantStrategies = new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();

        public VariantFromCaseStudyVariableParameterDataStrategyV2()
        {
            variantStrategies.Add(SupportedKeywords.ERROR, new VariantFromCaseStudyVariableParameterDataErrorStrategyV2());
        }

        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
                throw new ArgumentNullException(nameof(simObject));

            if (itemDescription == null)
                throw new ArgumentNullException(nameof(itemDescription));

            if (!(simObject is ICaseStudyVariableParameterData caseStudyVariableParameterData))
                return null;

            return ReadVariantValue(itemDescription, lockValue, caseStudyVariableParameterData);
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, ICaseStudyVariableParameterData caseStudyVariableParameterData)
        {
            Variant returnValue = null;
            // The lock object comes from the caller, so the map lookup and the nested GetVariant
            // run under the caller's lock. The same object is forwarded to the sub-strategy.
            lock (lockValue)
            {
                if (variantStrategies.ContainsKey(itemDescription.Property))
                    returnValue = variantStrategies[itemDescription.Property].GetVariant(caseStudyVariableParameterData, itemDescription, lockValue);
            }
            return returnValue;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // This call always throws NotSupportedException.
            throw new NotSupportedException($"{nameof(VariantFromCaseStudyVariableParameterDataStrategyV2)} doesn’t support GetObjectType method");
        }
    }
}
