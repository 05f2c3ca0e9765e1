/*
 * Adds a library-view command that creates a "CutSetType" item type in the library passed as its
 * parameter. It is exported as one shared part, and for a missing library or one without an owner,
 * the command is enabled only when the selected role can edit libraries.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.ExtensibilityPoints;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.ModelLibrary;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel
{
    [LibraryViewExtension]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CutSetContextMenu
    {
        private readonly Lazy<IClientDataModel> clientDataModel;

        /// <summary>
        /// The command creates a new cut-set type in the library it is given.
        /// </summary>
        [ImportingConstructor]
        public CutSetContextMenu(Lazy<IClientDataModel> clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            this.CreateCutSetTypeCommand = new DelegateCommand<ILibrary>(lib => lib.CreateItemType("CutSetType"), this.CanExecute);
        }

        [CommandInformation(60, "CreateCutSetContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand CreateCutSetTypeCommand { get; private set; }

        /// <summary>
        /// Owned libraries are always allowed; for the rest, a null data model or role yields false
        /// rather than an exception.
        /// </summary>
        private bool CanExecute(ILibrary lib)
        {
            if (lib == null || lib.Owner == null)
            {
                return clientDataModel.Value?.SelectedRole?.CanEditLibrary ?? false;
            }

            return true;
        }
    }
}
