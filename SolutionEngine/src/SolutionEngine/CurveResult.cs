using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// A graph property item.
    /// </summary>
    internal class PropertyItem : IPropertyItem
    {
        #region Public Construction
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="attributes">The attributes.</param>
        public PropertyItem(string name, Dictionary<string, string> attributes)
        {
            // The attributes dictionary is stored by reference, not copied.
            Name = name;
            Attributes = attributes;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        public Dictionary<string, string> Attributes { get; }
        #endregion
    }

    /// <summary>
    /// A PropertyData item.
    /// </summary>
    internal class PropertyData : IPropertyDataPoints
    {
        #region Private Fields
        private readonly List<double> points;
        #endregion

        #region Public Construction
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public PropertyData()
        {
            // The list is created once and exposed directly, so callers can add points through
            // Points as well as through AddPoint.
            points = new List<double>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the list of data points.
        /// </summary>
        public List<double> Points
        {
            get { return points; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds a data point.
        /// </summary>
        /// <param name="point">The data point.</param>
        public void AddPoint(double point)
        {
            points.Add(point);
        }
        #endregion
    }

    /// <summary>
    /// The result of a curve trace.
    /// </summary>
    internal class CurveResult : ICurveResult
    {
        #region Public Construction
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="propertyItems">The property items.</param>
        /// <param name="propertiesData">The properties data.</param>
        /// <param name="title">The title.</param>
        /// <param name="attributes">Optional metadata</param>
        /// <exception cref="System.ArgumentNullException">When <paramref name="propertyItems"/>, <paramref name="propertiesData"/> or
        /// <paramref name="title"/> is null.</exception>
        public CurveResult(List<IPropertyItem> propertyItems, List<IPropertyDataPoints> propertiesData,
            string title, IReadOnlyDictionary<string, string> attributes = null)
        {
            // These three checks run before anything is assigned, so a null argument leaves no
            // partly built object.
            propertyItems.ThrowIfNullArgument("propertyItems");
            propertiesData.ThrowIfNullArgument("propertiesData");
            title.ThrowIfNullArgument("title");

            PropertyItems = propertyItems;
            PropertiesData = propertiesData;

            // The caller's metadata is copied into a new dictionary, so later changes to the
            // caller's dictionary do not reach this result.
            var metadictionary = new Dictionary<string, string>();

            if (attributes != null)
            {
                foreach (var kvp in attributes)
                {
                    // Using the indexer means a duplicate key overwrites the earlier value instead
                    // of throwing.
                    metadictionary[kvp.Key] = kvp.Value;
                }
            }

            // This is written after the copy, so the title always overrides any DefaultTitle key
            // supplied in metadata. DefaultTitle relies on this key being present.
            metadictionary["DefaultTitle"] = title;

            Metadata = metadictionary;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the dictionary of metadata.
        /// </summary>
        public IReadOnlyDictionary<string, string> Metadata { get; private set; }

        /// <summary>
        /// Gets a read-only list of property data objects containing the data points
        /// for the corresponding property items in the <see cref="PropertyItems"/> property.
        /// </summary>
        public IReadOnlyList<IPropertyDataPoints> PropertiesData { get; private set; }

        /// <summary>
        /// Gets the default title.
        /// </summary>
        public virtual string DefaultTitle { get { return Metadata["DefaultTitle"]; } }

        /// <summary>
        /// Gets a read-only list of property items.
        /// Note that a property can either be an input or output property and can occur multiple times.
        /// </summary>
        public IReadOnlyList<IPropertyItem> PropertyItems { get; private set; }
        #endregion
    }
}
