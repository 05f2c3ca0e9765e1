using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBVLEDiagram : IThermoDiagram
    {

        Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents { get; set; }
    }
}
