/*
 * Reads a variable's recorded value at a given time from a simulation's history snapshot.
 * GetVariant takes the snapshot from simObject and the simulation from its TopObject.
 * GetVariantValue finds the variable on the main flowsheet by ObjectName, resolves its
 * VariableType, reads and unit-converts the value, and emits a double only when it differs from
 * the last stored value. A missing simulation, variable or sample, or a NaN result, gives null;
 * any exception is logged and returned as a NaN variant.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Logging;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Historian;
  using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
  using SimCentral.Server.SimulationBuilding.Factory;
  using SimCentral.Server.SimulationBuilding.Interfaces;
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Text;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed by iconfig team 12/2015")]
    public class VariantFromHistoryVariableValueStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // A null simulation makes GetVariantValue return null without reading the snapshot.
            ISimulation simulation = simObject.TopObject as ISimulation;
            ISnapshot snapshot = simObject as ISnapshot;

            try
            {
                return GetVariantValue(snapshot, itemDescription, simulation);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                // Lookup failures produce NaN and end in a null result, but an exception yields an
                // actual NaN variant and leaves LastObjectValue untouched.
                return VariantFactory.MakeVariantValue(Double.NaN);
            }
        }
        public static NameKey GetPrimaryKey(string simNameSpace, ISimulation sim, string objectPath)
        {
            // The pooled builder is freed only after GetNameString has read its contents. Example:
            // namespace "N", sim "S", flowsheet "F" and path "A:B." give "N:S.F.A.B".
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            sb.Append(simNameSpace);
            sb.Append(':');
            sb.Append(sim.Name);
            sb.Append('.');
            sb.Append(sim.MainIFlowsheet.Name);
            sb.Append('.');

            string name = GetNameString(objectPath, sb);
            psb.Free();

            return new PrimaryKey(name);

        }

        /// <summary>
        /// Returns a variant based on the item description. If the simulation is null, will return a null variant.  Otherwise,
        /// the variant will have a double value representing the value.  If the value is the same as the last value, then the null variant
        /// is given.
        /// </summary>
        /// <param name="snapshot">
        /// The snapshot.
        /// </param>
        /// <param name="itemDescription">
        /// The item description.
        /// </param>
        /// <param name="simulation">
        /// The simulation
        /// </param>
        /// <returns>
        /// The <see cref="Variant"/>.
        /// </returns>
        private static Variant GetVariantValue(ISnapshot snapshot, ItemDescriptionV2 itemDescription, ISimulation simulation)
        {
            if (simulation != null)
            {
                IVariableInstance simObject = GetVariableInstance(itemDescription, simulation);

                if (simObject != null)
                {
                    VariableType variableType = GetVariableTypeObject(itemDescription, simObject);

                    double value = GetValue(simObject, simulation, snapshot, itemDescription, variableType);

                    // NaN marks the absence of data and is never stored, so the last reported
                    // value stays in LastObjectValue.
                    if (!Double.IsNaN(value))
                    {
                        return VariantComparer.IsLastValueChanged(itemDescription, value) ? VariantFactory.MakeVariantValue(value) : null;
                    }

                    return null;

                }

                return null;
            }

            return null;
        }

        private static IVariableInstance GetVariableInstance(ItemDescriptionV2 itemDescription, ISimulation simulation)
        {
            return simulation.MainFlowsheet.FindVariable(itemDescription.ObjectName);
        }

        private static double GetValue(IVariableInstance simObject, ISimulation simulation, ISnapshot snapshot, ItemDescriptionV2 itemDescription, VariableType variableType)
        {

            double value = GetValue(simObject, simulation, snapshot, itemDescription);
            // Without a UnitQualifier or a known VariableType, the value stays in the variable's
            // internal unit. When converting, simObject.InternalUnit is the source unit and the
            // simulation name comes from ObjectFullKeyName's FirstName.
            if (!string.IsNullOrEmpty(itemDescription.UnitQualifier) && variableType != null)
            {
                value = UomHelper.GetConvertedValue(itemDescription.UnitQualifier, simObject.InternalUnit, value, variableType, simName: itemDescription.ObjectFullKeyName?.FirstName);
            }
            return value;
        }

        private static string GetNameString(string objectPath, StringBuilder nameKeyStringBuilder)
        {
            // Colons in the path become dots and one trailing dot is dropped, so an empty path
            // leaves "N:S.F".
            objectPath = objectPath.Replace(':', '.');
            nameKeyStringBuilder.Append(objectPath);
            string name = nameKeyStringBuilder.ToString();
            if (StringUtilities.EndsWith(name, '.'))
            {
                name = name.Substring(0, name.Length - 1);
            }

            return name;

        }
        private static double GetValue(IVariableInstance simObject, ISimulation simulation, ISnapshot snapshot, ItemDescriptionV2 itemDescription)
        {
            // The snapshot is identified by its ObjectId; if no sample collection exists for it,
            // the result is NaN.
            if (!simulation.SimulationDynamic.HistorySampleDataCollections.ContainsSnapshot(snapshot.ObjectId))
            {
                return Double.NaN;
            }

            SampleDataCollection dataCollection = simulation.SimulationDynamic.GetSampleDataCollection(snapshot.ObjectId) as SampleDataCollection;

            string fullName = GetFullName(itemDescription);

            return GetValue(itemDescription, dataCollection, fullName, simulation);
        }

        private static double GetValue(ItemDescriptionV2 itemDescription, SampleDataCollection dataCollection, string fullName, ISimulation simulation)
        {
            // A name absent from PointData is mapped through HistoryConnectedVariableUtils; a
            // negative observer index means there is no mapping and gives NaN.
            if (!dataCollection.PointData.ContainsKey(fullName))
            {
                fullName = HistoryConnectedVariableUtils.GetVariableName(fullName, simulation, out int observerIndex);

                if (observerIndex < 0)
                {
                    return Double.NaN;
                }
            }

            // An exact sample at TimeValue is used as is; otherwise InterpolationHelper computes a
            // value from the collection.
            if (!dataCollection.PointData.GetValue(fullName).TryGetValue(itemDescription.TimeValue, out double value))
            {
                return InterpolationHelper.GetInterpolatedValue(fullName, itemDescription.TimeValue, dataCollection);
            }

            return value;

        }

        private static string GetFullName(ItemDescriptionV2 itemDescription)
        {
            string fullName = itemDescription.ObjectFullName;
            if (!string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                // Example: "P1.Flow" with element "In" becomes "P1.Flow[In]", the name then looked
                // up in PointData.
                fullName = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", itemDescription.ObjectFullName, itemDescription.ArrayElementName);
            }

            return fullName;
        }

        private static VariableType GetVariableTypeObject(ItemDescriptionV2 itemDescription, IVariableInstance simObject)
        {
            // The strategy registered for the variable's ItemType supplies the object type. When
            // that strategy is null, an ObjectType already on the item description is kept.
            IVariantStrategyV2<ISimObject> variinantStrategy = SimulationSourceV2.SupportedVariantStrategies[simObject.ItemType];
            if (variinantStrategy != null)
            {
                itemDescription.ObjectType = variinantStrategy.GetObjectType(simObject);
            }

            VariableType variableType = null;
            if (!string.IsNullOrEmpty(itemDescription.ObjectType))
            {
                // An empty ObjectType gives a null VariableType, which later skips unit
                // conversion.
                variableType = SystemVariableTypes.GetVariableTypeObject(itemDescription.ObjectType);
            }

            return variableType;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Every history item reports this same constant type.
            return "History";
        }
  }
}
