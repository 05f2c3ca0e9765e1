/*
 * Base for two-dimensional thermo diagrams. It fixes the colors and markers of the dew point,
 * bubble point and azeotrope single points, and turns the diagram's results into plot data.
 * Derived classes must supply their plot configurations through GetPlotGeneratorConfiguration.
 * GeneratePlotData returns an empty array when there are no results. Otherwise it hands the whole
 * diagram to a ThermoDiagram2DPlotDataGenerator and disposes that generator afterwards.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D
{
    using System;
    using System.Collections.Generic;

    using SimCentral.Server.Shared;
    using SimCentral.Server.Shared.Plot2D;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public abstract class InternalPlot2DThermoDiagramBase : InternalThermoDiagramBase, IInternalPlot2DThermoDiagramBase
    {
        public const string DewPointColor = "#BE1441";

        public const string BubblePointColor = "#1A76D9";

        public const string SinglePointAzeotropeColor = "#008A00";

        /// <summary>
        /// Same hex value as DewPointColor, and SinglePointLiquid1Color matches BubblePointColor,
        /// so vapor and first-liquid points share those colors.
        /// </summary>
        public const string SinglePointVaporColor = "#BE1441";

        public const string SinglePointLiquid1Color = "#1A76D9";

        public const string SinglePointLiquid2Color = "#006400";

        protected InternalPlot2DThermoDiagramBase(ISimObject owner, string name, SimObject.ItemTypes type)
            : base(owner, name, type)
        {
        }

        public abstract GeneratePlotConfiguration[] GetPlotGeneratorConfiguration();

        /// <summary>
        /// Each read builds new definitions in the order dew point, bubble point, azeotrope, so a
        /// caller's changes to them do not reach later reads.
        /// </summary>
        public override IEnumerable<SinglePointDefinition> SinglePointsDefinitions => GetSinglePointsDefinitions();

        private static IEnumerable<SinglePointDefinition> GetSinglePointsDefinitions()
        {
            return new[]
            {
                new SinglePointDefinition
                {
                    Name = "Dew Point", Color = DewPointColor, Marker = "Circle"
                },
                new SinglePointDefinition
                {
                    Name = "Bubble Point", Color = BubblePointColor, Marker = "Circle"
                },
                new SinglePointDefinition
                {
                    Name = "Azeotrope", Color = SinglePointAzeotropeColor, Marker = "Triangle"
                }
            };
        }

        public IPlotData[] GeneratePlotData()
        {
            var results = this.Results;

            // Returning before the generator is created means a diagram with no results yields a
            // zero-length array, not null.
            if (results.Count == 0)
            {
                return Array.Empty<IPlotData>();
            }

            // The generator gets this diagram and is disposed as soon as the data is built, even
            // if generation throws.
            using (var generator = new ThermoDiagram2DPlotDataGenerator(this))
            {
                return generator.GeneratePlotData();
            }
        }
    }
}
