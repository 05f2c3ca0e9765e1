using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ViewModel.Grid;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Base interface for all the header view models 
    /// The interface implementations maintain notion of propertypath, error/warning counts.
    /// </summary>
    public interface IHeaderViewModel : IGridHeaderViewModel, ICellViewModel, IDisposable, IReorderServiceCollectionItem, INotifyPropertyChanged
    {
        string Name { get; set; }

        /// <summary>
        /// Gets or Sets Indicating whether the Add Delete options are available for the header.
        /// </summary>
        bool CanAdd { get; }

        /// <summary>
        /// Get or Sets Indicating whether the Add Delete options are available for the header.
        /// </summary>
        bool CanShowMenu { get; }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        ICommand DeleteCommand { get; }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        ICommand AddCommand { get; }

        /// <summary>
        /// Returns the ModelPropertyPath for the given property
        /// </summary>
        /// <param name="propertyName">propertyname for which model property path has to be retrieved</param>
        /// <returns>the ModelPropertyPath for the given property</returns>
        string GetModelPropertyPath(string propertyName);
    }
}
