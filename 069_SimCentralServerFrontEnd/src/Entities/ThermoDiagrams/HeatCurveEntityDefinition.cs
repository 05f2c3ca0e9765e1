using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams
{
    /// <summary>
    /// Serializes a flowsheet's heat curve for the browse front end: its key, name and graphics, and the
    /// specification properties its interface marks for JSON (<see cref="IHeatCurve"/>), under the names the
    /// client's heat curve takes them by. Its plot goes as its IData value (<see cref="VariantFromThermoDiagramStrategyV2"/>).
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HeatCurveEntityDefinition : IEntitySerializer, IEntityDefinition
    {
        public string Name => "HeatCurve";

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.HeatCurve;

        public object GetJson(ISimObject simObject)
        {
            var heatCurve = (IHeatCurve)simObject;
            return new
            {
                ItemType = heatCurve.ItemTypeString,
                ObjectKey = heatCurve.ObjectId,
                heatCurve.Name,
                heatCurve.Title,
                heatCurve.ReportOption,
                heatCurve.FluidTypeStr,
                FluidComponents = heatCurve.FluidComponentDictionaryAsArray.Select(c => c.Key).ToArray(),
                heatCurve.Cardinality,
                heatCurve.CompositionBasis,
                heatCurve.ConfigurationBasis,
                heatCurve.StartingConnectionName,
                heatCurve.EndingConnectionName,
                heatCurve.NumberOfEvaluationPoints,
                heatCurve.NumberOfIsobaricCurves,
                heatCurve.StartingTemperature,
                heatCurve.EndingTemperature,
                heatCurve.StartingPressure,
                heatCurve.EndingPressure,
                heatCurve.StartingTemperatureIsSetByUser,
                heatCurve.EndingTemperatureIsSetByUser,
                heatCurve.StartingPressureIsSetByUser,
                heatCurve.EndingPressureIsSetByUser,
                heatCurve.TemperatureUom,
                heatCurve.PressureUom,
                heatCurve.CompositionUom,
                heatCurve.IntervalSpacing,
                heatCurve.MarginPercentage,
                GraphicObject = heatCurve.Trim()
            };
        }

        public IReadOnlyCollection<string> GetStringAndEnumProperties() => new[]
        {
            "Name", "Title", "ReportOption", "FluidTypeStr", "Cardinality", "CompositionBasis", "ConfigurationBasis",
            "StartingConnectionName", "EndingConnectionName", "StartingTemperature", "EndingTemperature", "StartingPressure",
            "EndingPressure", "TemperatureUom", "PressureUom", "CompositionUom", "IntervalSpacing", "MarginPercentage"
        };

        public IReadOnlyCollection<string> GetIntProperties() => new[] { "NumberOfEvaluationPoints", "NumberOfIsobaricCurves" };

        public IReadOnlyCollection<string> GetBoolProperties() => new[]
        {
            "StartingTemperatureIsSetByUser", "EndingTemperatureIsSetByUser", "StartingPressureIsSetByUser", "EndingPressureIsSetByUser"
        };

        public IReadOnlyCollection<string> GetArrayObjectProperties() => new[] { "FluidComponents" };

        public IReadOnlyCollection<string> GetObjectProperties() => null;

        public IReadOnlyCollection<string> GetDoubleProperties() => null;

        public IReadOnlyCollection<string> GetLongProperties() => null;

        public IReadOnlyCollection<string> GetDictionaryProperties() => null;

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.GraphicalObject;
    }
}
