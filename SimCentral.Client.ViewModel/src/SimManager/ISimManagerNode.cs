/*
 * Declares a generic simulation manager node that exposes its wrapped T value, the view model
 * factory it uses and its expansion flag.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ISimManagerNode<T>
    {

        ISimManagerViewModelFactory Factory { get; }

        bool IsExpanded { get; set; }

        T Node { get; }

        void RefreshFlowSheetChildren();
    }
}
