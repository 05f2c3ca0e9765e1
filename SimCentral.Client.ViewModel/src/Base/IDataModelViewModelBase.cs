/*
 * Contract for a view model tied to the client data model, with a sequence id and its owning
 * object, per-column error text, change notification, renaming and cleanup.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Base
{
    public interface IDataModelViewModelBase
    {
        IClientDataModel ClientDataModel { get; }
        int SequenceId { get; }
        ISequencible SequenceIdObject { get; }
        string Error { get; set; }

        void CleanUp();
        /// <summary>
        /// renameType defaults to "Rename" when callers leave it out.
        /// </summary>
        void SimObjectRename(string newName, ISimObject simObject, string renameType = "Rename");
        string this[string columnName] { get; }
        event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string propertyName = null);
    }
}
