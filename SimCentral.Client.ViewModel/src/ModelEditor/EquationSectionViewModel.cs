/*
 * Shows a model's equations as an "Equations" section of ModelEditorEquationViewModel items and
 * keeps a section-wide error flag. The base SectionViewModel creates one view model per equation
 * through CreateViewModel. It also forwards collection and item property changes. The flag is
 * recomputed after collection changes and on each IsError notification.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class EquationSectionViewModel : SectionViewModel<IEquation, ModelEditorEquationViewModel>
    {
        public EquationSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<IEquation> source) : base("Equations", clientDataModel, source) {
            ViewModelCollection.AddRange(GetNewItems(source));
            // Initial value; SectionHasError is false for an empty equation list.
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            // Called after the base has synchronised the view models, so removals and additions
            // are both counted.
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IEquation.IsError):
                    // Other equation property changes do not affect the section flag.
                    RecalculateError();
                    break;
                default: break;
            }
        }

        protected override ModelEditorEquationViewModel CreateViewModel(IEquation source)
        {
            return new ModelEditorEquationViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // True when any equation's Error is set; for example, a single failing equation out of
            // ten gives true.
            SectionHasError = Source.Any(v => v.Error);
        }
    }
}
