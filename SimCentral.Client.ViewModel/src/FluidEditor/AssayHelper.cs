/*
 * Builds a menu of assay types from the client's library manager libraries and the sim object's
 * own libraries, with each item wired to the supplied command.
 */
using SimCentral.Client.ViewModel.Parameters;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.FluidEditor
{
    public static class AssayHelper
    {
        public static IEnumerable<MenuItemViewModel> GetAssayTypesMenu(ISimObject simObject, IClientDataModel clientDataModel, ICommand  setAssayTypeCommand)
        {
            Collection<MenuItemViewModel> list = new Collection<MenuItemViewModel>();

            // When Sim is null the cast yields null, and the null-conditional below then passes
            // null libraries instead of failing.
            var sim = (ISimulationLibraries)simObject.Sim;

            ParameterHelper.UpdateAssayTypesCollection(list, clientDataModel.LibraryManager.Libraries, sim?.Libraries, setAssayTypeCommand);
            return list;
        }
    }
}
