/*
 * Base for ternary thermo diagrams. Derived classes supply the three component names, the
 * calculation condition and the pressure and temperature units. GeneratePlotData returns an empty
 * array when there are no results. Otherwise a ThermoTernaryDiagramDataGenerator built on this
 * diagram reads the component names, temperature unit and results to produce the chart.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.TernaryDiagrams
{
    using System;

    using SimCentral.Server.Shared;
    using SimCentral.Server.Shared.Plot2D;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using SolutionEngine.SolutionEngine;

    public abstract class InternalTernaryDiagramBase : InternalThermoDiagramBase, IInternalTernaryDiagramBase
    {
        protected InternalTernaryDiagramBase(ISimObject owner, string name, SimObject.ItemTypes type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// The generator uses this for the X axis name, SecondComponentStr for Y and
        /// ThirdComponentStr for Z.
        /// </summary>
        public abstract string FirstComponentStr { get; set; }

        public abstract string SecondComponentStr { get; set; }

        public abstract string ThirdComponentStr { get; set; }

        public abstract TernaryCalculateAt CalculateAt { get; set; }

        public abstract string PressureUom { get; set; }

        public abstract string TemperatureUom { get; set; }

        public IPlotData[] GeneratePlotData()
        {
            var results = this.Results;

            if (results.Count == 0)
            {
                return Array.Empty<IPlotData>();
            }

            using (var generator = new ThermoTernaryDiagramDataGenerator(this))
            {
                return generator.GeneratePlotData();
            }
        }
    }
}
