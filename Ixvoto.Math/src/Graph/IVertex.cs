namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// A vertex of a directed graph: its value and the vertices on its incoming and outgoing
    /// edges.
    /// </summary>
    public interface IVertex<T>
    {
        T Value { get; set; }

        AdjacencyCollection<T> InAdjacencyList { get; }

        AdjacencyCollection<T> OutAdjacencyList { get; }

        int Indegree { get; }

        int Outdegree { get; }

        bool IsSource { get; }

        bool IsSink { get; }

        string ToStringSimple();

        string ToStringWithAdjacencyList();
    }

    /// <summary>
    /// A directed graph of vertices holding values of type T.
    /// </summary>
    public interface IGraph<T>
    {
    }
}
