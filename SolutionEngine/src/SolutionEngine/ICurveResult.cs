using System.Collections.Generic;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// A curve a thermo diagram computed (heat curve, phase envelope, ...): the properties along it,
    /// their points, and its metadata (title, single points).
    /// </summary>
    public interface ICurveResult
    {
        IReadOnlyDictionary<string, string> Metadata { get; }

        IReadOnlyList<IPropertyDataPoints> PropertiesData { get; }

        string DefaultTitle { get; }

        IReadOnlyList<IPropertyItem> PropertyItems { get; }
    }

    /// <summary>A property of a curve and its attributes.</summary>
    public interface IPropertyItem
    {
        string Name { get; }

        Dictionary<string, string> Attributes { get; }
    }

    /// <summary>The points of one property along a curve.</summary>
    public interface IPropertyDataPoints
    {
        List<double> Points { get; }

        void AddPoint(double point);
    }
}
