/*
 * Fixes every badge constructor argument except the model and resource dictionary: a zero point, a
 * true flag, left and bottom alignment, and the "SfBadgingInputErrorIconTemplate" key for input
 * errors.
 */
using System.Windows;
using Syncfusion.UI.Xaml.Diagram;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    internal class InputErrorViewModel : BadgeAnnotationViewModel
    {

        public InputErrorViewModel(IModel model, System.Collections.IDictionary resourceDictionary) 
            : base(model, new Point(0d, 0d), true, HorizontalAlignment.Left,
                    VerticalAlignment.Bottom, resourceDictionary, "SfBadgingInputErrorIconTemplate")
        {
           
        }
    }
}
