// Stand-in for Syncfusion namespaces (Syncfusion.SfDiagram.WPF, Syncfusion.Shared.WPF; commercial, not
// served here) that the client's files import without using any of their types: each holds one
// internal marker so that the namespace exists.
namespace Syncfusion.UI.Xaml
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Rounting
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Shared
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Linq
{
    using System;
    using System.Collections.Generic;

    /// <summary>The one Syncfusion.Linq extension the client calls: an action on each item.</summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
