namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using Ixvoto.Utilities;

    /// <summary>
    /// Used to query the Simulation trend time stamps and their respective values.
    /// </summary>
    public abstract class VariantFromVariableValueTimeStampStrategyBaseV2 : TrendStrategyBaseV2
    {
        /// <summary>
        /// This method calculates the Variant of given Tag.
        /// </summary>
        /// <param name="simObject">The trend to be read.</param>
        /// <param name="itemDescription">The description of Item.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>
        /// The variant data type of the corresponding type as defined in IData.
        /// </returns>
        public override Variant GetVariant(Trend simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                return null;
            }

            var variableNames = new List<string>();
            var dataPointObjectLookUp = new Dictionary<string, TrendTimeSeries>();

            // The names list and the lookup are filled from the same series in the same order, and
            // the subclass uses that list to query history.
            GetTimeSeriesDetails(simObject, variableNames, dataPointObjectLookUp);

            // The trend's top object is expected to be the simulation; any other type throws an
            // invalid cast.
            var sim = (ISimulation)simObject.TopObject;

            var tuple = this.CollectDataPoints(itemDescription, sim, simObject, variableNames);
            var dataCollection = tuple.Item1;
            // The ids must be pushed after the data is collected, so each id ends up on top of its
            // series' value stack.
            PushObjectIdToValueStack(dataCollection, tuple, dataPointObjectLookUp);
            return GetVariant(dataCollection);
        }

        /// <summary>
        /// Method to get details of the Referencing tags.
        /// </summary>
        /// <param name="itemDescription">The input item description</param>
        /// <param name="sim">The sim from which the referencing tag data will be extracted</param>
        /// <param name="trend">The trend on which the processing is currently happening</param>
        /// <param name="variableNames">The variable names to be queried.</param>
        /// <returns>The trend timestamp and their associated values.</returns>
        protected abstract Tuple<List<Stack<double>>, List<string>> CollectDataPoints(ItemDescriptionV2 itemDescription, ISimulation sim, Trend trend, List<string> variableNames);

        /// <summary>
        /// Pushes the ObjectId of Dependent Objects to Stack
        /// </summary>
        /// <param name="dataCollection">the stack Collection.</param>
        /// <param name="tuple">the tuple</param>
        /// <param name="dict">the dictionary</param>
        private static void PushObjectIdToValueStack(IReadOnlyList<Stack<double>> dataCollection, Tuple<List<Stack<double>>, List<string>> tuple, IReadOnlyDictionary<string, TrendTimeSeries> dict)
        {
            if (dataCollection != null)
            {
                for (var i = 0; i < tuple.Item2.Count; i++)
                {
                    // Stack 0 is kept for the point count, so the series for name i sits at index
                    // i + 1. Each returned name must exist in the lookup, or this throws.
                    dataCollection[i + 1].Push(dict[tuple.Item2[i]].ObjectId);
                }

                // The count is taken before it is pushed, so it does not include itself.
                dataCollection[0].Push(dataCollection[0].Count);
            }
        }

        /// <summary>
        /// Method to get the Time series details.
        /// </summary>
        /// <param name="trend">The input trend.</param>
        /// <param name="variableNames">The variables used in the tag.</param>
        /// <param name="dict">the dictionary</param>
        private static void GetTimeSeriesDetails(Trend trend, ICollection<string> variableNames, IDictionary<string, TrendTimeSeries> dict)
        {
            foreach (var item in trend.TrendTimeSeriesCollection)
            {
                var key = item.CachedReferenceName;
                variableNames.Add(key);
                // A repeated reference name is added to the list twice, but the lookup keeps only
                // the last series with that name.
                dict[key] = item;
            }
        }

        /// <summary>
        /// Method to get the Variant value.
        /// </summary>
        /// <param name="value">Input data collection.</param>
        /// <returns>Variant value</returns>
        private static Variant GetVariant(List<Stack<double>> value)
        {
            if (value != null && value.Count > 0)
            {
                return VariantFactory.MakeVariantValue(ObjectSerializerDeserializer.GetBytes(value));
            }

            // A missing or empty collection is still sent, as an empty byte array, so a trend with
            // no points does not give null.
            return VariantFactory.MakeVariantValue(new byte[0]);
        }
    }
}
