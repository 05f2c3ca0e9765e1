/*
 * Contract for exporting a named library and importing a library.
 */
namespace SimCentral.Client.ViewModel.ModelLibrary
{
    public interface IImportExportLibraryManager
    {

        void ExportLibrary(string libraryName);

        void ImportLibrary();
    }
}
