using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a shape the user drew (a rectangle); its fill and
    /// border are the graphical object's styles.
    /// </summary>
    internal class SimShapeViewModel : SimGraphicalObjectViewModel
    {
        public SimShapeViewModel(ISimShape shape, IDictionary resourceDictionary, IServerWriter assignedWriter)
            : base(shape, assignedWriter)
        {
            SimShape = shape;
            ResourceDictionary = resourceDictionary;
        }

        public ISimShape SimShape { get; }

        protected IDictionary ResourceDictionary { get; }

        public override ISimObject SimObject => SimShape;
    }

    /// <summary>
    /// A shape that holds text the user types on the canvas; the text is the shape's "Text"
    /// string, sent to the server when it changes.
    /// </summary>
    internal class SimTextBoxViewModel : SimShapeViewModel
    {
        private static readonly string TextKey = ISimShape.SimShapeGraphicalProperties.Text.ToString();

        public SimTextBoxViewModel(ISimShape shape, IDictionary resourceDictionary, IServerWriter assignedWriter)
            : base(shape, resourceDictionary, assignedWriter)
        {
            SimShape.PropertyChanged += ShapePropertyChanged;
        }

        public string Text
        {
            get => SimShape.GetSValue(TextKey);
            set
            {
                if (value == Text)
                {
                    return;
                }

                SimShape.UpdateShape(new Dictionary<string, string> { { TextKey, value ?? string.Empty } }, null);
            }
        }

        private void ShapePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TextKey)
            {
                OnPropertyChanged(nameof(Text));
            }
        }

        public override void CleanUp()
        {
            SimShape.PropertyChanged -= ShapePropertyChanged;
            base.CleanUp();
        }
    }
}
