/*
 * Reads values from a saved snapshot for data clients. GetVariant accepts only Snapshot instances
 * and resolves the item's variable type from its ObjectType. Under the caller's lock, ReadValue
 * either delegates to the strategy registered for the property keyword or falls back to
 * GetSnapshotValue. That fallback reads the stored value as text, or for a string parameter reads
 * it from the owning simulation, and passes non-numeric text through unchanged. Numbers are
 * converted to the requested unit when possible, and a variant is returned only when
 * VariantComparer reports a change.
 */
using System;
using System.Collections.Generic;

using Ixvoto.Utilities;
using Ixvoto.Utilities.IData;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromSnapshotStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Keyword table for snapshot properties; any property not listed here is read as a stored
        /// value.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();


        public VariantFromSnapshotStrategyV2()
        {
            variantStrategies.Add(SupportedKeywords.SOLNSTATUS, new VariantFromSnapshotSolnStatusStrategyV2());
            variantStrategies.Add(SupportedKeywords.VALUE, new VariantFromHistoryVariableValueStrategyV2());
            variantStrategies.Add(SupportedKeywords.SIMULATIONMODE, new VariantFromSnapshotModeStrategyV2());
            variantStrategies.Add(SupportedKeywords.SNAPSHOTDESC, new VariantFromSimObjectDescStrategyV2());
        }

        /// <summary>
        /// Returns a VariantFromVariableStrategyV2, not an instance of this class.
        /// </summary>
        public static IVariantStrategyV2<ISimObject> Create()
        {
            return new VariantFromVariableStrategyV2();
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

            if (!(simObject is Snapshot snapshot))
            {
                return null;
            }

            // Without an ObjectType the variable type stays null, and GetSnapshotValue skips unit
            // conversion.
            VariableType varType = null;
            if (!string.IsNullOrEmpty(itemDescription.ObjectType))
            {
                varType = SystemVariableTypes.GetVariableTypeObject(itemDescription.ObjectType);
            }

            return ReadValue(itemDescription, snapshot, lockValue, varType);
        }


        private Variant ReadValue(ItemDescriptionV2 itemDescription, Snapshot snapshot, object lockValue, VariableType variableType)
        {
            lock (lockValue)
            {
                if (variantStrategies.ContainsKey(itemDescription.Property))
                {
                    return variantStrategies[itemDescription.Property].GetVariant(snapshot, itemDescription, lockValue);
                }

                return GetSnapshotValue(itemDescription, snapshot, variableType);
            }
        }

        public static Variant GetSnapshotValue(ItemDescriptionV2 itemDescription, Snapshot snapshot, VariableType variableType)
        {
            var value = GetItemValueAsString(itemDescription, snapshot);
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // double.TryParse without a culture argument uses the current culture, so which
            // strings count as numbers depends on it; text that does not parse is sent as a
            // string.
            if (!double.TryParse(value, out double val))
            {
                if (VariantComparer.IsLastValueChanged(itemDescription, value))
                {
                    return VariantFactory.MakeVariantValue(value);
                }

                return null;
            }

            // Conversion needs both a unit qualifier and a known variable type; for example,
            // "12.5" with no qualifier is compared and sent as 12.5.
            if (!string.IsNullOrEmpty(itemDescription.UnitQualifier) && variableType != null)
            {
                val = UomHelper.GetConvertedValue(itemDescription.UnitQualifier, variableType.InternalUnit, val, variableType, false, itemDescription.ObjectFullKeyName?.FirstName);
            }

            if (VariantComparer.IsLastValueChanged(itemDescription, val))
            {
                return VariantFactory.MakeVariantValue(val);
            }

            return null;
        }

        private static string GetItemValueAsString(ItemDescriptionV2 itemDescription, Snapshot snapshot)
        {
            // The cast of Owner runs only when the snapshot holds no value, and it throws
            // InvalidCastException if that owner is not an ISimulationInternal.
            var itemValue = snapshot.GetValue(itemDescription.ObjectFullName, itemDescription.ArrayElementName);

            // if no value found for variable or parameter from snapshot, get value from simulation
            if (itemValue == null && ((ISimulationInternal)snapshot.Owner).TryGetVariableOrParameterByName(itemDescription.ObjectFullName, out ISimObject simObject))
            {
                // Only parameter instances are considered; a variable found by name leaves the
                // value null, which GetSnapshotValue turns into a null result.
                if (simObject is IParameterInstance parameterInstance)
                {
                    itemValue = GetStringParameterValue(itemValue, parameterInstance);
                }
            }

            return itemValue?.ToString();
        }

        /// <summary>
        /// For any parameter type other than String, the incoming value is returned unchanged; on
        /// the call path shown, that value is null.
        /// </summary>
        private static object GetStringParameterValue(object itemValue, IParameterInstance parameterInstance)
        {
            // In the case of string values, they are stored in the parameter's own instance value.
            itemValue = "String".Equals(parameterInstance.ParameterType, StringComparison.OrdinalIgnoreCase) ? parameterInstance.InstanceValue : itemValue;

            return itemValue;
        }


        /// <summary>
        /// Throws for every input, so this strategy cannot answer object type queries.
        /// </summary>
        public string GetObjectType(ISimObject simObject)
        {
            throw new System.NotSupportedException("VariantFromSnapshotStrategy doesn’t support GetType method");
        }
    }
}
