using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Canvas object whose geometry is kept in a dictionary of doubles and its flags in a
    /// dictionary of strings.
    /// </summary>
    public interface ICanvasGraphicalObject : ISimObject
    {
        void UpdateDoubles(Dictionary<string, double> dictionary);
        void UpdateStrings(Dictionary<string, string> dictionary);

        //The following Method has been created to avoid multiple Update method to render on UI
        void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings);

        Dictionary<string, double> DoublesDictionary { get; }
        /// <summary>
        /// A second view of the doubles, distinct from DoublesDictionary.
        /// </summary>
        Dictionary<string, double> DoublesDictionaryRaw { get; }
        Dictionary<string, string> StringsDictionary { get; }
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }

        string GetSValue(string key);

        double GetDValue(string key);

        bool ContainsDouble(string key);

        void SetDValue(string key, double value);

        void SetSValue(string key, string value);

        /// <summary>
        /// All Doubles with keys with the sub string "PositionX" will be updated in the provided dictionary.
        /// This requires all keys to match in order for this to work properly.
        /// </summary>
        void UpdateStartAndEndPoints(IReadOnlyDictionary<string, double> myDoubles);

        /// <summary>
        /// Lets a caller test for a key and read it in one call, without catching a missing-key
        /// error.
        /// </summary>
        bool TryGetDoubleValue(string key, out double value);
    }
}
