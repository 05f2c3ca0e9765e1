/*
 * Tracks, per variable and per array element, whether that element is flagged in error, and
 * reports each flag change to a parent callback. State lives in one lazily created dictionary from
 * variable index to a list of booleans, one per element. Queries never create the dictionary, so a
 * model with no errors allocates nothing. PropagateVariableError sets or clears one element,
 * ResetVariableError clears a whole variable, and the index-shift method renumbers entries after a
 * variable is removed. A variable's entry exists only while at least one of its elements is
 * flagged, because clearing the last flag removes the entry.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewCode
{
    public class ErrorBadgeSvc : IErrorBadgeSvc
    {
        /// <summary>
        /// Unused here; derived classes read it to reach the model tree and its error callback.
        /// </summary>
        protected readonly ModelKernel owner;
        /// <summary>
        /// Created on first access to Value. Every read path checks IsValueCreated first so that it
        /// never builds the dictionary.
        /// </summary>
        protected readonly Lazy<Dictionary<int, List<bool>>> variablesWithError
            = new Lazy<Dictionary<int, List<bool>>>();

        public ErrorBadgeSvc(ModelKernel owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// True when any element of the variable is flagged. An unknown index or an uncreated
        /// dictionary gives false.
        /// </summary>
        protected bool IsVariableInError(int varIndex)
        {
            return variablesWithError.IsValueCreated
                   && variablesWithError.Value.TryGetValue(varIndex, out var hasInputErrors)
                   && hasInputErrors.Exists(e => e);
        }

        /// <summary>
        /// Returns false for an unknown variable or for an arrayIndex past the stored list, since
        /// elements beyond the list were never flagged.
        /// </summary>
        public bool IsVariableElementInError(int varIndex, int arrayIndex)
        {
            if (!variablesWithError.IsValueCreated || !variablesWithError.Value.TryGetValue(varIndex, out var hasInputErrors) || arrayIndex >= hasInputErrors.Count)
            {
                return false;
            }

            return hasInputErrors[arrayIndex];
        }

        /// <summary>
        /// Clears every flag of the variable and bumps its Revision so that observers see the
        /// change. Nothing happens if the variable has no entry.
        /// </summary>
        public void ResetVariableError(ref Variable variable, Action<bool> childErrorChanged)
        {
            if (variablesWithError.IsValueCreated && variablesWithError.Value.TryGetValue(variable.Index, out var hasInputErrors))
            {
                // propagate error to parent
                foreach (var he in hasInputErrors.Where(a => a))
                {
                    // Sends one false for each element still flagged. This matches the single true
                    // that PropagateVariableError sent when the element became flagged, so a
                    // listener that counts errors returns to zero.
                    childErrorChanged(false);
                }

                variablesWithError.Value.Remove(variable.Index);
                variable.Revision++;
            }
        }

        /// <summary>
        /// Sets one element's flag and calls childErrorChanged only when the flag actually changes,
        /// so repeated identical calls send nothing.
        /// </summary>
        public void PropagateVariableError(bool hasError, ref Variable variable, int varIndex, int arrayIndex, Action<bool> childErrorChanged)
        {
            // Clearing an error when nothing was ever recorded needs no work, and returning here
            // keeps the dictionary from being created.
            if (!variablesWithError.IsValueCreated && !hasError) return;

            if (!variablesWithError.Value.TryGetValue(varIndex, out var hasInputErrors))
            {
                // With no entry there is nothing to clear, so an entry is only created when an
                // error is being set.
                if (!hasError) return;

                var size = variable.ArraySize;

                // ArraySize -1 marks a non-array variable, which gets a single slot at index 0.
                if (size == -1)
                {
                    size = 1;
                }

                hasInputErrors = new List<bool>(size);

                for (var j = 0; j < size; j++)
                {
                    hasInputErrors.Add(false);
                }

                variablesWithError.Value.Add(varIndex, hasInputErrors);
            }

            while (hasInputErrors.Count <= arrayIndex)
            {
                // An element past the list end is reached by padding the list with false up to
                // arrayIndex.
                hasInputErrors.Add(false);
            }

            if (hasError != hasInputErrors[arrayIndex])
            {
                hasInputErrors[arrayIndex] = hasError;
                childErrorChanged(hasError);

                // remove variable that has no error
                if (!hasError)
                {
                    // Drops the entry once no element is flagged, which keeps the invariant that
                    // an entry means at least one error.
                    if (!hasInputErrors.Exists(a => a))
                    {
                        variablesWithError.Value.Remove(varIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Keys above varIndex move down by one; for example keys {2, 5, 6} with varIndex 3 become
        /// {2, 4, 5}. Any entry for varIndex itself must already be gone, or Add fails on a
        /// duplicate key.
        /// </summary>
        public void UpdateVariableIndexesInErrorCollectionWhenVariableIsRemoved(int varIndex)
        {
            if (variablesWithError.IsValueCreated)
            {
                var astVarsIdx = variablesWithError.Value.Where(a => a.Key > varIndex).Select(a => a.Key).ToList();
                // Moves in ascending order so each target key is already free. Moving 6 to 5
                // before 5 to 4 would collide.
                foreach (var key in astVarsIdx.OrderBy(i => i))
                {
                    var val = variablesWithError.Value[key];
                    variablesWithError.Value.Remove(key);
                    variablesWithError.Value.Add(key - 1, val);
                }
            }
        }
    }
}
