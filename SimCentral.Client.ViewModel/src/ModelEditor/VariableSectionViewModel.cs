/*
 * Lists a model's variables in the editor and keeps a section-level error flag true while any
 * variable has VarTypeError set. The base class keeps the view models in step with the source;
 * this class recomputes the flag after each source change and whenever a view model raises a
 * VarTypeError change.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class VariableSectionViewModel : SectionViewModel<IVariable, EditorBaseVariableViewModel>
    {
        public VariableSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<IVariable> source)
            : base("Variables", clientDataModel, source)
        {
            // Rows for existing variables are built here; the base reacts only to later collection
            // changes.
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
            if (e.PropertyName == nameof(EditorBaseVariableViewModel.VarTypeError))
            {
                RecalculateError();
            }
        }

        protected override EditorBaseVariableViewModel CreateViewModel(IVariable source)
        {
            return new EditorBaseVariableViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // Reads VarTypeError on the source variables; an empty source clears the flag.
            SectionHasError = Source.Any(v => v.VarTypeError);
        }
    }
}
