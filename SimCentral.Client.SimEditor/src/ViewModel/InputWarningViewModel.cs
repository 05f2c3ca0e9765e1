/*
 * Fixes every badge constructor argument except the model and resource dictionary: point (0.5, 0),
 * a true flag, center and bottom alignment, and the "SfBadgingInputWarningIconTemplate" key for
 * input warnings.
 */
using System.Windows;
using Syncfusion.UI.Xaml.Diagram;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    internal class InputWarningViewModel : BadgeAnnotationViewModel
    {

        public InputWarningViewModel(IModel model, System.Collections.IDictionary resourceDictionary)
            : base(model, new Point(0.5, 0d), true, HorizontalAlignment.Center,
                    VerticalAlignment.Bottom, resourceDictionary, "SfBadgingInputWarningIconTemplate")
        {
            
        }
    }
}
