/*
 * Shows a model's custom messages as a "Messages" section of EditorBaseCustomMessageViewModel
 * items with one error flag for the whole section. The base SectionViewModel supplies the source
 * list and calls CreateViewModel for each message. It reports collection changes and per-item
 * property changes back here. SectionHasError is recalculated on each collection change and on
 * each HasError notification from a message.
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
    public class CustomMessageSectionViewModel : SectionViewModel<ICustomMessage, EditorBaseCustomMessageViewModel>
    {
        public CustomMessageSectionViewModel(IClientDataModel clientDataModel, ObservableCollection<ICustomMessage> source) : base("Messages", clientDataModel, source) {
            ViewModelCollection.AddRange(GetNewItems(source));
            // Initial flag value; an empty message list gives false.
            RecalculateError();
        }

        protected override void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceCollectionChanged(sender, e);
            // Added or removed messages can change the flag, so it is recomputed after the base
            // has updated the view models.
            RecalculateError();
        }

        protected override void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICustomMessage.HasError):
                    // Any other property change on a message is ignored by the section.
                    RecalculateError();
                    break;
                default: break;
            }
        }

        protected override EditorBaseCustomMessageViewModel CreateViewModel(ICustomMessage source)
        {
            return new EditorBaseCustomMessageViewModel(source, ClientDataModel);
        }

        private void RecalculateError()
        {
            // Any is true if at least one message reports HasError; two clean messages and one
            // faulty one give true.
            SectionHasError = Source.Any(v => v.HasError);
        }
    }
}
