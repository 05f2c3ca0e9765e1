/*
 * Declares what a grid cell offers: its row and column, editable value and tooltip, selection and
 * row highlight flags, and a paste command with its header and tooltip text; every cell must be
 * disposable.
 */
namespace SimCentral.Client.ViewModel.Grid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;
    public interface ICellViewModel : IDisposable
    {

        /// <summary>
        /// CanPaste and IsPasteSupported are two separate flags, and this interface does not link
        /// them.
        /// </summary>
        bool CanPaste { get; }

        int Column { get; }

        bool IsPasteSupported { get; }

        bool IsRowHighlighted { get; set; }

        bool IsSelected { get; set; }

        ICommand PasteCommand { get; }

        string PasteHeader { get; }

        string PasteTooltip { get; }

        int Row { get; }

        string Tooltip { get; set; }

        string Value { get; set; }
    }
}
