/*
 * Routes reads of a parameter's properties to sub-strategies. The constructor fills three tables:
 * value readers keyed by parameter data type, time-stamped trend readers for integer and real
 * data, and keyword readers for badge, connection errors, list of units and unit of measure. Only
 * the unit-of-measure reader receives the slate lookup function. GetVariant checks its arguments,
 * ignores non-parameters, and calls ReadValue. Under the caller's lock, ReadValue works out the
 * data type, picks a sub-strategy from the requested property, and passes the same lock object
 * down.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IData;
using JetBrains.Annotations;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;
using Variant = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.Variant;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromParameterStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Blob, DateTime and StringArray parameters share the string reader with String
        /// parameters.
        /// </summary>
        private readonly IDictionary<LmParameterDataType, IVariantStrategyV2<IParameterInstance>> variantStrategies =
            new Dictionary<LmParameterDataType, IVariantStrategyV2<IParameterInstance>>();

        /// <summary>
        /// Only integer and real parameters can be read as time-stamped values. A VALUETS request
        /// for any other type falls through to the keyword table.
        /// </summary>
        private readonly IDictionary<LmParameterDataType, IVariantStrategyV2<IParameterInstance>> trendVariantStrategies =
            new Dictionary<LmParameterDataType, IVariantStrategyV2<IParameterInstance>>();

        /// <summary>
        /// This table is keyed by property keyword rather than by data type. DetailedNameV2 is
        /// served by the badge reader.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<IParameterInstance>> uomVariantStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<IParameterInstance>>();

        public VariantFromParameterStrategyV2(Func<string, UomSlate> uomSlateNameFunc)
        {
            if (variantStrategies.Keys.Count == 0)
            {
                AddParameterStrategies();
            }

            if (uomVariantStrategies.Keys.Count == 0)
            {
                // With a null function, which the parameterless constructor passes, any slate name
                // other than "No Slate" yields an empty unit.
                AddUomStrategies(uomSlateNameFunc);
            }

            if (trendVariantStrategies.Keys.Count == 0)
            {
                AddTrendStrategies();
            }
        }

        private void AddTrendStrategies()
        {
            trendVariantStrategies.Add(LmParameterDataType.ldtInteger, new VariantFromParameterValueTimeStampStrategyV2());
            trendVariantStrategies.Add(LmParameterDataType.ldtReal, new VariantFromParameterValueTimeStampStrategyV2());
        }


        private void AddUomStrategies(Func<string, UomSlate> uomSlateNameFunc)
        {
            uomVariantStrategies.Add(SupportedKeywords.DetailedNameV2, new VariantFromParameterBadgeStrategyV2());
            uomVariantStrategies.Add(SupportedKeywords.RtConnectionError, new VariantFromParameterErrorListStrategyV2());
            uomVariantStrategies.Add(SupportedKeywords.LISTOFUNITS, new VariantFromParameterListOfUnitsStrategyV2());
            uomVariantStrategies.Add(SupportedKeywords.UOM, new VariantFromParameterUomStrategyV2(uomSlateNameFunc));
        }

        /// <summary>
        /// Chains to the main constructor without a slate lookup function.
        /// </summary>
        public VariantFromParameterStrategyV2() : this(null)
        {
        }

        public static IVariantStrategyV2<ISimObject> Create()
        {
            // The lambda resolves IUomManager from the container each time it is called, not once
            // at creation.
            Func<string, UomSlate> func = s => DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance).FetchSlate(s);
            return new VariantFromParameterStrategyV2(func);
        }

        public Variant GetVariant(ISimObject simObject, [NotNull]ItemDescriptionV2 itemDescription, object lockValue)
        {
            // step1: check precondition
            if (simObject == null)
            {
                throw new ArgumentNullException(nameof(simObject));
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException(nameof(itemDescription));
            }

            Variant variantValue = null;

            // step2 read the value of the parameter from the underlying binding environment
            if (!(simObject is IParameterInstance parameter))
            {
                // Only parameter instances are handled. Anything else yields no variant.
                return null;
            }

            // ReadValue writes its result through the ref argument, which stays null when no
            // branch matches the requested property.
            ReadValue(itemDescription, parameter, ref variantValue, lockValue);

            return variantValue;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Returns the parameter's type name for parameters, and null for other objects.
            return !(simObject is IParameterInstance parameter)
                ? null
                : parameter.ParameterType;
        }

        /// <summary>
        /// Clears the stored last value when its runtime type does not fit the data type. For
        /// example, a real parameter whose stored value is a boxed int 5 gets null, so the next
        /// comparison does not run against a value of the wrong type. DateTime and StringArray
        /// values are never cleared.
        /// </summary>
        private static void ResetLastValue(LmParameterDataType parameterDataType, ItemDescriptionV2 itemDescription)
        {
            object itemvalue = itemDescription.LastObjectValue;
            if (itemvalue == null)
            {
                // With nothing stored, there is nothing to reset.
                return;
            }

            if (parameterDataType == LmParameterDataType.ldtInteger && !(itemvalue is int))
            {
                itemDescription.LastObjectValue = null;
            }
            else if (parameterDataType == LmParameterDataType.ldtReal && !(itemvalue is double))
            {
                itemDescription.LastObjectValue = null;
            }
            else if ((parameterDataType == LmParameterDataType.ldtEnumeration ||
                parameterDataType == LmParameterDataType.ldtString ||
                parameterDataType == LmParameterDataType.ldtBlob) && !(itemvalue is string))
            {
                itemDescription.LastObjectValue = null;
            }
        }

        private void AddParameterStrategies()
        {
            variantStrategies.Add(LmParameterDataType.ldtEnumeration, new VariantFromEnumParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtString, new VariantFromStringParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtInteger, new VariantFromIntegerParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtReal, new VariantFromRealParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtBlob, new VariantFromStringParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtDateTime, new VariantFromStringParameterStrategyV2());
            variantStrategies.Add(LmParameterDataType.ldtStringArray, new VariantFromStringParameterStrategyV2());
        }

        private void ReadValue(
            ItemDescriptionV2 itemDescription,
            IParameterInstance parameter,
            ref Variant variantValue,
            object lockObject)
        {
            lock (lockObject)
            {
                // The data type is taken from the library parameter type when one is present.
                // Otherwise the name of ParameterDataType is converted through EnumHelper's
                // description lookup.
                var paramDT = parameter.LmParameterType?.ParameterDataType ??
                              EnumHelper.GetEnumValueFromDescription<LmParameterDataType>(parameter.ParameterDataType.ToString());

                // Plain value reads first reset a mismatched last value. The table index throws
                // KeyNotFoundException when the data type is not one of the seven registered.
                if (itemDescription.Property.Equals(SupportedKeywords.VALUE))
                {
                    ResetLastValue(paramDT, itemDescription);
                    variantValue = variantStrategies[paramDT].GetVariant(parameter, itemDescription, lockObject);
                }
                else if (itemDescription.Property.Equals(SupportedKeywords.VALUETS) && trendVariantStrategies.ContainsKey(paramDT))
                {
                    variantValue = trendVariantStrategies[paramDT].GetVariant(parameter, itemDescription, lockObject);
                }
                else if (uomVariantStrategies.ContainsKey(itemDescription.Property))
                {
                    variantValue = uomVariantStrategies[itemDescription.Property].GetVariant(parameter, itemDescription, lockObject);
                }
            }
        }
    }
}
