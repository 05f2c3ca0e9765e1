using System.Collections.Generic;
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A graphical object: points, icons, ports and typed key-value stores holding its geometry and
    /// drawing settings.
    /// </summary>
    public interface IGraphicalObject : ISimObject
    {
        /// <summary>
        /// Icon used when no other icon applies.
        /// </summary>
        string DefaultIcon { get; set; }
        /// <summary>
        /// DoublesDictionaryRaw holds the stored numbers, while DoublesDictionary is the view that
        /// callers should read.
        /// </summary>
        Dictionary<string, double> DoublesDictionaryRaw { get; }
        Dictionary<string, double> DoublesDictionary { get; }
        Dictionary<string, int> IntsDictionary { get; }
        Dictionary<string, string> StringsDictionary { get; }
        /// <summary>
        /// Geometry is a start point, an end point and any intermediate points in between, kept in
        /// insertion order.
        /// </summary>
        LmPoint StartPoint { get; set; }
        LmPoint EndPoint { get; set; }
        IEnumerable<LmPoint> IntermediatePoints { get; }
        Dictionary<string, string> Icons { get; }
        Dictionary<string, string> Conditions { get; }
        Dictionary<string, string> Descriptions { get; }
        /// <summary>
        /// Port positions, keyed by port name.
        /// </summary>
        Dictionary<string, List<NamedPoint>> PortsData { get; }
        /// <summary>
        /// Sequence ids, keyed by name.
        /// </summary>
        Dictionary<string, int> SequenceIds { get; }

        /// <summary>
        /// Accumulated errors for this object.
        /// </summary>
        string ErrorHistory { get; }
        /// <summary>
        /// String value accessors keyed by name.
        /// </summary>
        void SetSValue(string key, string value);
        string GetSValue(string key);

        /// <summary>
        /// Stores a double under key, replacing any existing value.
        /// </summary>
        void SetDValue(string key, double value);

        /// <summary>
        /// Gets the d value and returns zero when the value doesn't exist
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.Double.</returns>
        double GetDValue(string key);

        /// <summary>
        /// Gets the d value if not exisit return false.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        bool TryGetDoubleValue(string key, out double value);

        /// <summary>
        /// Stores an int under key, replacing any existing value.
        /// </summary>
        void SetIValue(string key, int value);

        /// <summary>
        /// Gets the d value and returns zero when the value doesn't exist
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.Int32.</returns>
        int GetIValue(string key);

        /// <summary>
        /// Updates the doubles.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        void UpdateDoubles(Dictionary<string, double> dictionary);

        /// <summary>
        /// Updates the ints.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        void UpdateInts(Dictionary<string, int> dictionary);

        /// <summary>
        /// Updates the strings.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        void UpdateStrings(Dictionary<string, string> dictionary);

        /// <summary>
        /// Appends a point after the existing intermediate points.
        /// </summary>
        void AddIntermediatePoint(LmPoint point);

        /// <summary>
        /// Builds the item message that carries this object to the client.
        /// </summary>
        ItemMsg AssembleItemMsg2();

        /// <summary>
        /// Adds this object's properties to an existing item message.
        /// </summary>
        void AssemblePropertyItemMsg(ItemMsg item);
        /// <summary>
        /// Loads port data from the XML model element in the given namespace.
        /// </summary>
        void LoadFromXmlPort(XNamespace ns, XContainer modelXElement);
        /// <summary>
        /// Marks the top object as needing solve, analyze or flowsheet equation validation, by
        /// flag.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;

        /// <summary>
        /// Determines whether [contains double] [the specified key].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><c>true</c> if [contains double] [the specified key]; otherwise, <c>false</c>.</returns>
        bool ContainsDouble(string key);
    }
}
