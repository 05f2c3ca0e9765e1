using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using Ixvoto.Math.Graph;
using System.Collections.Generic;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using System;
using System.Linq;
using System.Text;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables {
    /// <summary>
    /// A graph who's vertices are variable instances and where the edges between the vertices tell what variables are connected to one another and which ones are the parents and which ones are the children.
    /// Note! connecting a variable to itself i.e. having an edge pointing from a variable instance to the very same variable instance doesn't make any sense at all!!!
    /// </summary>
    [Obsolete("ConnectedVariablesGraph design is deprecated in perf, there is no replacement")]

    public class ConnectedVariablesGraph : Graph<IVariableInstance>, IConnectedVariablesGraph {

        /// <summary>
        /// Object for thread-safe disconnection of variables.
        /// </summary>
        private readonly object disconnectVarsLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="varInstance">a variable instance the connected variables graph will be constructed from.</param>
        public ConnectedVariablesGraph(IVariableInstance varInstance) {
            // The graph always starts with this single vertex, so HasConnectedVariables is false
            // until an edge adds a second one.
            var vertex = new VariableInstanceVertex(varInstance);
            AddVertex(vertex);
        }

        /// <summary>
        /// Used only by DisconnectVariables to hold the split-off half, which gets its vertices
        /// from AddVertices rather than from a seed variable.
        /// </summary>
        private ConnectedVariablesGraph() {
            // empty constructor
        }

        /// <summary>
        /// Adds vertex to this graph if it's not found
        /// </summary>
        /// <param name="vertex">the created vertex we want to add</param>
        public void AddVertexIfNotFound(IVariableInstance vertex) {
            var v = new VariableInstanceVertex(vertex);
            AddVertexIfNotFound(v);
        }

        /// <summary>
        /// Both ends are added first, so an edge can be made to a variable not yet in this graph;
        /// AddVertexIfNotFound keeps a repeated call from duplicating a vertex.
        /// </summary>
        public override void AddDirectedEdgeByValue(IVariableInstance fromValue, IVariableInstance toValue) {
            AddVertexIfNotFound(fromValue);

            AddVertexIfNotFound(toValue);

            // invoke base AddDirectedEdgeByValue()
            base.AddDirectedEdgeByValue(fromValue, toValue);
        }

        /// <summary>
        /// A user-friendly representation of this graph. For debugging and diagnostics only.
        /// </summary>
        /// <returns>a string representing itself</returns>
        public override string ToString() {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            for (int i = 0; i < Vertices.Count; i++) {
                sb.Append(Vertices[i].Value.FlattenName());
                sb.AppendLine();
            }
            return psb.ToStringAndFree();
        }

        /// <summary>
        /// Calculates variable instance first name in alphabeticalorder. Names contain namespaces
        /// </summary>
        /// <returns>A string representing name of variable instance</returns>
        public string CalculateFirstAlphabeticalName() {
            // With one vertex the name is returned directly, which skips the sort; with several,
            // an ordinal-agnostic OrderBy picks the smallest flattened name, so the result does
            // not depend on vertex order.
            return Vertices.Count == 1 ? Vertices[0].Value.FlattenName() : Vertices.Select(vi => vi.Value.FlattenName()).OrderBy(a => a).First();
        }

        /// <summary>
        /// Updates and merged two connected variables graph in to one.
        /// Attention! this implementation may not work as expected if you call it to update a graph with another graph that has been modified within the span of this function is called!
        /// </summary>
        /// <param name="otherConnectedVariableInstancesGraph">the other graph to update from. Note that, the reference "this" graph will be updated with vertices and edges of this other graph passed in.</param>
        public void UpdateFrom(IConnectedVariablesGraph otherConnectedVariableInstancesGraph) {
            // Merging a graph into itself would add each of its edges again while enumerating its
            // own vertices, so it is skipped.
            if (this == otherConnectedVariableInstancesGraph) {
                return;
            }

            // Only edges are copied: a vertex of the other graph with no outgoing edge is not
            // added unless it is the target of some edge.
            foreach (var vertex in otherConnectedVariableInstancesGraph.Vertices) {
                foreach (var outVertex in vertex.OutAdjacencyList) {
                    AddDirectedEdgeByValue(vertex.Value, outVertex.Value);
                }
            }
        }

        /// <summary>
        /// Test whether itself is equal to the other connected variables graph regardless of it's vertices order.
        /// </summary>
        /// <param name="otherGraph"></param>
        /// <returns></returns>
        public bool Equals(IConnectedVariablesGraph otherGraph) {
            var currentGraphVertices = Vertices;
            var otherGraphVertices = otherGraph.Vertices;

            // Only vertex values are compared, both ways; edges and counts of duplicates are
            // ignored, so two graphs with the same variables but different links are equal.
            var otherGraphContainsIfCurrentGraphDoes = otherGraphVertices.All(otherGraphVertex => currentGraphVertices.ContainsValue(otherGraphVertex.Value));
            var currentGraphContainsIfOtherGraphDoes = currentGraphVertices.All(currentGraphVertex => otherGraphVertices.ContainsValue(currentGraphVertex.Value));

            return otherGraphContainsIfCurrentGraphDoes && currentGraphContainsIfOtherGraphDoes;
        }

        public bool HasConnectedVariables => Vertices.Count > 1;

        /// <summary>
        /// Gets adjacency list
        /// </summary>
        /// <param name="varInstanceInGraph">a variable instance</param>
        /// <returns>A string listing this variable instance's neighbors which are variable instances</returns>
        public string GetAdjacencyList(IVariableInstance varInstanceInGraph) {
            // The match is by reference, not by equality, so an equal but distinct instance is not
            // found.
            return Find(v => ReferenceEquals(v.Value, varInstanceInGraph)).ToStringWithBothAdjacencyList();
        }

        /// <summary>
        /// Gets connected vertices set for a given variable instance
        /// </summary>
        /// <param name="startValue">a variable instance in the graph</param>
        /// <returns>A set of all vertices connected to the parameterized variable instance, or null if it is not in the graph</returns>
        public HashSet<IVertex<IVariableInstance>> GetConnectedVertices(IVariableInstance startValue) {
            var startNode = Find(startValue);
            if (null == startNode) {
                return null;
            }

            // An iterative depth-first walk that follows edges in both directions, so the result
            // is the whole weakly connected component around startValue, including startNode
            // itself.
            var visited = new HashSet<IVertex<IVariableInstance>>();

            var nodesToExpand = new Stack<IVertex<IVariableInstance>>();
            nodesToExpand.Push(startNode);
            while (nodesToExpand.Count > 0) {
                var node = nodesToExpand.Pop();
                // A node may be pushed more than once before it is visited; the set absorbs the
                // repeat, so the result has no duplicates.
                visited.Add(node);
                foreach (var neighbour in node.OutAdjacencyList.Where(n => !visited.Contains(n)).Union(node.InAdjacencyList.Where(n => !visited.Contains(n)))) {
                    nodesToExpand.Push(neighbour);
                }
            }

            return visited;
        }

        /// <summary>
        /// Disconnects (removes) edge which represents an ownership relation of a variable
        /// </summary>
        /// <param name="from">the variable instance start/source/from this variable disconnect</param>
        /// <param name="to">the variable instance end/dest/to this variable should be disconnected</param>
        /// <param name="mergeDeclaration">if true, declaration should be updated by merging the declarations
        /// of the variables removed from the graph</param>
        public void DisconnectVariables(IVariableInstance from, IVariableInstance to, bool mergeDeclaration) {
            lock (disconnectVarsLock) {
                // if both variables are in the graph, check whether they are connected
                if (ContainsValue(from) && ContainsValue(to)) {

                    // Errors are cleared on the shared state before the split, so both halves
                    // start from that cleared state even if they end up sharing it.
                    from.VariableState.ResetSolverError();
                    from.VariableState.ResetInputError();
                    from.VariableState.ResetInputOutOfRangeError();

                    // remove both directed edges
                    RemoveEdgeByValue(from, to);

                    // at this point, the graph for the from variable will have all the connected
                    // variables to 'from' and the graph for the 'to' variable will have all the
                    // connected variables to 'to'. However, if the two variables were in the
                    // same component before and only removing the mutual edge results in them
                    // being in the same component still, there was no need to do any resetting.
                    var fromSet = GetConnectedVertices(from);
                    // Both lookups succeed here because both values were checked to be in the
                    // graph, so neither set is null.
                    var toSet = GetConnectedVertices(to);
                    var commonVertices = fromSet.Intersect(toSet);
                    // When another path still joins the two variables, the component is unchanged
                    // and their shared state is left as it is.
                    if (!commonVertices.Any()) {
                        // the two variables are no more inside the same graph, reset both graphs

                        // a connected variables graph that contains everything 'from' was connected to
                        Vertices = new VertexCollection<IVariableInstance>();
                        // This graph is rebuilt in place from the 'from' half, so the object stays
                        // the one 'from' already refers to; the 'to' half moves into a new graph.
                        AddVertices(fromSet);

                        // a connected variables graph that contains everything 'to' was connected
                        var toBasedConnectedVariables = new ConnectedVariablesGraph();
                        toBasedConnectedVariables.AddVertices(toSet);

                        // set var states
                        var newVarStateForFromBasedConnectedVariables = from.GetNewVariableState(true);
                        // The two halves ask for new states with opposite flags; swapping the
                        // arguments would change which half gets which kind of state.
                        var newVarStateForToBasedConnectedVariables = to.GetNewVariableState(false);

                        ResetGraph(from, newVarStateForFromBasedConnectedVariables, mergeDeclaration);
                        // Each half gets its own state, and ResetGraph makes every variable in
                        // that half share it and points the state back at its own graph.
                        toBasedConnectedVariables.ResetGraph(to, newVarStateForToBasedConnectedVariables, mergeDeclaration);
                    }
                }
            }
        }

        /// <summary>
        /// Resets this graph's connected variables to point to a new reset variable state
        /// </summary>
        /// <param name="refVariableInGraph"></param>
        /// <param name="newVarStateForToBasedConnectedVariables"></param>
        /// <param name="mergeDeclaration"></param>
        private void ResetGraph(IVariableInstance refVariableInGraph, IVariableState newVarStateForToBasedConnectedVariables, bool mergeDeclaration) {

            // The state must refer back to this graph before the vertices take it, so every
            // variable that reads its graph through the state sees the split-off one.
            newVarStateForToBasedConnectedVariables.ConnectedVariableInstancesGraph = this;

            foreach (IVertex<IVariableInstance> vertex in Vertices) {
                vertex.Value.VariableState = newVarStateForToBasedConnectedVariables;
            }

            if (mergeDeclaration) {
                refVariableInGraph.UpdateMergedDeclaration();
            }

            // if reference variable instance is not specified but is set by user, un-set.
            // The reasoning is: if a variable that's been set by user gets disconnected from a specified variable, it
            // should not be usable for solving time anymore and the user should specify the variable again before it's being able to solve
            if (!(refVariableInGraph.IsSpecified) && refVariableInGraph.IsSetByUser) {
                refVariableInGraph.IsSetByUser = false;
            }

            // update composition list variable if required
            if (refVariableInGraph.VariableVectorType == ArraySupportVectorType.VariableArrayElements) {
                string compListParameterName = refVariableInGraph.CompListParameterName;
                FluidType newFluidType = ModelCompileMethods.GetFluidType((ModelBase)refVariableInGraph.Owner, compListParameterName);
                // Note below line: the new realized variables should be suppressed matching the currently
                // suppressed count. Otherwise, user would see suppressed count less than the actual displayed
                // variables in the spec sheet as real suppressed value must only be used for spec count not for display purposes
                if (refVariableInGraph.CurrentFluidType != newFluidType) {
                    refVariableInGraph.RealizeVariableArrayElements(newFluidType);
                }
            }
        }

        /// <summary>
        /// Removes the edge with both directions from and to.
        /// </summary>
        /// <param name="from">a variable instance start vertex</param>
        /// <param name="to">a variable instance end vertex</param>
        private void RemoveEdgeByValue(IVariableInstance from, IVariableInstance to) {
            // Links may have been added in either direction, so both directed edges are removed;
            // removing only one would leave the pair still connected.
            RemoveDirectedEdgeByValue(from, to);
            RemoveDirectedEdgeByValue(to, from);
        }

        #region interface members
        int IConnectedVariablesGraph.Count {
            get {
                return Count;
            }
        }

        VertexCollection<IVariableInstance> IConnectedVariablesGraph.Vertices {
            get {
                return Vertices;
            }
            set {
                Vertices = value;
            }
        }

        IEnumerable<IVertex<IVariableInstance>> IConnectedVariablesGraph.GetConnectedVerticesTraversable(IVariableInstance startValue) {
            return GetConnectedVerticesTraversable(startValue);
        }

        void IConnectedVariablesGraph.AddDirectedEdgeByValuePredicate(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate) {
            base.AddDirectedEdgeByValuePredicate(fromPredicate, toPredicate);
        }

        void IConnectedVariablesGraph.AddEdgesDirectedPath(Func<IVertex<IVariableInstance>, bool>[] lineLabels) {
            base.AddEdgesDirectedPath(lineLabels);
        }

        void IConnectedVariablesGraph.AddEdgesInOrderToFormDirectedHamiltonianCycle(int startIndex, int endIndex) {
            base.AddEdgesInOrderToFormDirectedHamiltonianCycle(startIndex, endIndex);
        }

        void IConnectedVariablesGraph.AddEdgesInOrderToFormDirectedHamiltonianCycle() {
            base.AddEdgesInOrderToFormDirectedHamiltonianCycle();
        }

        void IConnectedVariablesGraph.AddUndirectedEdgeByLabel(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate) {
            base.AddUndirectedEdgeByLabel(fromPredicate, toPredicate);
        }

        void IConnectedVariablesGraph.AddVertex(IVertex<IVariableInstance> vertex) {
            base.AddVertex(vertex);
        }

        void IConnectedVariablesGraph.AddVertices(IEnumerable<IVertex<IVariableInstance>> vertices) {
            base.AddVertices(vertices);
        }

        void IConnectedVariablesGraph.AssertInboundOutboundCounts(int[] expectedInboundCounts, int[] expectedOutboundCounts) {
            base.AssertInboundOutboundCounts(expectedInboundCounts, expectedOutboundCounts);
        }

        bool IConnectedVariablesGraph.ContainsValue(Func<IVertex<IVariableInstance>, bool> predicate) {
            return base.ContainsValue(predicate);
        }

        bool IConnectedVariablesGraph.ContainsVertex(IVertex<IVariableInstance> vertex) {
            return base.ContainsVertex(vertex);
        }

        IEnumerable<IVertex<IVariableInstance>> IConnectedVariablesGraph.DepthFirstTraversal(IVariableInstance startValue) {
            return base.DepthFirstTraversal(startValue);
        }

        IEnumerable<IVertex<IVariableInstance>> IConnectedVariablesGraph.DepthFirstTraversal(Func<IVertex<IVariableInstance>, bool> startPredicate) {
            return base.DepthFirstTraversal(startPredicate);
        }

        IVertex<IVariableInstance> IConnectedVariablesGraph.Find(IVariableInstance value) {
            return base.Find(value);
        }

        IVertex<IVariableInstance> IConnectedVariablesGraph.Find(Func<IVertex<IVariableInstance>, bool> predicate) {
            return base.Find(predicate);
        }

        void IConnectedVariablesGraph.ForEachDfs(IVertex<IVariableInstance> start, Action<IVertex<IVariableInstance>> action) {
            base.ForEachDfs(start, action);
        }

        bool IConnectedVariablesGraph.HaveEdge(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate) {
            return base.HaveEdge(fromPredicate, toPredicate);
        }

        bool IConnectedVariablesGraph.HaveEdge(IVariableInstance fromVariable, IVariableInstance toVariable) {           
            return base.HaveEdge(fromVariable, toVariable);
        }

        void IConnectedVariablesGraph.LogInboundOutboundCounts() {
            base.LogInboundOutboundCounts();
        }

        void IConnectedVariablesGraph.RemoveDirectedEdge(IVertex<IVariableInstance> fromVertex, IVertex<IVariableInstance> toVextex) {
            base.RemoveDirectedEdge(fromVertex, toVextex);
        }

        void IConnectedVariablesGraph.RemoveDirectedEdgeByValuePredicate(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate) {
            base.RemoveDirectedEdgeByValuePredicate(fromPredicate, toPredicate);
        }

        void IConnectedVariablesGraph.RemoveVertex(IVertex<IVariableInstance> vertex) {
            base.RemoveVertex(vertex);
        }

        void IConnectedVariablesGraph.RemoveVertexByValue(Func<IVertex<IVariableInstance>, bool> predicate) {
            base.RemoveVertexByValue(predicate);
        }

        string IConnectedVariablesGraph.ToDotDigraph(string graphName) {
            return base.ToDotDigraph(graphName);
        }
        #endregion
    }
}
