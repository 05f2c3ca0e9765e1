/*
 * Wraps one parameter element as a grid row. The constructor records the element and its owner's
 * sequence id, registers the element with the monitoring service, and builds the Shift-gated
 * accept command. Most properties read live through the element's Owner or derive a badge state
 * from the element's BadgeColor. RemoveHandlers cancels the monitoring registration and then lets
 * the base class detach its property-changed handlers, so it has to be called when the row is
 * discarded.
 */
using System;
using System.Windows.Input;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.ViewModel.Parameters
{
    public class ParameterElementViewModel : ParameterElementViewModelBase, IGridDataItem
    {
        private readonly int _elementSequenceId;
        private readonly int _sequenceId;
        private readonly IParameterElement _parameterElement;
        private IMonitoringService _monitoringService;

        public ParameterElementViewModel(IParameterElement parameterElement, IClientDataModel clientDataModel,
                                        IMonitoringService monitoringService, int elementSeqId = -1) :
            base(parameterElement, clientDataModel)
        {
            _monitoringService = monitoringService;
            IsFavorite = false;
            _parameterElement = parameterElement;
            // When elementSeqId is left at its default of -1, the id is one past the owner's
            // ArraySize, so an ArraySize of 3 gives 4. Any other value, including other negatives,
            // is used as given.
            _elementSequenceId = (elementSeqId != -1) ? elementSeqId : _parameterElement.Owner.ArraySize + 1;
            GroupSequenceId = 1;
            // This is captured once, so the SequenceId override keeps this value even if
            // Owner.SequenceId changes later, whereas the base class reads it live.
            _sequenceId = parameterElement.Owner.SequenceId;

            AcceptCurrentValueCommand = new DelegateCommand(AcceptCurrentValue);

            // RemoveHandlers is the only place that undoes this registration.
            _monitoringService.GenericSubscribeIDataPoints<IParameterElement>(parameterElement);
        }

        public ICommand AcceptCurrentValueCommand { get; private set; }

        public IParameterElement ParameterElement { get { return _parameterElement; } }
        public int ElementSequenceId { get { return _elementSequenceId; } }
        public override int SequenceId { get { return _sequenceId; } }
        public bool Fixed { get; set; }
        public bool IsReadOnly
        {
            get { return IsParameterReadOnly; }
        }

        public int GroupSequenceId { get; set; }
        /// <summary>
        /// Rows whose owner has no group object get Int32.MaxValue, which places them after every
        /// real group in an ascending sort.
        /// </summary>
        public int ModelGroupSequenceId => _parameterElement?.Owner?.GroupObject?.SequenceId ?? Int32.MaxValue;
        public string ModelGroupDescription => _parameterElement?.Owner?.GroupObject?.Description ?? string.Empty;
        public bool GroupIsExpandedByDefault => _parameterElement?.Owner?.GroupObject?.IsExpandedByDefault ?? false;
        public bool IsChangeRequired { get; set; }
        public bool IsFavorite { get; set; }
        public string ParameterType { get { return _parameterElement.Owner.ServerParameterType; } }
        public string MinValue
        {
            get { return ParameterHelper.GetMinValue(_parameterElement.Owner); }
            set { ParameterHelper.SetMinValue(_parameterElement.Owner, value); }
        }
        public string MaxValue
        {
            get { return ParameterHelper.GetMaxValue(_parameterElement.Owner); }
            set { ParameterHelper.SetMaxValue(_parameterElement.Owner, value); }
        }

        public IModelElement AssociatedModelElement
        {
            get { return _parameterElement.Owner; }
        }
        public string FullModelPath
        {
            get { return Shared.Helpers.ExtractInformation.GetCompleteModelPath(_parameterElement.Owner); }
        }

        //Required badge indicator is still based on ParamterElement.BadgeColor.
        public BadgeColor RequiredBadgeColor
        {
            get
            {
                // Only Required passes through and every other color maps to None, so this badge
                // never shows any other state.
                return _parameterElement.BadgeColor == BadgeColor.Required ? BadgeColor.Required : BadgeColor.None;
            }
        }

        public bool IsValueConfirmationRequired
        {
            get
            {
                return _parameterElement.BadgeColor == BadgeColor.Required;
            }
        }
        public InvariantType InvariantType { get { return _parameterElement.Owner.InvariantType; } }

        public bool IsTrackingDefault
        {
            get
            {
                return _parameterElement.BadgeColor == BadgeColor.TrackDefault;
            }
        }
        public BadgeColor SetByUserBadgeColor
        {
            get
            {
                // Works the same way as RequiredBadgeColor, but for SetByUser only.
                return (_parameterElement.BadgeColor == BadgeColor.SetByUser) ? _parameterElement.BadgeColor : BadgeColor.None;
            }
        }

        public bool IsTrackingGlobal
        {
            get { return _parameterElement.Owner.IsTrackingGlobal; }
        }
        public bool IsTrackingGlobalOn
        {
            get
            {
                // A parameter that does not track global reports off even when IsTrackingGlobalOff
                // is false.
                return _parameterElement.Owner.IsTrackingGlobal && !_parameterElement.Owner.IsTrackingGlobalOff;
            }
            set
            {
                //When user clicks Track Model or Track Solver badges they have global context menu id change.
                //Would not allow user to change it manually.
            }
        }

        public string TrackingGlobalBadgeTooltip
        {
            get
            {
                // Falls back to the base BadgeTooltip, which prefers a range-error tooltip over
                // the badge-color tooltip.
                return (IsTrackingGlobalOn) ? StringResources.TrackingGlobalParamBadgeTooltip : this.BadgeTooltip;
            }
        }
        public string IsTrackingGlobalToolTip
        {
            get
            {
                return (!IsTrackingGlobalOn) ? StringResources.IsTrackingGlobalOffElem : StringResources.IsTrackingGlobalOnElem;
            }
        }
        public string FullName { get { return PrimaryKey; } }
        public bool HasChildElements
        {
            // An element has no children in the grid, so this is always false.
            get { return false; }
        }
        

        /// <summary>
        /// The command argument is ignored. Value comes through the base getter with any library
        /// prefix truncated, and numeric text is unit-converted before it is sent. Without Shift
        /// held, a click does nothing, which matches the hint in RequiredBadgeToolTip.
        /// </summary>
        public void AcceptCurrentValue(object parameter)
        {
            //This works only when shift is clicked
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
            {
                //Confirms the current value of the parameter i.e. it remains at the same as it's currently set 
                _parameterElement.AcceptCurrentValue(ConvertUIValueToServerValue(this.Value));
                
            }
        }

         public override void RemoveHandlers()
        {
            // Cancels the monitoring registration first, then calls the base, which detaches the
            // element and owner property-changed handlers.
            _monitoringService.GenericUnsubscribeIDataPoints<IParameterElement>(_parameterElement);
            base.RemoveHandlers();
        }

    }
}
