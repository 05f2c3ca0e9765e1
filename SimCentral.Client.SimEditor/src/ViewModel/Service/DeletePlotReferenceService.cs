using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// Asks the user, when trend or profile references are deleted from the canvas, whether their plots go too
    /// (Yes: the plots, with all their references; No: only the selected references; Cancel: nothing of them), as
    /// <see cref="DeleteManager"/> reads the answer. The plots are named by their owners' names.
    /// </summary>
    [Export(typeof(IDeletePlotReferenceService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class DeletePlotReferenceService : IDeletePlotReferenceService
    {
        private readonly IDisplayMessageService displayMessageService;

        [ImportingConstructor]
        public DeletePlotReferenceService(IDisplayMessageService displayMessageService)
        {
            this.displayMessageService = displayMessageService;
        }

        public MessageBoxResult ShowConfirmationOnPlotReferenceDelete(ICollection<ISimObject> plotReferences)
        {
            var plots = string.Join(", ", plotReferences.Select(reference => reference.Owner.Name).Distinct());
            var message = string.Format(CultureInfo.CurrentCulture, SimEditorResources.DeletePlotReferenceMessage, plots);
            return displayMessageService.DisplayMessage(message, SimEditorResources.DeletePlotReferenceCaption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }
    }
}
