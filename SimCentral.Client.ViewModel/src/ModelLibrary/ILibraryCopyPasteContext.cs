/*
 * Holds the simulation object chosen as the library's copy-paste source.
 */
namespace SimCentral.Client.ViewModel.ModelLibrary
{
    using SimCentral.Client.DataServices.Interfaces;

    public interface ILibraryCopyPasteContext
    {

        ISimObject CopyPasteSource { get; set; }
    }
}
