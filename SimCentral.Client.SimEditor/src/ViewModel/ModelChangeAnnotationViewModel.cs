using System.Collections;
using System.ComponentModel;
using System.Windows;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The message under the shadow node while the user drags a model over the canvas (what the
    /// drop would do); the drag-drop messenger sets its text.
    /// </summary>
    internal class ModelChangeAnnotationViewModel : BaseBadgeAnnotationViewModel, INotifyPropertyChanged
    {
        private string modelChangeMessage;

        public ModelChangeAnnotationViewModel(IDictionary resourceDictionary)
            : base(HorizontalAlignment.Center, VerticalAlignment.Top)
        {
            Content = this;
            Offset = new Point(0.5, 1);
            UnitHeight = double.NaN;
            UnitWidth = double.NaN;
            LabelWidth = double.NaN;
            ReadOnly = true;
            ViewTemplate = resourceDictionary?["ModelChangeMessageTemplate"] as DataTemplate;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ModelChangeMessage
        {
            get => modelChangeMessage;
            set
            {
                if (modelChangeMessage == value)
                {
                    return;
                }

                modelChangeMessage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ModelChangeMessage)));
            }
        }
    }
}
