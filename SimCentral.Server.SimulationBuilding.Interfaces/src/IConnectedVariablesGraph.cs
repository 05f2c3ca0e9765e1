/*
 * Holds connected variable instances as a graph whose vertices wrap IVariableInstance values. Its
 * members add and remove vertices and edges by vertex, by value or by predicate, traverse
 * depth-first from a start value, and test or list edges. It also compares and copies graphs,
 * renders them as text or as a DOT digraph, and checks inbound and outbound edge counts against
 * expected arrays.
 */
using System;
using System.Collections.Generic;

using Ixvoto.Math.Graph;

// ReSharper disable once CheckNamespace
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IConnectedVariablesGraph
    {
        void AddVertexIfNotFound(IVariableInstance vertex);

        void AddDirectedEdgeByValue(IVariableInstance fromValue, IVariableInstance toValue);

        bool HasConnectedVariables { get; }
        int Count { get; }
        /// <summary>
        /// Declaring ToString here makes it part of the interface contract; the Equals below takes
        /// another graph rather than object, so it is an overload, not an override.
        /// </summary>
        string ToString();

        /// <summary>
        /// Vertices has a setter, so the whole vertex collection can be replaced from outside.
        /// </summary>
        VertexCollection<IVariableInstance> Vertices { get; set; }

        string CalculateFirstAlphabeticalName();
        void UpdateFrom(IConnectedVariablesGraph otherConnectedVariableInstancesGraph);
        string GetAdjacencyList(IVariableInstance varInstanceInGraph);

        bool Equals(IConnectedVariablesGraph otherGraph);


        HashSet<IVertex<IVariableInstance>> GetConnectedVertices(IVariableInstance startValue);

        void DisconnectVariables(IVariableInstance fromVariable, IVariableInstance toVariable, bool mergeDeclaration);

        void AddDirectedEdgeByValuePredicate(Func<IVertex<IVariableInstance>, bool> fromPredicate,
            Func<IVertex<IVariableInstance>, bool> toPredicate);

        /// <summary>
        /// Takes its vertex predicates as a params array, so callers can list them inline.
        /// </summary>
        void AddEdgesDirectedPath(params Func<IVertex<IVariableInstance>, bool>[] lineLabels);

        void AddEdgesInOrderToFormDirectedHamiltonianCycle(int startIndex, int endIndex);

        void AddEdgesInOrderToFormDirectedHamiltonianCycle();

        void AddUndirectedEdgeByLabel(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate);

        void AddVertex(IVertex<IVariableInstance> vertex);

        void AddVertexIfNotFound(IVertex<IVariableInstance> vertex);

        void AddVertices(IEnumerable<IVertex<IVariableInstance>> vertices);

        void AssertInboundOutboundCounts(int[] expectedInboundCounts, int[] expectedOutboundCounts);

        bool ContainsValue(IVariableInstance value);

        bool ContainsValue(Func<IVertex<IVariableInstance>, bool> predicate);

        bool ContainsVertex(IVertex<IVariableInstance> vertex);

        IEnumerable<IVertex<IVariableInstance>> DepthFirstTraversal(IVariableInstance startValue);

        IEnumerable<IVertex<IVariableInstance>> DepthFirstTraversal(Func<IVertex<IVariableInstance>, bool> startPredicate);

        IVertex<IVariableInstance> Find(IVariableInstance value);

        IVertex<IVariableInstance> Find(Func<IVertex<IVariableInstance>, bool> predicate);

        void ForEachDfs(IVertex<IVariableInstance> start, Action<IVertex<IVariableInstance>> action);

        bool HaveEdge(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate);

        bool HaveEdge(IVariableInstance fromVariable, IVariableInstance toVariable);

        void LogInboundOutboundCounts();

        void RemoveDirectedEdge(IVertex<IVariableInstance> fromVertex, IVertex<IVariableInstance> toVextex);

        void RemoveDirectedEdgeByValue(IVariableInstance valueA, IVariableInstance valueB);

        void RemoveDirectedEdgeByValuePredicate(Func<IVertex<IVariableInstance>, bool> fromPredicate, Func<IVertex<IVariableInstance>, bool> toPredicate);

        void RemoveVertexByValue(IVariableInstance value);

        void RemoveVertexWithoutRemovingEdges(IVariableInstance value);

        void RemoveVertex(IVertex<IVariableInstance> vertex);

        void RemoveVertexByValue(Func<IVertex<IVariableInstance>, bool> predicate);

        void SetValuePropagate(IVertex<IVariableInstance> start, IVariableInstance value);

        string ToDotDigraph(string graphName);

        string ToStringWithAdjacencyLists();

        /// <summary>
        /// Returns a plain sequence, unlike GetConnectedVertices, which returns a HashSet, so the
        /// type here does not rule out duplicates.
        /// </summary>
        IEnumerable<IVertex<IVariableInstance>> GetConnectedVerticesTraversable(IVariableInstance startValue);
    }
}
