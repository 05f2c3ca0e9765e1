/*
 * Base for overview grid tabs: a header name, a server request flag, and the property definitions
 * with the selected one, all announced through INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    public interface IOverviewGridTabViewModel : INotifyPropertyChanged
    {
        string TabHeaderName { get; }

        bool CanSendServerRequest { get; }

        IReadOnlyList<IPropertyDefinition> Properties { get; }

        IPropertyDefinition SelectedProperty { get; set; }
    }
}
