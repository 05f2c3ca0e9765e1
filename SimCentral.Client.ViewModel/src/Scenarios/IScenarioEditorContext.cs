/*
 * Declares the scenario editor's shared state: the scenario being edited and the scenario chosen
 * for running, both raising change notifications.
 */
namespace SimCentral.Client.ViewModel.Scenarios
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface IScenarioEditorContext : System.ComponentModel.INotifyPropertyChanged
    {

        IScenario ActiveScenario { get; set; }

        IScenario SelectedScenarioForRunning { get; set; }
    }
}
