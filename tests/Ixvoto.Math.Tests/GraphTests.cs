/*
 * Tests the graph helpers on incidence rows, where row i lists the nodes that node i points to.
 * Covered are layered topological sorting, splitting into islands and connected groups, GraphML
 * export, and traversal of a vertex graph built by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Math.Graph;
using Xunit;

namespace Ixvoto.Math.Tests
{
    public class GraphTests
    {
        [Fact]
        public void GraphIsOrderedInLayersAndSplitIntoIslands()
        {
            // 0 -> 1 -> 2 and 3 -> 4
            var incidence = new[] { new[] { 1 }, new[] { 2 }, new int[0], new[] { 4 }, new int[0] };

            // Nodes 0 and 3 have no incoming edge and form the first layer, 1 and 4 follow from
            // them, and 2 comes last.
            Assert.Equal(new[] { new[] { 0, 3 }, new[] { 1, 4 }, new[] { 2 } }, BasicGraph.TopologicalSort(incidence).Select(layer => layer.ToArray()));
            // Islands ignore edge direction here; each lists its nodes ascending.
            Assert.Equal(new[] { new[] { 0, 1, 2 }, new[] { 3, 4 } }, BasicGraph.GetIslands(incidence).Select(group => group.ToArray()));
            // A two-node cycle has no order. ToList makes the sort run, so the exception surfaces
            // inside the lambda.
            Assert.Throws<ArgumentException>(() => BasicGraph.TopologicalSort(new[] { new[] { 1 }, new[] { 0 } }).ToList());
        }

        [Fact]
        public void GraphMLHasANodePerBlockAndItsEdges()
        {
            var incidence = new[] { new[] { 1 }, new int[0] };
            var nodes = new List<NodeData>
            {
                new NodeData { NodeIdLocal = 0, NodeIdGlobal = 10, EqnCount = 1, IsSolved = true, LargestBlockSize = 1 },
                new NodeData { NodeIdLocal = 1, NodeIdGlobal = 11, EqnCount = 1, IsSolved = true, LargestBlockSize = 1 }
            };

            var graphML = GraphMLTools.ToGraphML(nodes, incidence, false);

            Assert.StartsWith("<graphml xmlns:y=\"http://www.yworks.com/xml/graphml\" xmlns=\"http://graphml.graphdrawing.org/xmlns\">", graphML);
            Assert.Contains("<node id=\"10\">", graphML);
            Assert.Contains("<node id=\"11\">", graphML);
            // Node 0 lists node 1, and the edge points back at the node whose row named it.
            Assert.Contains("<edge source=\"11\" target=\"10\" />", graphML);
        }

        [Fact]
        public void EachNodeIsReachedAndGroupedOnce()
        {
            // a -> b, a -> c, b -> c: c is pushed from a and again from b before it is visited.
            var graph = new Graph<string>(new[] { "a", "b", "c" }.Select(name => new Vertex<string>(name)));
            graph.AddDirectedEdgeByValue("a", "b");
            graph.AddDirectedEdgeByValue("a", "c");
            graph.AddDirectedEdgeByValue("b", "c");
            // Depth-first from a visits b before c. The vertex c is visited only once, though two
            // edges lead to it.
            Assert.Equal(new[] { "a", "b", "c" }, graph.DepthFirstTraversal("a").Select(vertex => vertex.Value));
            // This walk gives a, c, b, still with each vertex once.
            Assert.Equal(new[] { "a", "c", "b" }, graph.GetConnectedVerticesTraversable("a").Select(vertex => vertex.Value));

            // 0 -> 1 and 2 -> 1: node 1 already sits in the first group.
            var incidence = new[] { new[] { 1 }, new int[0], new[] { 1 } };
            // Groups follow edges from each unplaced row. Row 0 takes node 1, and row 2 forms its
            // own group because 1 is already placed.
            Assert.Equal(new[] { new[] { 0, 1 }, new[] { 2 } }, BasicGraph.ConnectedGroups(incidence).Select(group => group.ToArray()));
        }
    }
}
