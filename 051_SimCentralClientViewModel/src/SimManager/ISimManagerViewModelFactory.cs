namespace SimCentral.Client.ViewModel.SimManager
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ISimManagerViewModelFactory
    {

        SimManagerModelViewModel GetFromModel(IModel model);

        PlotViewModel GetFromPlot(IPlot newItem);
    }
}
