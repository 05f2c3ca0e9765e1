using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// A flowsheet's editor as the shell (047) and the editor's plug-ins (048) see it; 048's
    /// <c>SimEditorViewModel</c> implements it.
    /// </summary>
    public interface ISimulationEditorViewModel : IDisposable
    {
        IFlowsheet Flowsheet { get; }

        IGraphicalFlowsheet GraphicalFlowsheet { get; }

        ISimObject SimObject { get; }

        ICanvasEditor CanvasTemplate { get; }

        bool IsSelected { get; set; }

        bool IsMainFlowsheetViewModel { get; }

        string Name { get; }

        /// <summary>The editors of the main flowsheet's graphical flowsheets (tabs).</summary>
        ObservableCollection<ISimulationEditorViewModel> FlowsheetViewModels { get; }

        T GetPlugin<T>() where T : class;

        IEnumerable<T> GetPlugins<T>() where T : class;

        bool HasSimObject(ISimObject simObject);

        void SelectAndFocus(ISimObject simObject);

        void SimulationChanged();
    }
}
