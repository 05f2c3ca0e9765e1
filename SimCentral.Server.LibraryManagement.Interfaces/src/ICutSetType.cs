using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Cut set that defines the temperature ranges used to generate pseudo components.
    /// </summary>
    public interface ICutSetType : IGraphicalContainer
    {
        string Signature { get; }
        System.Collections.Generic.IEnumerable<ISimObject> Children { get; }
        /// <summary>
        /// Initial Temperature unit
        /// </summary>
        string TemperatureUnit { get; set; }
        /// <summary>
        /// TemperatureCutType Enumeration
        /// </summary>
        TemperatureCutTypes TemperatureCutType { get; set; }
        /// <summary>
        /// Initial Temperature value.
        /// </summary>
        double InitialTemperature { get; set; }
        /// <summary>
        /// Initial Temperature Display Value
        /// </summary>
        double InitialTemperatureDisplayValue { get; }
        /// <summary>
        /// Default Temperature Display Unit
        /// </summary>
        string DefaultTemperatureDisplayUnit { get; }
        /// <summary>
        /// Prefix used to generate Name of pseudo component.
        /// </summary>
        string NamePrefix { get; set; }

        /// <summary>
        /// JSON list of the generated component names, refreshed by GenerateJSONString.
        /// </summary>
        string ComponentNamesJsonString { get; }

        /// <summary>
        /// IPropertyCollection  implementation
        /// </summary>
        bool TryGetSimObject(string name, out ISimObject simObject);

        void AddSimObject(ISimObject simObject);
        void RemoveSimObject(ICutSetTypeTemperature cutSetTemperature);
        ICutSetTypeTemperature AddCutSetTypeTemperature();
        /// <summary>
        /// Adds a temperature range with default values.
        /// </summary>
        void AddDefaultCutSetTypeTemperature();
        void GenerateJSONString();
        ILmReadOnlySimObjectDictionary<ICutSetTypeTemperature> CutSetTypeTemperaturesDictionary { get; }
    }
}
