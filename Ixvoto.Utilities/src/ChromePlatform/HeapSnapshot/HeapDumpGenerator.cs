using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities.ChromePlatform.HeapSnapshot
{
    /// <summary>
    /// A heap snapshot in Chrome's format (the memory tool loads it): nodes with a type, name, id and their number of
    /// edges, each node's edges following the previous node's, and edges with a type, name and target node.
    /// </summary>
    public class HeapDumpGenerator
    {
        public enum NodeTypes
        {
            @object,
            @string,
        }

        public enum EdgeTypes
        {
            shortcut,
        }

        public class Node
        {
            public NodeTypes type;
            public string name;
            public int id;
            public int edgeCount;
        }

        public class Edge
        {
            public EdgeTypes type;
            public string name;
            public int toNodeIndex;
        }

        private static readonly string[] NodeFields = { "type", "name", "id", "self_size", "edge_count", "trace_node_id" };

        private JObject snapshot;

        public List<Node> Nodes { get; } = new List<Node>();

        public List<Edge> Edges { get; } = new List<Edge>();

        /// <summary>Adds a node (its id is its index until set); returns its index.</summary>
        public int CreateNode(string name, NodeTypes type, int edgeCount)
        {
            Nodes.Add(new Node { type = type, name = name ?? string.Empty, id = Nodes.Count, edgeCount = edgeCount });
            return Nodes.Count - 1;
        }

        /// <summary>Adds an edge to the node of the index given; returns the edge's index.</summary>
        public int CreateEdge(EdgeTypes type, string name, int toNodeIndex)
        {
            Edges.Add(new Edge { type = type, name = name ?? string.Empty, toNodeIndex = toNodeIndex });
            return Edges.Count - 1;
        }

        /// <summary>Builds the snapshot of the nodes and edges made so far.</summary>
        public void GenerateObject()
        {
            var strings = new List<string>();
            var stringIndex = new Dictionary<string, int>();
            int StringId(string text)
            {
                if (!stringIndex.TryGetValue(text, out var index))
                {
                    index = strings.Count;
                    strings.Add(text);
                    stringIndex.Add(text, index);
                }

                return index;
            }

            var nodes = Nodes.SelectMany(n => new[] { (int)n.type, StringId(n.name), n.id, 0, n.edgeCount, 0 }).ToList();
            var edges = Edges.SelectMany(e => new[] { (int)e.type, StringId(e.name), e.toNodeIndex * NodeFields.Length }).ToList();
            snapshot = new JObject
            {
                ["snapshot"] = new JObject
                {
                    ["meta"] = new JObject
                    {
                        ["node_fields"] = new JArray(NodeFields),
                        ["node_types"] = new JArray(new JArray(Enum.GetNames(typeof(NodeTypes))), "string", "number", "number", "number", "number"),
                        ["edge_fields"] = new JArray("type", "name_or_index", "to_node"),
                        ["edge_types"] = new JArray(new JArray(Enum.GetNames(typeof(EdgeTypes))), "string_or_number", "node"),
                    },
                    ["node_count"] = Nodes.Count,
                    ["edge_count"] = Edges.Count,
                },
                ["nodes"] = new JArray(nodes),
                ["edges"] = new JArray(edges),
                ["strings"] = new JArray(strings),
            };
        }

        public string GenerateJson() => snapshot.ToString(Newtonsoft.Json.Formatting.None);
    }
}
