using System.Collections.Generic;
using System.Windows;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices
{
    public interface IDeletePlotReferenceService
    {
        /// <summary>
        /// Displays a message box showing a confirmation request to plot references owners for delete.
        /// </summary>
        /// <param name="plotReferences">plot references closure</param>
        /// <returns>MessageBoxResult</returns>
        MessageBoxResult ShowConfirmationOnPlotReferenceDelete(ICollection<ISimObject> plotReferences);
    }
}
