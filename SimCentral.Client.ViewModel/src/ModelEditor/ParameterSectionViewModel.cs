/*
 * Lists a model's parameters in the editor and keeps a section-level error flag true while any
 * parameter reports HasError. The base class keeps the view models in step with the source; this
 * class recomputes the flag after each source change and after any HasError change raised by a
 * view model.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class ParameterSectionViewModel : SectionViewModel<IParameter, EditorBaseParameterViewModel>
    {
        public ParameterSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<IParameter> source)
            : base("Parameters", clientDataModel, source)
        {
            // Rows for items already in the source are built here, since the base only reacts to
            // later changes.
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
            if (e.PropertyName == nameof(EditorBaseParameterViewModel.HasError))
            {
                RecalculateError();
            }
        }

        protected override EditorBaseParameterViewModel CreateViewModel(IParameter source)
        {
            return new EditorBaseParameterViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // Reads HasError on the source parameters rather than on the view models; an empty
            // source clears the flag.
            SectionHasError = Source.Any(v => v.HasError);
        }
    }
}
