using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.FluidEditor
{
    /// <summary>
    /// The menu of the cut set types a blend can take: those of the loaded libraries and of the
    /// object's simulation (as <see cref="AssayHelper"/> does for assay types).
    /// </summary>
    public static class CutSetHelper
    {
        public static IEnumerable<MenuItemViewModel> GetCutSetTypesMenu(ISimObject simObject, IClientDataModel clientDataModel, ICommand setCutSetTypeCommand)
        {
            Collection<MenuItemViewModel> list = new Collection<MenuItemViewModel>();

            var sim = (ISimulationLibraries)simObject.Sim;

            ParameterHelper.UpdateCutSetTypesCollection(list, clientDataModel.LibraryManager.Libraries, sim?.Libraries, setCutSetTypeCommand);
            return list;
        }
    }
}
