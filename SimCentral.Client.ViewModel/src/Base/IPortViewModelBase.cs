/*
 * Exposes port editor view models as an observable collection, so bound views see items as they
 * are added and removed.
 */
namespace SimCentral.Client.ViewModel.Base
{
    using System.Runtime.CompilerServices;
    using DataServices.Interfaces;
    using ModelEditor;

    public interface IPortViewModelBase
    {
        System.Collections.ObjectModel.ObservableCollection<ModelEditorModelViewModel> PortsEditorViewModels { get; }
    }
}
