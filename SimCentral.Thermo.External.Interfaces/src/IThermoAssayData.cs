using System;
using System.Collections.Generic;

namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo server's processing of one assay: its cuts and light ends and the simulated
    /// distillation curve.
    /// </summary>
    public interface IThermoAssayData : IDisposable
    {
        bool ProcessAssay();

        (IList<double> molecularWeights, IList<double> specificGravities, IList<double> normalBoilingPoints) GetLightEndComponentData();

        (IList<double> molecularWeights, IList<double> specificGravities, IList<double> normalBoilingPoints, IList<double> molarComposition, IList<double> weightComposition, IList<double> volumeComposition) GetProcessedAssayData();

        IList<string> GetAssayComponents();

        bool ProcessSimulatedAssayCurve();

        (IList<double> normalBoilingPoints, IList<double> fractions) GetSimulatedAssayCurve();
    }
}
