/*
 * Declares what an optimization set editor context exposes: an active optimization set and a
 * separately settable one selected for optimizing, with property change notification inherited
 * from INotifyPropertyChanged.
 */
namespace SimCentral.Client.ViewModel.OptimizationSet
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface IOptimizationSetEditorContext : System.ComponentModel.INotifyPropertyChanged
    {

        IOptimizationSet ActiveOptimizationSet { get; set; }

        IOptimizationSet SelectedOptimizationSetForOptimizing { get; set; }

        void UpdateSelectedOptimizationSetForOptimizing(IOptimizationSet optimizationSet);
    }
}
