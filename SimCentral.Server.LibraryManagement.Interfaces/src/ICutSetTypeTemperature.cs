using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// One temperature range of a cut set, ending at EndTemperature.
    /// </summary>
    public interface ICutSetTypeTemperature :  ISimObject
    {
        /// <summary>
        /// End Temperature
        /// </summary>
        double EndTemperature { get; set; }
        /// <summary>
        /// End Temperature Display Value
        /// </summary>
        double EndTemperatureDisplayValue { get; }
        /// <summary>
        /// Num of cuts
        /// </summary>
        int NumberOfCuts { get; set; }
        /// <summary>
        /// Temp Increment
        /// </summary>
        double TemperatureIncrement { get; set; }

        ICutSetType CutSetType { get; }

        /// <summary>
        /// Smallest increment allowed for this range.
        /// </summary>
        double MinimumTemperatureIncrement { get; }
    }
}
