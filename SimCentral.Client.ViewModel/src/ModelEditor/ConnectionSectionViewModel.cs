/*
 * Shows a model's connections as a "Connections" section of ModelEditorConnectionViewModel items
 * and keeps a section-wide error flag. The base SectionViewModel calls CreateViewModel for each
 * connection and reports collection and item property changes to the overrides below. The flag is
 * recomputed after the collection changes and when a connection raises an IsError change.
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
    public class ConnectionSectionViewModel : SectionViewModel<Connection, ModelEditorConnectionViewModel>
    {
        public ConnectionSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<Connection> source) : base("Connections", clientDataModel, source) {
            ViewModelCollection.AddRange(GetNewItems(source));
            // Sets the first value of SectionHasError; with no connections it is false.
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            // Runs after the base has updated the view-model list, so the flag reflects the new
            // contents.
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Connection.IsError):
                    // Only IsError notifications trigger a recount; every other property name is
                    // ignored.
                    RecalculateError();
                    break;
                default: break;
            }
        }

        protected override ModelEditorConnectionViewModel CreateViewModel(Connection source)
        {
            return new ModelEditorConnectionViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // True as soon as one connection's Error is true; for example, four connections with
            // one failing give true.
            SectionHasError = Source.Any(v => v.Error);
        }
    }
}
