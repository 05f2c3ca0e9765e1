using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;

    /// <summary>
    /// Support for parameter items when building a parameter array. This class encapsulates the common
    /// behavior between the kinds of parameter array association: parameters with an element name and
    /// misc array parameters.
    /// </summary>
    /// <seealso cref="ArrayItemSupport" />
    /// <seealso cref="IErrorReport" />
    public class ParameterArrayItemSupport : ArrayItemSupport, IErrorReport
    {
        private bool isSetByUser;
        private readonly LeafErrorState errorState;
        private IParameterState state;
        private BadgeColorManager badgeColorManager;
        /// <summary>
        /// Starts false, so an item reports no type error until a type check sets HasError; this flag
        /// is separate from the badge-driven input error.
        /// </summary>
        private bool hasTypeError = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterArrayItemSupport"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public ParameterArrayItemSupport(IParameterInstance owner) : base(owner)
        {
            // The error state is owned by this item, so its changes come back through the
            // Child*ErrorChanged callbacks below.
            this.errorState = new LeafErrorState(this);
        }

        /// <summary>
        /// Gets or sets the badge color of the value.
        /// </summary>
        /// <value>
        /// The badge color.
        /// </value>
        public string BadgeColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this value was set by user.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this value is set by user; otherwise, <c>false</c>.
        /// </value>
        public bool IsSetByUser
        {
            get => this.isSetByUser;
            set
            {
                this.isSetByUser = value;
                // Every write, even with an unchanged value, recomputes the badge and the rollup
                // error flags.
                this.UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Updates the badge color.
        /// </summary>
        public void UpdateBadgeColor()
        {
            // Before SetupStateAndBadgeColorManager runs there is no manager, so badge and error
            // updates are skipped.
            if (this.badgeColorManager != null)
            {
                this.badgeColorManager.UpdateBadgeColorOfStateObject();
                // Runs after the manager has refreshed BadgeColor, so the error flags follow the
                // new colour, not the old one.
                this.UpdateErrorStateForRollupPropagation();
            }
        }

        /// <summary>
        /// Setups the state and badge color manager. BadgeColorManager needs the IParameterstate (such as ProcessInputParameterState) and
        /// uses it to set the corresponding fields in ParameterArrayItemSupport.
        /// </summary>
        /// <param name="parameterState">The parameter state.</param>
        protected void SetupStateAndBadgeColorManager(IParameterState parameterState)
        {
            this.state = parameterState;
            this.badgeColorManager = new BadgeColorManager(parameterState);
            // Reset to the neutral colour first so the manager starts from a known value before
            // the first update.
            this.BadgeColor = "Transparent";
            this.UpdateBadgeColor();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has a Parameter type mismatch error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has an typemismatch error; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This not the same as LeafErrorState.InputError since parameter's ownership is not the same as
        /// LeafErrorState's owner.
        /// </remarks>
        public bool HasError
        {
            get => this.hasTypeError;
            set
            {
                this.hasTypeError = value;
                // Writing HasError overwrites the same input error flag that a later badge update
                // sets again from the colour, so the most recent of the two wins.
                this.errorState.SetInputError(value);
            }
        }

        private void UpdateErrorStateForRollupPropagation()
        {
            // Colours map to rollup errors: "Red" is an input error, "Yellow" is out of range, any
            // other colour clears both.
            this.errorState.SetInputError(this.BadgeColor == "Red");
            this.errorState.SetInputOutOfRangeError(this.BadgeColor == "Yellow");
        }

        /// <summary>
        /// Used to identify the object in error messages
        /// </summary>
        public string DebugName => this.Parent.Name + "[" + (this.state.Index) + "]";

        /// <summary>
        /// The error state associated with this object
        /// </summary>
        public IErrorState ErrorState => this.errorState;

        /// <summary>
        /// The owner of this error state
        /// </summary>
        public IErrorReport ErrorStateOwner => this.Parent as IErrorReport;

        /// <summary>
        /// Gets or sets a value indicating whether [model type changed].
        /// </summary>
        /// <value><c>true</c> if [model type changed]; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// This virtual property is overridden in ElementSupportParameter and MiscParameter. For more details see overridding comments.
        /// </remarks>
        public virtual bool ModelTypeChanged { get; set; }

        /// <summary>
        /// Updates if associated model type is changed.
        /// </summary>
        /// <remarks>
        /// This virtual method is overridden in ElementSupportParameter and MiscParameter. For more details see overridding comments.
        /// </remarks>
        public virtual void UpdateIfAssociatedModelTypeIsChanged()
        {
        }

        /// <summary>
        /// Call back from Owned object's property changed - called iff the object is
        /// owned by the item
        /// </summary>
        /// <param name="hasError">true if error encountered</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // Forwarded upward; ErrorStateOwner is null when the parent is not an IErrorReport,
            // and the call then throws.
            this.ErrorStateOwner.ChildInputErrorChanged(hasError);
        }

        /// <summary>
        /// This item cannot have child parser error states.
        /// </summary>
        /// <param name="hasError">true if error</param>
        public void ChildParserErrorChanged(bool hasError) 
        {
        }

        /// <summary>
        /// This item cannot have child input out of range error states.
        /// </summary>
        /// <param name="hasError">true if error</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            // Forwarded upward like input errors, although the summary says this item cannot have
            // such children.
            this.ErrorStateOwner.ChildInputOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// This item cannot have child input out of range error states.
        /// </summary>
        /// <param name="hasError">true if error</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Callback from Owned object's property changed - called iff the object is
        /// owned by the item
        /// </summary>
        /// <param name="hasError">true if error encountered</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Callback from Owned object's property changed - called iff the object is
        /// owned by the item
        /// </summary>
        /// <param name="hasError">true if error encountered</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Callback from Owned object's property changed - called iff the object is
        /// owned by the item
        /// </summary>
        /// <param name="hasError">true if error encountered</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Processes the on fluid type change.
        /// </summary>
        public virtual void ProcessOnFluidTypeChange()
        {
        }
    }
}
