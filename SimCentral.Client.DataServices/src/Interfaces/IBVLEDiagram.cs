/*
 * A binary thermo diagram of two fluid components, computed at a constant temperature or pressure
 * over a number of composition intervals on a mass or mole basis.
 */
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBVLEDiagram : IThermoDiagram
    {

        Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents { get; set; }

        string FirstComponentStr { get; }

        string SecondComponentStr { get; }

        string ConstantTemperature { get; }

        string ConstantPressure { get; }

        CalculateAtConstant CalculateAt { get; }

        int NumberOfCompositionIntervals { get; }

        Basis CompositionBasis { get; }
    }
}
