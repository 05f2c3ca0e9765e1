/*
 * Backs a profile's plot node on the flowsheet canvas. The constructor gives it a single label
 * annotation, turns off rotation and listens to the main flowsheet so the label can be picked only
 * while label positions are unlocked. AddVariable passes a dropped variable's name to the owning
 * profile, which creates the item on the server. CleanUp detaches the flowsheet listener.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a profile's plot: labelled with the profile's name
    /// like a trend, and taking vectors as well as scalars; a variable dropped on it becomes a new
    /// item of the profile on the server.
    /// </summary>
    internal class SimProfileViewModel : SimGraphicalObjectViewModel, ISimPlotViewModel
    {
        private readonly IDisplayMessageService displayMessageService;

        public SimProfileViewModel(IPlotReference profileReference, IServerWriter assignedWriter, IDictionary resourceDictionary, IClientDataAccess dataAccess, IDisplayMessageService displayMessageService)
            : base(profileReference, assignedWriter)
        {
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            this.displayMessageService = displayMessageService;
            PlotReference = profileReference;
            SetAnnotations(new ObservableCollection<IAnnotation> { new SimPlotLabelViewModel(profileReference, resourceDictionary, dataAccess) });
            // Only the Rotatable flag is cleared; every other constraint set by the base class
            // stays.
            Constraints &= ~NodeConstraints.Rotatable;
            // Annotation constraints start from zero; the UpdateLabelLockState call at the end of
            // the constructor then adds Select back if labels are unlocked.
            AnnotationConstraints = 0;
            // The empty property name subscribes to every property change on the flowsheet, so
            // FlowsheetPropertyChanged filters by name itself.
            PropertyChangedEventManager.AddHandler(PlotReference.Sim.MainFlowsheet, FlowsheetPropertyChanged, string.Empty);
            UpdateLabelLockState();
        }

        public IPlotReference PlotReference { get; }

        public bool CanAddVector => true;

        public override ISimObject SimObject => PlotReference;

        public override string GraphicalObjectName => PlotReference.Owner.Name;

        public override string AutomationId => PlotReference.Owner.Name;

        public void AddVariable(string variableFullName)
        {
            // The as-cast gives null when the plot's owner is not a profile, and that null is
            // checked before the server call.
            var profile = PlotReference.Owner as IProfile;
            profile.ThrowIfNullArgument("profile");
            profile.CreateVariableItemOnServer(variableFullName);
        }

        /// <summary>
        /// The profile's label may be picked only while the flowsheet's labels are unlocked.
        /// </summary>
        public void UpdateLabelLockState()
        {
            if (PlotReference.Sim.MainFlowsheet.IsLabelPositionLocked)
            {
                AnnotationConstraints &= ~AnnotationConstraints.Select;
            }
            else
            {
                AnnotationConstraints |= AnnotationConstraints.Select;
            }
        }

        private void FlowsheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLabelPositionLocked")
            {
                UpdateLabelLockState();
            }
        }

        public override void CleanUp()
        {
            // This removes the same weak-event registration the constructor added, so the
            // flowsheet stops calling this node after cleanup.
            PropertyChangedEventManager.RemoveHandler(PlotReference.Sim.MainFlowsheet, FlowsheetPropertyChanged, string.Empty);
            base.CleanUp();
        }
    }
}
