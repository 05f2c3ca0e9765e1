/*
 * Shows a model's condition declarations as a "Conditions" section of editor view models and keeps
 * one section-wide error flag in step with them. The base SectionViewModel holds the source
 * collection and the view-model list and calls the overrides below. CreateViewModel builds one
 * view model per declaration. SectionHasError is recomputed when the collection changes or when a
 * declaration raises a HasError change.
 */
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class ConditionSectionViewModel : SectionViewModel<ConditionDeclaration, EditorBaseConditionViewModel>
    {
        /// <summary>
        /// Passed unchanged to every EditorBaseConditionViewModel this section creates.
        /// </summary>
        private readonly EditorViewModelBase containerEditor;

        public ConditionSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<ConditionDeclaration> source, EditorViewModelBase containerEditor) 
            : base("Conditions", clientDataModel, source) {
    
            // CreateViewModel reads this field, so it has to be set before the next line creates
            // the item view models.
            this.containerEditor = containerEditor;
            ViewModelCollection.AddRange(GetNewItems(source));
            // Sets the first flag value; for example, three declarations with one HasError true
            // give SectionHasError true.
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ConditionDeclaration.HasError):
                    // Other property changes on a declaration leave the section flag alone.
                    RecalculateError();
                    break;
                default: break;
            }
        }

        protected override EditorBaseConditionViewModel CreateViewModel(ConditionDeclaration source)
        {
            return new EditorBaseConditionViewModel(source, containerEditor, ClientDataModel);
        }

        private void RecalculateError()
        {
            // Reads the model objects, not the view models; an empty collection gives false.
            SectionHasError = Source.Any(v => v.HasError);
        }
    }
}
