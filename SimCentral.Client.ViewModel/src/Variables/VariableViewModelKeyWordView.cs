/*
 * Adapts the base variable view model for a keyword view: it is built with undo/redo operations
 * turned off and, when the badge is red, shows the range tooltip instead of the base badge
 * tooltip.
 */
namespace SimCentral.Client.ViewModel.Variables
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;

    public class VariableViewModelKeyWordView : VariableViewModel
    {
        /// <summary>
        /// The three arguments go straight to the base constructor, and the undo/redo flag is
        /// always passed as false.
        /// </summary>
        public VariableViewModelKeyWordView(IVariable variable,
                                            IClientDataModel clientDataModel,
                                            IMonitoringService monitoringService) : base(variable, clientDataModel, monitoringService, undoRedoOperationsProvided: false)
        {
        }

        [DependsOn(nameof(BadgeTooltip), nameof(IVariable.ServerVarTooltip))]
        public override string BadgeTooltip
        {
            get
            {
                // Any badge colour other than red keeps the base tooltip, and only red switches to
                // the range tooltip text.
                if (this.BadgeColor != BadgeColor.Red)
                {
                    return base.BadgeTooltip;
                }
                else
                {
                    return this.RangeBadgeToolTip;
                }
            }
        }
    }
}
