/*
 * A graph of RelativeKey values where most operations first reduce a key to its leaf form. Adding,
 * containment checks, vertex removal and base propagation all use that leaf form, so keys with the
 * same owner or parent and the same last name share one vertex. Edge removal instead looks up the
 * stored vertices. Value propagation walks depth-first from a start key and writes a value or
 * set-by-user flag into each reached vertex's parameter. Value propagation also collects the
 * parent models of parameters that actually changed.
 */
using Ixvoto.Math.Graph;
using Ixvoto.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Collections;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public class RelativeKeyGraph : Graph<RelativeKey>
    {
        /// <summary>
        /// The leaf key pairs the SimObject's Owner, or the key's own Parent when there is no
        /// SimObject, with only the last name of NameKey; so a key whose SimObject is owned by M
        /// becomes (M, [last name]).
        /// </summary>
        public static RelativeKey GetLeafRelativeKey(RelativeKey relativeKey)
        {
            return new RelativeKey(relativeKey.SimObject != null ? relativeKey.SimObject.Owner : relativeKey.Parent, new[] { relativeKey.NameKey.LastName });
        }

        public override void AddDirectedEdgeByValue(RelativeKey fromValue, RelativeKey toValue)
        {
            // Edges are silently skipped unless both ends carry a SimObject.
            if (fromValue.SimObject != null && toValue.SimObject != null)
            {
                var start = GetLeafRelativeKey(fromValue);
                var end = GetLeafRelativeKey(toValue);
                base.AddDirectedEdgeByValue(start, end);
            }
        }

        public override void AddVertexIfNotFound(IVertex<RelativeKey> vertex)
        {
            var leafRelativeKey = GetLeafRelativeKey(vertex.Value);
            // A fresh vertex wrapping the leaf key is passed on, not the caller's vertex object.
            base.AddVertexIfNotFound(new Vertex<RelativeKey>(leafRelativeKey));
        }

        public override bool ContainsValue(RelativeKey value)
        {
            var leafRelativeKey = GetLeafRelativeKey(value);
            return base.ContainsValue(leafRelativeKey);
        }

        public override void RemoveDirectedEdgeByValue(RelativeKey valueA, RelativeKey valueB)
        {
            if (valueA == null || valueB == null) return;
            // Looks up the stored vertex for the leaf key, so a key with no vertex
            // gives null.
            var start = FindExistingLeafKey(valueA);
            var end = FindExistingLeafKey(valueB);
            // Either key may be null here when no stored vertex matched.
            base.RemoveDirectedEdgeByValue(start, end);
        }

        private RelativeKey FindExistingLeafKey(RelativeKey input)
        {
            // Using the found vertex's Value hands the base class the stored key instance, not the
            // freshly built leaf key.
            var existingVertex = Find(GetLeafRelativeKey(input));
            return existingVertex?.Value;
        }

        public override void RemoveVertexByValue(RelativeKey value)
        {
            var leafRelativeKey = GetLeafRelativeKey(value);
            base.RemoveVertexByValue(leafRelativeKey);
        }

        public virtual void SetValuePropagate(RelativeKey start, Object value, Boolean isDefaultValue)
        {
            // The changed-model collection is local and dropped; callers that need it call
            // UpdateParameterGraph directly.
            SimObjectCollection changedModels = new SimObjectCollection();
            UpdateParameterGraph(start, value, isDefaultValue, changedModels);
        }

        public void SetByUserPropagate(RelativeKey start, Boolean value)
        {
            UpdateParameterGraphForSetByUser(start, value);
        }

        public void UpdateParameterGraph(RelativeKey start, Object value, Boolean isDefaultValue, SimObjectCollection changedModels)
        {
            // Unlike the overrides, start is passed as given, not reduced to a leaf key.
            IEnumerable<IVertex<RelativeKey>> traverser = DepthFirstTraversal(start);
            Action<IVertex<RelativeKey>> updateAction = delegate(IVertex<RelativeKey> vertex)
            {
                RelativeKey relKey = vertex.Value;
                if (UpdateParameter(relKey.SimObject as IParameter, value, isDefaultValue))
                {
                    // The cast yields null when Parent is not an LmModelBase.
                    changedModels.Add(relKey.Parent as LmModelBase);
                }
            };
            // ToArray forces the lazy enumeration so the action actually runs on every visited
            // vertex.
            traverser.DoForEach(updateAction).ToArray();
        }

        private void UpdateParameterGraphForSetByUser(RelativeKey start, Boolean value)
        {
            IEnumerable<IVertex<RelativeKey>> traverser = DepthFirstTraversal(start);
            Action<IVertex<RelativeKey>> updateAction = delegate(IVertex<RelativeKey> vertex)
            {
                UpdateParameterSetByUser(vertex.Value.SimObject as IParameter, value);
            };
            traverser.DoForEach(updateAction).ToArray();
        }

        /// <summary>
        /// Returns true only when a write happened. A null parameter gives false. Instance values
        /// are compared on InstanceValue but written through InstanceValueSimple.
        /// </summary>
        private static Boolean UpdateParameter(IParameter parameter, Object value, Boolean isDefaultValue)
        {
            if (parameter == null) return false;
            if (isDefaultValue)
            {
                if (!Equals(parameter.DefaultValue, value))
                {
                    parameter.DefaultValue = value;
                    return true;
                }
                return false;
            }

            if (!Equals(parameter.InstanceValue, value))
            {
                parameter.InstanceValueSimple = value;
                return true;
            }
            return false;
        }

        private static void UpdateParameterSetByUser(IParameter parameter, Boolean value)
        {
            // Vertices whose SimObject is not an IParameter are skipped.
            if (parameter == null) return;
            parameter.IsSetByUser = value;
        }

        public override void SetValuePropagate(IVertex<RelativeKey> start, RelativeKey value)
        {
            // Both keys are reduced to leaf form so they match the vertices stored by the other
            // overrides.
            var normalizredStart = GetLeafRelativeKey(start.Value);
            var normalizedValue = GetLeafRelativeKey(value);
            base.SetValuePropagate(new Vertex<RelativeKey>(normalizredStart), normalizedValue);
        }
    }
}
