/*
 * Shows a model's external DLL interfaces as an "Externals" section of
 * ModelEditorExternalViewModel items with one error flag for the section. The base
 * SectionViewModel creates a view model per interface through CreateViewModel and forwards change
 * notifications. SectionHasError is recomputed after collection changes and when an interface
 * raises an IsError or Error change.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class ExternalSectionViewModel : SectionViewModel<ExternalDllInterface, ModelEditorExternalViewModel>
    {
        public ExternalSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<ExternalDllInterface> source) 
            : base("Externals", clientDataModel, source)
        {
            ViewModelCollection.AddRange(GetNewItems(source));
            // Initial flag value; no interfaces gives false.
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            // Runs after the base update, so newly added or removed interfaces are counted.
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both property names fall through to the same recount; any other name is ignored.
                case nameof(ExternalDllInterface.IsError):
                case nameof(ExternalDllInterface.Error):
                    RecalculateError();
                    break;
                default: break;
            }
        }

        protected override ModelEditorExternalViewModel CreateViewModel(ExternalDllInterface source)
        {
            return new ModelEditorExternalViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // True when at least one interface has Error set; for example, one failing DLL among
            // three gives true.
            SectionHasError = Source.Any(v => v.Error);
        }
    }
}
