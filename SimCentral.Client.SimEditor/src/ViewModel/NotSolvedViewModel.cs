/*
 * Read-only badge for a model, aligned bottom right with offset (1, 0), that draws with the
 * "SfBadgingNotSolvedIconTemplate" template from the given resource dictionary.
 */
using System.Collections;
using System.Windows;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    class NotSolvedViewModel : BadgeAnnotationViewModel
    {
        public NotSolvedViewModel(IModel model, IDictionary resourceDictionary) :
            base(model, new Point(1,0), true, 
                HorizontalAlignment.Right, VerticalAlignment.Bottom, resourceDictionary, "SfBadgingNotSolvedIconTemplate")
        { }

    }
}
