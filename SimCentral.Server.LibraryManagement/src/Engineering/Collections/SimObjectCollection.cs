/*
 * Holds library models in four depth-keyed lists of handle-keyed dictionaries and hands them back
 * one at a time in a fixed category order. Add files each model by its implementation kind and
 * depth. Each Remove method drains its list from the lowest depth, or from the highest for bottom
 * models. The two composite methods chain these with ?? so the first non-empty category supplies
 * the result. Count sums the entries across all four lists.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Collections
{
    public class SimObjectCollection
    {
        /// <summary>
        /// Each list maps a depth to the objects at that depth, and SortedList keeps depths
        /// ascending, so First is the shallowest bucket and Last the deepest. A bucket is dropped
        /// when its last item is taken, so no list keeps an empty dictionary, and First and Last
        /// below never meet one.
        /// </summary>
        private readonly SortedList<int, Dictionary<HandleKey, LmModelBase>> types = new SortedList<int, Dictionary<HandleKey, LmModelBase>>();
        private readonly SortedList<int, Dictionary<HandleKey, LmModelBase>> flowsheets = new SortedList<int, Dictionary<HandleKey, LmModelBase>>();
        private readonly SortedList<int, Dictionary<HandleKey, LmModelBase>> connectors = new SortedList<int, Dictionary<HandleKey, LmModelBase>>();
        private readonly SortedList<int, Dictionary<HandleKey, LmModelBase>> models = new SortedList<int, Dictionary<HandleKey, LmModelBase>>();

        public int Count => types.Values.Sum(set => set.Count) +
                            flowsheets.Values.Sum(set => set.Count) +
                            connectors.Values.Sum(set => set.Count) +
                            models.Values.Sum(set => set.Count);

        /// <summary>
        /// As written every model gets depth 0, so all entries of one category share a single
        /// bucket.
        /// </summary>
        public static int FlattenDepth(LmModelBase model)
        {
            return 0;
        }

        public void Add(LmModelBase model)
        {
            if (model == null) return;

            var depth = FlattenDepth(model);

            // ExternalType, SimObject and Solver go to types, and every other implementation kind
            // goes to models. Keying by HandleKey means that adding a model whose key is already
            // present replaces the stored one instead of adding a second entry.
            if (model.Implementation is LmModelImplementationType.ExternalType or LmModelImplementationType.SimObject or LmModelImplementationType.Solver)
            {
                if (!types.TryGetValue(depth, out Dictionary<HandleKey, LmModelBase> set))
                {
                    set = new Dictionary<HandleKey, LmModelBase>();
                    types.Add(depth, set);
                }
                set[model.HandleKey()] = model;
            }
            else
            {
                if (!models.TryGetValue(depth, out Dictionary<HandleKey, LmModelBase> set))
                {
                    set = new Dictionary<HandleKey, LmModelBase>();
                    models.Add(depth, set);
                }
                set[model.HandleKey()] = model;
            }
        }

        /// <summary>
        /// Types come out first, then models from the deepest bucket, then connectors, then
        /// flowsheets. The result is null once all four lists are empty.
        /// </summary>
        public LmModelBase RemoveBottomObject() => RemoveType() ?? RemoveBottomModel() ?? RemoveConnector() ?? RemoveFlowsheet();

        /// <summary>
        /// Same chain, but flowsheets come before models, and models are taken from the shallowest
        /// bucket.
        /// </summary>
        public LmModelBase RemoveTopObject() => RemoveType() ?? RemoveFlowsheet() ?? RemoveTopModel() ?? RemoveConnector();

        public LmModelBase RemoveType()
        {
            if (types.Count == 0) return null;
            KeyValuePair<int, Dictionary<HandleKey, LmModelBase>> lowest = types.First();
            // The bucket leaves the list before its item is removed, but lowest still refers to
            // it, so the lines below still work. Example: if bucket 0 holds one type, it is
            // dropped here, its single entry is returned, and types.Count falls to 0.
            if (lowest.Value.Count <= 1) types.RemoveAt(0);
            KeyValuePair<HandleKey, LmModelBase> item = lowest.Value.First();
            lowest.Value.Remove(item.Key);
            return item.Value;
        }

        public LmModelBase RemoveFlowsheet()
        {
            if (flowsheets.Count == 0) return null;
            KeyValuePair<int, Dictionary<HandleKey, LmModelBase>> lowest = flowsheets.First();
            if (lowest.Value.Count <= 1) flowsheets.RemoveAt(0);
            KeyValuePair<HandleKey, LmModelBase> item = lowest.Value.First();
            lowest.Value.Remove(item.Key);
            return item.Value;
        }

        public LmModelBase RemoveConnector()
        {
            if (connectors.Count == 0) return null;
            KeyValuePair<int, Dictionary<HandleKey, LmModelBase>> lowest = connectors.First();
            if (lowest.Value.Count <= 1) connectors.RemoveAt(0);
            KeyValuePair<HandleKey, LmModelBase> item = lowest.Value.First();
            lowest.Value.Remove(item.Key);
            return item.Value;
        }

        public LmModelBase RemoveTopModel()
        {
            if (models.Count == 0) return null;
            KeyValuePair<int, Dictionary<HandleKey, LmModelBase>> lowest = models.First();
            if (lowest.Value.Count <= 1) models.RemoveAt(0);
            KeyValuePair<HandleKey, LmModelBase> item = lowest.Value.First();
            lowest.Value.Remove(item.Key);
            return item.Value;
        }

        public LmModelBase RemoveBottomModel()
        {
            if (models.Count == 0) return null;
            KeyValuePair<int, Dictionary<HandleKey, LmModelBase>> lowest = models.Last();
            // Mirrors RemoveTopModel from the deep end: Last picks the highest depth, and Last on
            // the dictionary takes the final entry it enumerates.
            if (lowest.Value.Count <= 1) models.RemoveAt(models.Count - 1);
            KeyValuePair<HandleKey, LmModelBase> item = lowest.Value.Last();
            lowest.Value.Remove(item.Key);
            return item.Value;
        }
    }
}
