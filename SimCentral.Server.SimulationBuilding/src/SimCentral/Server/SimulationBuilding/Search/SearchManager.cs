/*
 * Keeps a set of text and specification filters and, on each requery, walks every parameter and
 * variable of the main flowsheet, taking array members one element at a time. It first clears the
 * elevated-reference container, then tests each candidate against the filters and passes up to
 * maxResult matches to VisitForAdd. UpdateQuery stores the filters and requeries at once.
 * SuggestQuery arms a one-shot timer, so a burst of calls leads to a single requery after
 * minimumInterval milliseconds. A lock serializes requeries from the caller's thread and the
 * timer's thread, and each requery ends by incrementing the flowsheet's Revision.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
using System.Timers;
using MoreLinq;

namespace SimCentral.Server.SimulationBuilding.Search
{
    public class SearchManager : ISearchManager
    {
        private readonly ISimulation simulation;
        /// <summary>
        /// Taken from the main flowsheet once, at construction; it is cleared at the start of every
        /// requery.
        /// </summary>
        private readonly SimObjectDictionary<IElevatedReference> searchContainer;
        private readonly Timer timer;
        private readonly int maxResult;
        private readonly int minimumInterval;
        /// <summary>
        /// Guards ReQuery, which can run on a caller's thread through UpdateQuery and on a
        /// thread-pool thread when the timer elapses.
        /// </summary>
        private readonly object queryLock = new object();

        /// <summary>
        /// Both limits must be at least 1. maxResult caps the matches per requery, and
        /// minimumInterval is the delay in milliseconds used by SuggestQuery.
        /// </summary>
        public SearchManager(ISimulation simulation, int maxResult = 300, int minimumInterval = 100)
        {
            simulation.ThrowIfNullArgument(nameof(simulation));
            if (maxResult < 1)
                throw new ArgumentOutOfRangeException(nameof(maxResult));
            if (minimumInterval < 1)
                throw new ArgumentOutOfRangeException(nameof(minimumInterval));

            this.simulation = simulation;
            this.maxResult = maxResult;
            this.minimumInterval = minimumInterval;
            searchContainer = ((ISimulationInternal)simulation).MainIFlowsheet.GetElevatedReferenceContainer();
            timer = new Timer(minimumInterval);
            timer.Elapsed += (_, _) => ReQuery();
            // With AutoReset off, the timer fires once per arming, so ReQuery runs only after a
            // SuggestQuery call and never periodically.
            timer.AutoReset = false;
        }


        public string NameMatch { get; private set; }
        public string ModelMatch { get; private set; }
        public string ModelTypeMatch { get; private set; }
        public string TypeMatch { get; private set; }
        public SpecMatch? SpecMatch { get; private set; }

        /// <summary>
        /// A null or empty string, or a null specMatch, turns that filter off.
        /// </summary>
        public void UpdateQuery(string nameMatch, string modelMatch, string modelTypeMatch, string typeMatch, SpecMatch? specMatch)
        {
            NameMatch = nameMatch;
            ModelMatch = modelMatch;
            ModelTypeMatch = modelTypeMatch;
            TypeMatch = typeMatch;
            SpecMatch = specMatch;

            ReQuery();
        }

        public void ReQuery()
        {
            lock (queryLock)
            {
                searchContainer.Clear();
                // When none of these four filters is set, no candidate is searched and the
                // container stays empty; the revision is still incremented.
                if (!string.IsNullOrEmpty(NameMatch) || 
                    !string.IsNullOrEmpty(ModelMatch) || 
                    !string.IsNullOrEmpty(TypeMatch) || 
                    SpecMatch.HasValue)
                {
                    var candidates = from current in EnumerateParameterInstance().Concat(EnumerateVariableInstance()) 
                                     where MatchQuery(current)
                                     select current;

                    // Take stops the lazy walk at the maxResult-th match, for example the 300th by
                    // default. Because parameters come first in the Concat, parameter matches fill
                    // the cap before any variable is reached.
                    candidates.Take(maxResult)
                        .ForEach(VisitForAdd);
                }

                ((ISimObject)((ISimulationInternal)simulation).MainIFlowsheet).Revision++;
            }
        }

        /// <summary>
        /// Setting Interval on an already enabled System.Timers.Timer restarts its countdown. Calls
        /// closer together than minimumInterval therefore keep postponing the single requery until
        /// the calls pause.
        /// </summary>
        public void SuggestQuery()
        {
            timer.Enabled = true;
            timer.Interval= minimumInterval;
        }

        private void VisitForAdd((IGroupable group, int index) current)
        {
        }

        /// <summary>
        /// The filters combine with AND, and an empty filter passes everything.
        /// </summary>
        private bool MatchQuery((IGroupable group, int index) current)
        {
            // Name and model tests are case-insensitive substring matches on the group's name and
            // its owner's name. The model-type test needs an owner that is an IModelInstance whose
            // primary key's LastName contains the text; a missing key or name yields -1 and fails.
            if(string.IsNullOrEmpty(NameMatch) || current.group.Name.Contains(NameMatch, StringComparison.InvariantCultureIgnoreCase))
                if (string.IsNullOrEmpty(ModelMatch) || current.group.Owner.Name.Contains(ModelMatch, StringComparison.InvariantCultureIgnoreCase))
                    if (string.IsNullOrEmpty(ModelTypeMatch) || current.group.Owner is IModelInstance modelType && (modelType.ModelTypePrimaryKey?.LastName?.IndexOf(ModelTypeMatch, StringComparison.InvariantCultureIgnoreCase) ?? -1) >= 0)
                        if (checkTypeMatch())
                            if (checkSpecMatch())
                                return true;

            return false;

            // The variable's VarType is tried first, and the parameter's ParameterType only if
            // that doesn't match. A group that is neither kind therefore fails a set type filter.
            bool checkTypeMatch()
            {
                if (!string.IsNullOrEmpty(TypeMatch))
                {
                    if ((current.group as IVariableInstance)?.VarType.Contains(TypeMatch, StringComparison.InvariantCultureIgnoreCase) != true)
                        return (current.group as IParameterInstance)?.ParameterType.Contains(TypeMatch, StringComparison.InvariantCultureIgnoreCase) == true;
                }

                return true;
            }

            // Once a spec filter is set, only variables can pass: parameters, and any SpecMatch
            // value outside the three cases, return false.
            bool checkSpecMatch()
            {
                if (SpecMatch != null)
                {
                    if (current.group is IVariableInstance variable)
                    {
                        switch (SpecMatch)
                        {
                            case Search.SpecMatch.Calculated:
                                return !variable.IsSpecified;
                            case Search.SpecMatch.Changed:
                                return variable.IsSpecifiedOverridden;
                            case Search.SpecMatch.Specified:
                                return variable.IsSpecified;
                        }
                    }

                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Yields one tuple per scalar, with index -1, and one per array element, carrying that
        /// element's Index.
        /// </summary>
        private IEnumerable<(IGroupable group, int index)> EnumerateParameterInstance()
        {
            foreach (var param in ((ISimulationInternal)simulation).MainIFlowsheet.ParametersRecursive)
            {
                if(param.IsScalar)
                    yield return (param, -1);
                else
                {
                    foreach (var index in param.ArrayElements)
                    {
                        yield return (param, index.Index);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as the parameter walk, but takes element indices from the
        /// variable's data collection.
        /// </summary>
        private IEnumerable<(IGroupable group, int index)> EnumerateVariableInstance()
        {
            foreach (var variable in ((ISimulationInternal)simulation).MainIFlowsheet.VariablesRecursive)
            {
                if (variable.IsScalar)
                    yield return (variable, -1);
                else
                {
                    foreach (var index in variable.GetVariableDataCollection)
                    {
                        yield return (variable, index.Index);
                    }
                }
            }
        }
    }
}
