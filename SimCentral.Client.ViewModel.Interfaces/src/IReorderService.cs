namespace SimCentral.Client.ViewModel.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities.ViewModel;

    /// <summary>
    /// Moves the selected items of an editor's lists up, down, first or last, and sends their new
    /// sequence to the server; moves wait while the client still has changes to send.
    /// </summary>
    public interface IReorderService : IDisposable
    {
        bool CanProcessMoveRequest { get; set; }

        List<IReorderServiceCollectionItem> GetSelectedItems(string parameter);

        void SetSelectedItems(string parameter, IEnumerable<IReorderServiceCollectionItem> value);

        void ClearSelectedItems();
    }
}
