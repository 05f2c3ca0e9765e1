/*
 * Cut set type contract: a graphical container that also reports errors, has text properties and a
 * data extension, and holds temperature-cut settings with a collection of temperature items.
 */
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICutSetType : IGraphicalContainer, ITextProperties, IBasicErrorProvider, IDataExtension
    {
        /// <summary>Whether the object has an error (one member for the container and error provider views).</summary>
        new bool IsError { get; }

        string TemperatureUnit { get; }
        TemperatureCutTypes TemperatureCutType { get; }
        double InitialTemperature { get; }
        string NamePrefix { get; }
        SimObjectCollection<CutSetTypeTemperature> TemperatureCutItems { get; }
        /// <summary>
        /// Component names come both as a JSON string and as aggregate table data.
        /// </summary>
        string ComponentNamesJsonString { get; }
        TableAggregateData ComponentNamesAggregateData { get; }
        /// <summary>
        /// Both add methods are asynchronous and yield a bool outcome.
        /// </summary>
        Task<bool> AddTemperatureCutItemType();
        Task<bool> AddDefaultCutSetTypeTemperature();
    }
}
