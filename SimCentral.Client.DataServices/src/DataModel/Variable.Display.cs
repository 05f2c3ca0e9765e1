namespace SimCentral.Client.DataServices.DataModel
{
    using DataMarshaling;
    using Helpers;

    /// <summary>
    /// What the client's grids and inspectors show of a variable, as its item gives it: the value and
    /// limits of a scalar, its units, whether it is invariant, flowsheet-level, awaiting a change,
    /// and its tooltip.
    /// </summary>
    public partial class Variable
    {
        private double guiValue;
        private string guiDisplayUnits;
        private string serverDisplayUnits;
        private string defaultUnit;
        private double minValue;
        private double maxValue;
        private bool isInvariant;
        private bool isChangeRequired;
        private bool isTrackingGlobalOff;
        private bool isFlowsheetVariable;
        private string serverVarTooltip;

        /// <summary>
        /// The value of a scalar variable (in its internal unit, as the server holds it); a value set, as the
        /// user enters it in the display unit, is sent to the server as the user's.
        /// </summary>
        public double GuiValue { get => this.guiValue; set => this.SetGuiValue(this.UomConverter().Convert(this.InternalUnit, this.GuiDisplayUnits, this.GuiVarType, value), false, true); }

        /// <summary>The units the client shows the variable's values in.</summary>
        public string GuiDisplayUnits { get => this.guiDisplayUnits; set => this.SetProperty(ref this.guiDisplayUnits, value); }

        /// <summary>The display units the server gives the variable; the client shows its values in them.</summary>
        [MarshalKey("DisplayUnits")]
        public string ServerDisplayUnits
        {
            get => this.serverDisplayUnits;
            set
            {
                if (this.SetProperty(ref this.serverDisplayUnits, value))
                {
                    this.GuiDisplayUnits = value;
                }
            }
        }

        [MarshalKey]
        public string DefaultUnit { get => this.defaultUnit; set => this.SetProperty(ref this.defaultUnit, value); }

        [MarshalKey]
        public double MinValue { get => this.minValue; set => this.SetProperty(ref this.minValue, value); }

        [MarshalKey]
        public double MaxValue { get => this.maxValue; set => this.SetProperty(ref this.maxValue, value); }

        [MarshalKey]
        public bool IsInvariant { get => this.isInvariant; set => this.SetProperty(ref this.isInvariant, value); }

        [MarshalKey]
        public bool IsChangeRequired { get => this.isChangeRequired; set => this.SetProperty(ref this.isChangeRequired, value); }

        [MarshalKey]
        public bool IsTrackingGlobalOff { get => this.isTrackingGlobalOff; set => this.SetProperty(ref this.isTrackingGlobalOff, value); }

        [MarshalKey]
        public bool IsFlowsheetVariable { get => this.isFlowsheetVariable; set => this.SetProperty(ref this.isFlowsheetVariable, value); }

        /// <summary>The server's tooltip for the variable (its state, why it is in error).</summary>
        [MarshalKey]
        public string ServerVarTooltip { get => this.serverVarTooltip; set => this.SetProperty(ref this.serverVarTooltip, value); }
    }
}
