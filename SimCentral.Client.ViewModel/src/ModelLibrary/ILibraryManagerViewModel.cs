/*
 * Library manager view model contract: renaming a library by command, right-click or tab, reacting
 * to right mouse presses on an editor control, and giving its copy-paste context and data model.
 */
namespace SimCentral.Client.ViewModel.ModelLibrary
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ILibraryManagerViewModel
    {

        ILibraryCopyPasteContext CopyPasteContext { get; }

        void RenameLibrary(object commandParameter);

        void RightClickRename(object controlTextEditor);

        void RightMouseButtonDown(object controlTextEditor);

        void TabRename(object parameter);

        IClientDataModel ClientDataModel { get; }
    }
}
