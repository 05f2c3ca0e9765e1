/*
 * Adds a gravity value to a distillation row. Setting Gravity or PercentDistilled reruns a
 * validation chain: the percent range check, a missing-field check pairing the two values, a
 * gravity bound chosen by the assay's GravityOptions, and percent ordering against the assay's
 * Gravities list. A user-entered gravity may also get a boundary warning from the assay, which
 * Warning reports; under findGravity, warnings are cleared. DisplayGravity passes the stored value
 * through the API gravity conversion when gravity is user-entered and the gravity unit is not
 * specific gravity.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    using System.Collections.Generic;
    using System.Linq;

    using Engineering.Visitors;

    using Interfaces;

    using Ixvoto.Utilities.Errors;

    using Resources;

    using SimCentral.Server.Shared;

    internal class DistillationGravity : Distillation, IDistillationGravity
    {
        #region Fields

        private double? gravity;

        #endregion Fields

        #region Constructor

        public DistillationGravity(IAssayType owner, string name)
            : base(owner, name, ItemTypes.DISTILLATIONGRAVITY)
        {
        }

        public DistillationGravity(IAssayType owner, string name, DistillationGravity source)
            : base(owner, name, source, ItemTypes.DISTILLATIONGRAVITY)
        {
            // Assigning through the setter revalidates the copy now that both values are in place.
            Gravity = source.Gravity;
        }
        
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets and sets the gravity.
        /// </summary>
        public double? Gravity
        {
            get
            {
                return this.gravity;
            }
            set
            {
                this.gravity = value;
                this.ValidateError();
            }
        }

        public double? DisplayGravity
        {
            get
            {
                if (!this.gravity.HasValue)
                {
                    return null;
                }

                // gravity to display is in API Gravity if selection is Api Gravity (UserEntered, and configured uom is not Specific Gravity)
                if (!this.assayType.GravityOptions.Equals(DistillationGravityOptions.findGravity) && !this.assayType.DistillationGravityUom.Equals("Specific Gravity", System.StringComparison.OrdinalIgnoreCase))
                {
                    return UomConverter.ConvertFromSpecificGravityToApiGravity(this.gravity.Value);
                }
                return this.gravity;
            }
        }

        /// <summary>
        /// Flags if the data is valid for using it. Valid for calculation.
        /// </summary>
        public override bool HasValidData
        {
            get
            {
                // Both percent distilled and gravity must be present.
                return base.HasValidData && Gravity != null;
            }
        }

        public override string Warning
        {
            get
            {
                return CalculateWarning();
            }
        }

        #endregion Properties

        #region Methods

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // parent must be an IAssayType or the cast throws.
            return new DistillationGravity((IAssayType)parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            // Callers must pass an ILmSimObjectVisitor; with any other visitor the as-cast yields
            // null and the visit call throws NullReferenceException.
            var v = visitor as ILmSimObjectVisitor;
            this.VisitDistillationGravity(v);
        }

        /// <summary>
        /// Implements the ILmSimObjectVisitorMethod for distillation gravity.
        /// </summary>
        /// <param name="visitor">
        /// The visitor.
        /// </param>
        public void VisitDistillationGravity(ILmSimObjectVisitor visitor)
        {
            visitor.VisitDistillationGravity(this);
        }

        #endregion Methods

        #region Implementation of IOmValidation

        /// <summary>
        /// Validates distillation field and Percent distilled.
        /// </summary>
        public override void ValidateError()
        {
            // Order matters below: AddError keeps the first error per type, so a percent range
            // error from the base pass hides a gravity range error.
            Clear();

            // value has been added
            base.ValidateError();

            // validate if a missing value e.g. one has a value but the other is missing
            this.AddMissingFieldError(this.Gravity);

            this.ValidateOutOfBoundaryError();

            // The override below swaps in the same Gravities list regardless of the argument.
            this.ValidatePercentDistilled(this.assayType.Gravities.OfType<IDistillation>());
        }

        private void ValidateOutOfBoundaryError()
        {
            // Value has not yet been entered
            if (this.Gravity == null)
            {
                // A missing gravity is left to AddMissingFieldError; no bound or warning applies.
                return;
            }

            // An option value that matches neither case adds no error or warning.
            switch (assayType.GravityOptions)
            {
                case DistillationGravityOptions.userEntered:
                    {
                        // Zero is rejected for an entered gravity: 0 fails, and 0.85 goes on to
                        // the warning check.
                        if (this.Gravity <= 0)
                        {
                            this.isOutOfRangeError = true;
                            this.AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.Data, StringResources.SpecificGravityOutOfRangeError));
                            // This break leaves the switch, so an out-of-range value gets no
                            // warning on top of its error.
                            break;
                        }

                        // validate warning
                        var warningMessage = this.assayType.ValidateGravityWarning((double)this.Gravity);
                        // A null or empty message from the assay means there is no warning.
                        if (!string.IsNullOrEmpty(warningMessage))
                        {
                            this.AddWarning(new WarningInfo<DistillationWarningType>(DistillationWarningType.BoundaryWarning, warningMessage));
                        }

                        break;
                    }
                case DistillationGravityOptions.findGravity:
                    {
                        // Here zero is allowed and only negatives fail, unlike the userEntered
                        // case.
                        if (this.Gravity < 0)
                        {
                            this.isOutOfRangeError = true;
                            this.AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.Data, StringResources.WatsonKGravityOutOfRangeError));
                        }

                        // Any earlier warning is dropped under this option, so Warning reads
                        // empty.
                        this.warningsMapping.Clear();
                        break;
                    }
            }
        }

        #endregion Implementation of IOmValidation

        protected override void ValidatePercentDistilled(IEnumerable<IDistillation> distillations = null)
        {
            // Ignores the argument and always uses the assay's Gravities, so the no-argument call
            // from the PercentDistilled setter still checks order.
            base.ValidatePercentDistilled(this.assayType.Gravities.OfType<IDistillation>());
        }

        #region Methods

        private string CalculateWarning()
        {
            return GetWarningInfoAndToolTip(DistillationWarningType.BoundaryWarning) ?? string.Empty;
        }

        private string GetWarningInfoAndToolTip(DistillationWarningType warningType)
        {
            IWarningInfo<DistillationWarningType> warning;
            if (!this.warningsMapping.TryGetValue(warningType, out warning))
            {
                // Returns an empty string rather than null, so the ?? in CalculateWarning only
                // matters for a null tooltip.
                return string.Empty;
            }

            return warning.Tooltip;
        }

        #endregion Methods
    }
}
