using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// This provides information as to whether the object represented by an Item.cs file is a "single curve" or an
    /// "isobaric/isothermal set of curves". This effects how the curve is solved.
    /// </summary>
    public enum CurveCardinality
    {
        /// <summary>
        /// Tells whether one curve is solved or an isobaric set of curves.
        /// </summary>
        Single,
        MultipleIsobaric,

        /// <summary>One curve at the given temperatures (the heat curve's name for Single).</summary>
        Temperature = Single,

        /// <summary>A set of isobaric curves (the heat curve's names for MultipleIsobaric).</summary>
        Isobaric = MultipleIsobaric,
        Pressure = MultipleIsobaric
    }
}
