/*
 * Declares what a model or equation variable offers, on top of IModelElement and
 * IDataPointsEntity. Much of its state comes as read-only Server* values beside settable Gui*
 * values. It has a specification lock for each mode (process, dynamics, fluid flow) and one for
 * the current mode. Changes to the value, bounds, default and array size go through methods that
 * return Task<bool>, so callers await a bool result. Array elements are addressed either by name
 * or by index.
 */
using System.Threading.Tasks;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Linq;
namespace SimCentral.Client.DataServices.Interfaces
{
    using Helpers;

    /// <summary>
    /// A variable of a model or equation.
    /// </summary>
    public interface IVariable : IModelElement, IDataPointsEntity
    {
        bool IsCompList { get; }

        bool IsConnectorVariable { get; }

        /// <summary>The specification state (fixed or free) the lock keeps in the current mode.</summary>
        bool SpecificationFromTypeInCurrentMode { get; }

        /// <summary>
        /// Settable, unlike the three per-mode lock properties further down, which are read-only.
        /// </summary>
        CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode { get; set; }

        string VarTypeAttribute { get; set; }

        /// <summary>
        /// Observable, so bound views are notified when elements are added or removed.
        /// </summary>
        ObservableRangeCollection<VariableElement> VariableElements { get; }

        int ArraySize { get; set; }

        string CompList { get; set; }

        /// <summary>
        /// A property despite its verb-style name, so it is read without call parentheses and
        /// returns a List&lt;string&gt;.
        /// </summary>
        System.Collections.Generic.List<string> GetComponents { get; }

        string GuiVarType { get; set; }

        string InternalUnit { get; set; }

        bool IsScalar { get; set; }

        bool IsTrackingGlobal { get; set; }

        void PreDelete();

        void ProcessEntity(SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entityParser);

        /// <summary>
        /// Addresses one array element by its name; the overload below takes its index instead, and
        /// both return a Task&lt;bool&gt;.
        /// </summary>
        Task<bool> VariableElementGuiSetValue(double value, string elementName, bool isSetByUser);

        Task<bool> VariableElementGuiSetValue(double value, int index, bool isSetByUser);

        string ServerVarType { get; }

        double DefaultValue { get; }

        double GuiValue { get; set; }

        string GuiDisplayUnits { get; set; }

        string ServerDisplayUnits { get; }

        string DefaultUnit { get; }

        double MinValue { get; }

        double MaxValue { get; }

        bool IsInvariant { get; }

        bool IsChangeRequired { get; set; }

        bool IsTrackingGlobalOff { get; }

        bool IsFlowsheetVariable { get; }

        string ServerVarTooltip { get; }

        string ActualVariableKey { get; }

        string ConditionName { get; set; }

        bool ConnectToTopLevel { get; set; }

        string Dimension { get; set; }

        string DimensionChoices { get; }

        /// <summary>
        /// Read-only lock state for each mode; the current mode's lock is the settable
        /// SpecificationLockInCurrentMode.
        /// </summary>
        CommonConstants.SpecificationLockOptions ProcessSpecificationLocked { get; }

        CommonConstants.SpecificationLockOptions DynamicsSpecificationLocked { get; }

        CommonConstants.SpecificationLockOptions FluidFlowSpecificationLocked { get; }

        string FluidLinkVariableChoices { get; }

        string FluidTypeLinkVariable { get; }

        string FluidTypeLinkVariableMax { get; }

        string FluidTypeLinkVariableMin { get; }

        string GuiPrecision { get; set; }

        bool GuiIsSetByUser { get; set; }

        string InvalidMinMaxTooltip { get; }

        bool IsMinMaxInvalid { get; set; }

        bool IsFavorite { get; }

        bool IsFavoriteOverridden { get; }

        bool IsFixedInDeterministic { get; }

        bool IsGlobal { get; }

        bool IsSpecifiedOverriddenDirectly { get; }

        bool IsUomSetByUser { get; }

        /// <summary>
        /// ServerProcess, ServerDynamics and ServerFluidFlow are settable bools, one per mode,
        /// beside the per-mode lock properties above.
        /// </summary>
        bool ServerProcess { get; set; }

        bool ServerDynamics { get; set; }

        bool ServerFluidFlow { get; set; }

        string SolvedStatus { get; }

        bool TotalizedVariable { get; }

        bool VarTypeError { get; set; }

        string VarTypeStatusToolTip { get; set; }

        string Group { get; }

        IGroup GroupObject { get; }

        BadgeColor BadgeColor { get; }

        string BadgeTooltip { get; }

        IErrorInfoCollection ErrorList { get; }

        bool IsSetByUser { get; }

        bool IsTrackingDefault { get; }

        bool IsValueConfirmationRequired { get; }

        bool IsValueOutOfRange { get; }

        bool IsOrphan { get; }

        bool IsSpecifiedOverridden { get; }

        int SpecSet { get; }

        bool ServerFixed { get; }

        bool ServerError { get; }

        string ServerFixFreeToolTip { get; }

        double ServerValue { get; }

        System.Collections.ObjectModel.ObservableCollection<string> Units { get; }

        IVariableType GetVariableType();

        void AcceptCurrentValue();

        /// <summary>
        /// Takes a nullable double, as do the min, max and default setters below, while SetGuiValue
        /// takes a plain double with explicit default and user flags.
        /// </summary>
        Task<bool> GuiSetValue(double? value);

        Task<bool> SetGuiValue(double value, bool isDefault, bool isSetByUser);

        Task<bool> GuiSetMinValue(double? value);

        Task<bool> GuiSetMaxValue(double? value);

        Task<bool> GuiSetDefaultValue(double? value);

        Task<bool> GuiSetArraySize(int size);

        /// <summary>
        /// Element-level fixed setter, again overloaded by element name or by index.
        /// </summary>
        Task<bool> VariableElementSetFixed(bool value, string elementName);

        Task<bool> VariableElementSetFixed(bool value, int index);
    }
}
