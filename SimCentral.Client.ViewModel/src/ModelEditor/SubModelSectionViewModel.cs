/*
 * Lists a model's submodels in the editor and keeps a section-level error flag true while any
 * submodel has Error set. The base class keeps the view models in step with the source; this class
 * recomputes the flag after each source change and after any IsError change raised by a view
 * model.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class SubModelSectionViewModel : SectionViewModel<IModel, ModelEditorModelViewModel>
    {
        public SubModelSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<IModel> source)
            : base("Models", clientDataModel, source)
        {
            // Rows for existing submodels are built here; the base handles only later additions
            // and removals.
            ViewModelCollection.AddRange(GetNewItems(source));
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsError")
            {
                RecalculateError();
            }
        }

        protected override ModelEditorModelViewModel CreateViewModel(IModel source)
        {
            return new ModelEditorModelViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // Reads Error on the source models, not the view models; an empty source clears the
            // flag.
            SectionHasError = Source.Any(v => v.Error);
        }
    }
}
