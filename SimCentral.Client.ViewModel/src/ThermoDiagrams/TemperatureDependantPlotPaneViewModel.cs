/*
 * Holds the fluid type given at construction so a temperature-dependent plot pane can read it; the
 * value cannot change afterwards.
 */
using SimCentral.Client.DataServices.Interfaces;


namespace SimCentral.Client.ViewModel.ThermoDiagrams
{
    public class TemperatureDependantPlotPaneViewModel
    {
        

        public TemperatureDependantPlotPaneViewModel(IFluidType fluidType)
        {
            FluidType = fluidType;
        }

        public IFluidType FluidType { get; private set; }


    }
}
