/*
 * Abstract base for badge annotations tied to a model. The constructor rejects a null model or
 * resource dictionary and a null or empty template name, sets unit and label sizes to NaN, makes
 * rotation relative to the page, and takes its view DataTemplate from the resource dictionary by
 * template name. Dispose clears the model reference after the base cleanup has run.
 */
using System.Collections;
using System.Windows;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    abstract class BadgeAnnotationViewModel : BaseBadgeAnnotationViewModel
    {
        protected BadgeAnnotationViewModel(IModel model, Point offset, bool readOnly, 
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, IDictionary resourceDictionary, string templateName) : base(horizontalAlignment, verticalAlignment)
        {
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(model, "model", "");
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(resourceDictionary, "resourceDictionary", "");
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfStringNullOrEmptyArgument(templateName, "templateName", "");
                
            UnitHeight = double.NaN;
            UnitWidth = double.NaN;
            LabelWidth = double.NaN;
            RotationReference = Syncfusion.UI.Xaml.Diagram.RotationReference.Page;

            // Model can be set only here, and Dispose sets it to null, so code running after
            // disposal must not rely on it.
            Model = model;
            Offset = offset;
            ReadOnly = readOnly;

            // template for the super mini-view of the fraction lost and other info
            ViewTemplate = (DataTemplate)resourceDictionary[templateName];
        }

        /// <summary>
        // model (unit or flowsheet)
        /// </summary>
        public IModel Model { get; private set; }

        /// <summary>
        /// Clean-up.
        /// </summary>
        protected internal override void Dispose()
        {
            base.Dispose();

            Model = null;
        }
    }
}
