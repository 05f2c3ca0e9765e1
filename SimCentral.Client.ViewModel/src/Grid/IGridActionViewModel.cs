/*
 * Declares the grid-wide copy and paste actions as commands, each paired with menu header and
 * tooltip text; implementations must be disposable.
 */
namespace SimCentral.Client.ViewModel.Grid
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface IGridActionViewModel : IDisposable
    {

        ICommand CopyCommand { get; }

        string CopyHeader { get; }

        string CopyTooltip { get; }

        ICommand PasteCommand { get; }

        string PasteHeader { get; }

        string PasteTooltip { get; }
    }
}
