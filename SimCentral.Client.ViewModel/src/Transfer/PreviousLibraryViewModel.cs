/*
 * Imports one library file found by the folder scan into the library manager, while the base class
 * tracks whether a library with the same name already exists.
 */
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Transfer
{
    public class PreviousLibraryViewModel : PreviousTypeViewModel<ILibrary>
    {
        private readonly IClientDataModel clientDataModel;

        public PreviousLibraryViewModel(string filePath, IClientDataModel clientDataModel) : base(filePath, clientDataModel.LibraryManager.Libraries)
        {
            this.clientDataModel = clientDataModel;
        }

        public override void Import()
        {
            if (!ToImport)
            {
                return;
            }
            // Imported and ToImport change only if ImportLibrary returns without throwing, so a
            // failed import leaves the row still marked.
            clientDataModel.LibraryManager.ImportLibrary(FilePath, true);
            Imported = true;
            ToImport = false;
        }
    }
}
