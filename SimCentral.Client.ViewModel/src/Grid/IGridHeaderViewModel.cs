/*
 * Declares a grid header: the grid item it stands for, its row and column, editable value and
 * highlight state, plus delete, edit, copy and paste abilities with their commands, headers and
 * tooltips.
 */
namespace SimCentral.Client.ViewModel.Grid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;
    /// <summary>
    /// Inherits the reorder-service collection item contract, so every header must also meet that
    /// contract's members.
    /// </summary>
    public interface IGridHeaderViewModel : Ixvoto.Utilities.ViewModel.IReorderServiceCollectionItem
    {
        bool CanDelete { get; }

        IGridItem TableItem { get; }


        bool CanCopy { get; }

        bool CanEdit { get; }

        bool CanPaste { get; }

        int Column { get; }

        ICommand CopyCommand { get; }

        string CopyHeader { get; }

        string CopyTooltip { get; }

        bool IsCopySupported { get; }

        bool IsPasteSupported { get; }

        int Row { get; }

        ICommand PasteCommand { get; }

        string PasteHeader { get; }

        string PasteTooltip { get; }

        bool IsHighlighted { get; }

        string Value { get; set; }
    }
}
