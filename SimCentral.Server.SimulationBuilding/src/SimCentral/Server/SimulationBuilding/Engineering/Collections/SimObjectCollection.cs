using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Collections
{
    /// <summary>
    /// This class provides collection behavior for process units that depends on their hierarchical 
    /// structures. It's recommended that for all collection a hierarchical behavior should always be
    /// the case. This allows for the collection to have a proper behavior during the model hierarchical visitation
    /// sequence.
    /// 
    /// Internal data are models and flows.
    /// 
    /// This class will have all groupby methods that are going to be used elsewhere in the system.
    /// 
    /// For maximal performance, the collection classes should be implemented independently.
    /// 
    /// At this moment, this class is somewhat outdated and is kept for cases that a list of model objects
    /// suffices. However, further progress in the implementation of proper simulation model hierarchy is expected 
    /// to my direction differently from this class. Dont' remove it unless need permitting.      
    /// </summary>
    [Obsolete("SimObjectCollection is deprecated in perf")]
    public class SimObjectCollection
    {
        /// <summary>
        /// Readable FLATTENED names for the generated equations of the whole collection. 
        /// </summary>
        /// <returns>string</returns>
        public string ToListString()
        {
            if (types.Count > 0)
            {
                return null;
            }

            // Groups are joined in a fixed order: types, flowsheets, connectors, then ordinary
            // models, with ", " only between groups that are not empty.
            var listOfModels = "";

            // Within a group, names follow the ascending depth order of the sorted buckets.
            var modelNames = types.SelectMany(t => t.Value.Values).Select(e => e.FlattenName()).ToArray();
            if (modelNames.Length > 0)
            {
                listOfModels += string.Join(", ", modelNames);
            }

            modelNames = flowsheets.SelectMany(t => t.Value.Values).Select(e => e.FlattenName()).ToArray();
            if (modelNames.Length > 0)
            {
                if (listOfModels.Length > 0)
                {
                    listOfModels += ", ";
                }
                listOfModels += string.Join(", ", modelNames);
            }

            modelNames = connectors.SelectMany(t => t.Value.Values).Select(e => e.FlattenName()).ToArray();
            if (modelNames.Length > 0)
            {
                if (listOfModels.Length > 0)
                {
                    listOfModels += ", ";
                }
                listOfModels += string.Join(", ", modelNames);
            }

            modelNames = models.SelectMany(t => t.Value.Values).Select(e => e.FlattenName()).ToArray();
            if (modelNames.Length > 0)
            {
                if (listOfModels.Length > 0)
                {
                    listOfModels += ", ";
                }
                listOfModels += string.Join(", ", modelNames);
            }

            return listOfModels;
        }

        /// <summary>
        /// Total Count = Flows + Models that are inside.
        /// </summary>
        public int Count =>
            types.Values.Sum(set => set.Count) +
            flowsheets.Values.Sum(set => set.Count) +
            connectors.Values.Sum(set => set.Count) +
            models.Values.Sum(set => set.Count);


        /// <summary>
        /// This function returns the APPARENT hierarchical depth of the model relative to its parent lineage.
        /// It incorprorates leaves according to real model structure....i.e. LEAF INCLUDED.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>APPARENT MODEL DEPTH RELATIVE TO ITS LINEAGE</returns>
        public static int FlattenDepth(ModelBase model)
        {
            // Types, real ports and unexecutable models have no depth of their own, so a null
            // model and all three kinds sit at level 0.
            if (model == null || model.Implementation == ModelImplementationType.Type ||
                model.Implementation == ModelImplementationType.RealPort ||
                model.Implementation == ModelImplementationType.Unexecutable)
            {
                return 0;
            }
            var level = model.PrimaryKey.OriginalLevels.Count;

            // Ordinary models count one level more than their key's lineage, so they sit below
            // flowsheets and connectors of the same lineage. For example, a key with 2 original
            // levels gives 3 for a model but 2 for a flowsheet or connector.
            if (!(model is PortConnector) && !(model is Flowsheet))
            {
                level = level + 1;
            }
            return level;

        }


        /// <summary>
        /// Add a model at correct hierarchical level. This does not recursively
        /// add child models.
        /// </summary>
        /// <param name="model"></param>
        public void Add(ModelBase model, int forcedDepthOffset = -1)
        {
            //WARNING: Don't use SimObject.Hierarchybase{ get } during an hierarchic addition, since it would
            //alter the L1 index in the ParentList

            if (model == null)
            {
                return;
            }

            // Only models that are not types, real ports or unexecutable get a level above 0, so
            // types always land in their bucket at the forced offset or at 0.
            int level = FlattenDepth(model);

            // With the default of -1 the depth is the flattened level itself. Any other offset
            // turns the order upside down, so deeper objects sort first. For example, an offset of
            // 5 puts level 2 at depth 3 and level 4 at depth 1.
            int depth = forcedDepthOffset == -1 ? level : forcedDepthOffset - level;

            Dictionary<HandleKey, ModelBase> set;

            // Each kind keeps its own depth-sorted buckets. The order of these checks matters: a
            // type, port or unexecutable flowsheet goes to the types buckets, not to the
            // flowsheets.
            if (model.Implementation == ModelImplementationType.Type ||
                model.Implementation == ModelImplementationType.RealPort ||
                model.Implementation == ModelImplementationType.Unexecutable)
            {
                if (!types.TryGetValue(depth, out set))
                {
                    set = new Dictionary<HandleKey, ModelBase>();
                    types.Add(depth, set);
                }
            }
            else
            {

                if (model is Flowsheet)
                {
                    if (!flowsheets.TryGetValue(depth, out set))
                    {
                        set = new Dictionary<HandleKey, ModelBase>();
                        flowsheets.Add(depth, set);
                    }

                }
                else if (model is PortConnector)
                {
                    if (!connectors.TryGetValue(depth, out set))
                    {
                        set = new Dictionary<HandleKey, ModelBase>();
                        connectors.Add(depth, set);
                    }

                }
                else
                {
                    if (!models.TryGetValue(depth, out set))
                    {
                        set = new Dictionary<HandleKey, ModelBase>();
                        models.Add(depth, set);
                    }
                }
            }
            // Add or update the key
            set[model.HandleKey()] = model;
        }


        public ModelBase RemoveBottomObject()
        {
            // Bottom-up order: all types first, then ordinary models from the largest depth down,
            // then connectors, and flowsheets last. Null only when every bucket is empty.
            return RemoveType() ?? RemoveBottomModel() ?? RemoveConnector() ?? RemoveFlowsheet();
        }

        public ModelBase RemoveTopObject()
        {
            // Top-down order: types first, then flowsheets before ordinary models taken from the
            // smallest depth, and connectors last.
            return RemoveType() ?? RemoveFlowsheet() ?? RemoveTopModel() ?? RemoveConnector();
        }

        public ModelBase RemoveTopModelOrConnector()
        {
            // Skips types and flowsheets, so these stay in the collection.
            return RemoveTopModel() ?? RemoveConnector();
        }

        /// <summary>
        /// Select and Remove one type.
        /// </summary>
        public ModelBase RemoveType()
        {
            if (types.Count == 0)
            {
                return null;
            }
            // SortedList keeps depths ascending, so the first entry holds the smallest depth.
            var selectedContainer = types.First();

            // The bucket is dropped from the list before its last item is taken out, so no empty
            // bucket stays behind. The local pair still holds the dictionary, so the removal below
            // still works on it.
            if (selectedContainer.Value.Count <= 1)
            {
                types.RemoveAt(0);
            }

            var mod = selectedContainer.Value.First();

            selectedContainer.Value.Remove(mod.Key);

            return mod.Value;

        }

        /// <summary>
        /// Select and Remove one flowsheet.
        /// </summary>
        public ModelBase RemoveFlowsheet()
        {
            if (flowsheets.Count == 0)
            {
                return null;
            }

            var selectedContainer = flowsheets.First();

            if (selectedContainer.Value.Count <= 1)
            {
                // Same as for types: drop the bucket while it holds its last flowsheet, then take
                // that flowsheet out of the held dictionary.
                flowsheets.RemoveAt(0);
            }

            var mod = selectedContainer.Value.First();

            selectedContainer.Value.Remove(mod.Key);

            return mod.Value;

        }

        public ModelBase RemoveConnector()
        {
            if (connectors.Count == 0)
            {
                return null;
            }

            var selectedContainer = connectors.First();

            if (selectedContainer.Value.Count <= 1)
            {
                // Same as for types: drop the bucket while it holds its last connector, then take
                // that connector out of the held dictionary.
                connectors.RemoveAt(0);
            }

            var mod = selectedContainer.Value.First();

            selectedContainer.Value.Remove(mod.Key);

            return mod.Value;

        }

        /// <summary>
        /// Select and Remove one model with minimum hierarchical depth (i.e. depth property, which means the first
        /// item of the collection).
        /// </summary>
        public ModelBase RemoveTopModel()
        {
            if (models.Count == 0)
            {
                return null;
            }

            var selectedContainer = models.First();

            if (selectedContainer.Value.Count <= 1)
            {
                // Same as for types: drop the bucket while it holds its last model, then take that
                // model out of the held dictionary.
                models.RemoveAt(0);
            }

            var mod = selectedContainer.Value.First();

            selectedContainer.Value.Remove(mod.Key);

            return mod.Value;

        }

        /// <summary>
        /// Select and Remove one model with maximum hierarchical depth (i.e. depth property, which means the last
        /// item of the collection).
        /// </summary>
        public ModelBase RemoveBottomModel()
        {
            if (models.Count == 0)
            {
                return null;
            }

            // The last entry holds the largest depth, so this takes the deepest bucket.
            var selectedContainer = models.Last();

            if (selectedContainer.Value.Count <= 1)
            {
                // The deepest bucket is the last index, so it is removed by position rather than
                // at 0.
                models.RemoveAt(models.Count - 1);
            }

            var mod = selectedContainer.Value.Last();

            selectedContainer.Value.Remove(mod.Key);

            return mod.Value;
        }

        // For efficiency, these object collections are not registered with a notifyChanged at the moment
        // The goal is to always make sure they are cleared before using them

        private readonly SortedList<int, Dictionary<HandleKey, ModelBase>> types = new SortedList<int, Dictionary<HandleKey, ModelBase>>();
        /// <summary>
        /// Keyed by depth. Within a depth, the key is the model's handle key, so adding the same
        /// handle again replaces the entry instead of adding a second one.
        /// </summary>
        private readonly SortedList<int, Dictionary<HandleKey, ModelBase>> flowsheets = new SortedList<int, Dictionary<HandleKey, ModelBase>>();
        private readonly SortedList<int, Dictionary<HandleKey, ModelBase>> connectors = new SortedList<int, Dictionary<HandleKey, ModelBase>>();
        private readonly SortedList<int, Dictionary<HandleKey, ModelBase>> models = new SortedList<int, Dictionary<HandleKey, ModelBase>>();
    }
}
