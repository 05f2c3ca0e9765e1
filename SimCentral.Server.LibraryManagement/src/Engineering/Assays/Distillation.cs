/*
 * Holds one row of assay distillation data (a percent distilled value plus its validation state)
 * and is the base for the gravity, molecular weight and temperature rows. Every value change
 * reruns validation. The virtual ValidateError clears all flags and messages, then refills a
 * per-type error map and the flags. ValidatePercentDistilled checks that percent distilled rises
 * strictly with SequenceId among sibling rows. Error reports the first stored message in a fixed
 * priority order, and HasTemplateError is true whenever that message is non-empty.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Interfaces;

    using Ixvoto.Utilities.Errors;

    using Resources;

    using SimCentral.Server.Shared;

    public class Distillation : SimObject, IDistillation
    {
        #region Fields

        /// <summary>
        /// Nullable so an empty cell differs from zero; a null value skips the range and ordering
        /// checks.
        /// </summary>
        private double? percentDistilled;

        protected IAssayType assayType;
        /// <summary>
        /// Set when the temperature order check in DistillationTemperature fails; the percent order
        /// check sets IsAscendingOrderErrorWithPercentDistilled instead.
        /// </summary>
        protected bool isAscendingOrderError;
        private bool isMissingDataError;
        protected bool isOutOfRangeError;

        /// <summary>
        /// Holds at most one error per DistillationErrorType, and AddError keeps the first one
        /// added, so the order of checks inside ValidateError decides which message survives.
        /// </summary>
        private readonly IDictionary<DistillationErrorType, IErrorInfo<DistillationErrorType>> mapping = new Dictionary<DistillationErrorType, IErrorInfo<DistillationErrorType>>();
        /// <summary>
        /// Protected so DistillationGravity can empty it under the findGravity option.
        /// </summary>
        protected readonly IDictionary<DistillationWarningType, IWarningInfo<DistillationWarningType>> warningsMapping = new Dictionary<DistillationWarningType, IWarningInfo<DistillationWarningType>>();

        #endregion Fields
        
        #region Constructor

        public Distillation(IAssayType owner, string name, ItemTypes type)
            : base(owner, name, type)
        {
            assayType = owner;
        }

        public Distillation(IAssayType owner, string name, Distillation source, ItemTypes type)
            : base(owner, name, source, type)
        {
            // assayType must be set before PercentDistilled is assigned, because the setter calls
            // the virtual ValidateError and derived overrides read assayType. At that point the
            // derived value field is still null, so a missing-field error may be recorded until
            // the derived constructor assigns its own value and revalidates.
            assayType = owner;
            PercentDistilled = source.PercentDistilled;
        }

        #endregion Constructor

        #region Properties
        
        public double? PercentDistilled
        {
            get
            {
                return percentDistilled;
            }
            set
            {
                // The setter runs the full row validation, then the ordering check again; because
                // AddError ignores a repeated error type, the second pass cannot duplicate
                // messages.
                percentDistilled = value;
                ValidateError();
                // With no argument the base version does nothing; derived rows override it to
                // check against their own sibling list.
                ValidatePercentDistilled();
            }
        }

        #endregion Properties

        #region Methods

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // parent must be an IAssayType or the cast throws; the copy takes PercentDistilled
            // through its setter and so is validated.
            return new Distillation((IAssayType)parent, newName, this, ItemTypes.DISTILLATIONTEMPERATURE);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
        }

        #endregion Methods

        #region Implementation of ISimObject

        public override bool HasTemplateError
        {
            get
            {
                // True when any of the four error types in CalculateError is stored; warnings do
                // not count.
                return !string.IsNullOrEmpty(Error);
            }
        }

        public string Error
        {
            get
            {
                // Recomputed from the error map on every read, not cached.
                return CalculateError();
            }
        }

        #endregion Implementation of ISimObject

        #region Implementation of IDistillation

        /// <summary>
        /// Flags if the data is valid for using it. Valid for calculation.
        /// </summary>
        public virtual bool HasValidData
        {
            get
            {
                // Derived rows also require their own value to be present.
                return PercentDistilled != null;
            }
        }

        /// <summary>
        /// Set when percent distilled is not strictly above the nearest earlier filled row or not
        /// strictly below the nearest later one; Clear resets it.
        /// </summary>
        public bool IsAscendingOrderErrorWithPercentDistilled
        {
            get;
            private set;
        }

        public bool IsAscendingOrderError
        {
            get
            {
                return this.isAscendingOrderError;
            }
        }

        public bool IsMissingDataError
        {
            get
            {
                return this.isMissingDataError;
            }
        }

        public bool IsOutOfRangeError
        {
            get
            {
                return this.isOutOfRangeError;
            }
        }

        public virtual string Warning
        {
            get
            {
                // DistillationGravity overrides this to report its boundary warning.
                return string.Empty;
            }
        }

        #endregion Implementation of IDistillation

        #region Implementation of IOmValidation

        /// <summary>
        /// Clears earlier errors, then only checks the 0 to 100 range; an empty percent distilled
        /// raises no error here, since the missing-field check covers it.
        /// </summary>
        public virtual void ValidateError()
        {
            // Clear also empties the warnings, so each pass starts with no errors and no warnings.
            Clear();

            if (PercentDistilled != null)
            {
                // Bounds are inclusive: 0 and 100 pass, while -1 or 100.5 raise a Data error.
                if ((PercentDistilled < 0) || (PercentDistilled > 100))
                {
                    this.isOutOfRangeError = true;
                    AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.Data, StringResources.PercentDistilledOutOfRangeError));
                }
            }
        }

        #endregion Implementation of IOmValidation

        #region Methods

        public void AddError(IErrorInfo<DistillationErrorType> error)
        {
            // The first error of a type wins. For example, a percent range error added by the base
            // pass hides a later gravity range error, because both are Data errors.
            if (!mapping.ContainsKey(error.ErrorType))
            {
                mapping[error.ErrorType] = error;
            }
        }

        public void AddWarning(IWarningInfo<DistillationWarningType> warning)
        {
            if (!warningsMapping.ContainsKey(warning.WarningType))
            {
                warningsMapping[warning.WarningType] = warning;
            }
        }

        private string GetErrorInfoAndToolTip(DistillationErrorType errorType)
        {
            IErrorInfo<DistillationErrorType> error;
            // Returning null when the type is absent lets the ?? chain in CalculateError fall
            // through to the next type.
            if (!mapping.TryGetValue(errorType, out error))
            {
                return null;
            }

            return error.Tooltip;
        }
        
        private string CalculateError()
        {
            // Priority is missing field, then data range, then below previous, then above next. A
            // row with both a range error and an order error shows the range message.
            return GetErrorInfoAndToolTip(DistillationErrorType.MissingField) ??
                   GetErrorInfoAndToolTip(DistillationErrorType.Data) ??
                   GetErrorInfoAndToolTip(DistillationErrorType.BelowMinumum) ?? 
                   GetErrorInfoAndToolTip(DistillationErrorType.AboveMaximum) ?? 
                   string.Empty;
        }
        
        /// <summary>
        /// Derived ValidateError overrides call this first, so errors from an earlier value never
        /// survive a new pass.
        /// </summary>
        public virtual void Clear()
        {
            this.isOutOfRangeError = false;
            IsAscendingOrderErrorWithPercentDistilled = false;
            this.isAscendingOrderError = false;
            this.isMissingDataError = false;
            this.mapping.Clear();
            this.warningsMapping.Clear();
        }

        protected void AddMissingFieldError(double? dataValue)
        {
            // Fails when exactly one of the two cells is filled, such as 50 with null or null with
            // 1.2; both empty or both filled pass.
            if ((PercentDistilled == null && dataValue != null) || (PercentDistilled != null && dataValue == null))
            {
                this.isMissingDataError = true;
                AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.MissingField, StringResources.EnterDataInBothColumnsError));
            }
        }

        protected virtual void ValidatePercentDistilled(IEnumerable<IDistillation> distillations = null)
        {
            // Null, the default, means there is no sibling list, so nothing is checked.
            if (distillations != null)
            {
                AddError(distillations);
            }
        }

        private void AddError(IEnumerable<IDistillation> distillations)
        {
            // validate for previous item
            var previous =
                distillations
                .OrderByDescending(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled != null && b.SequenceId < SequenceId);
            // The list includes this row, but the strict < on SequenceId excludes it and rows with
            // empty percent are skipped, so the comparison is against the nearest filled earlier
            // row.
            if (previous != null)
            {
                // Strict increase is required, so previous 30 and this 30 fail. When this
                // PercentDistilled is null, the lifted comparison is false and no order error is
                // raised.
                if (previous.PercentDistilled >= PercentDistilled)
                {
                    IsAscendingOrderErrorWithPercentDistilled = true;
                    AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.BelowMinumum, StringResources.GreaterThanPreviousRecordString));
                }
            }

            // validate for next item
            var next =
                distillations
                .OrderBy(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled != null && b.SequenceId > SequenceId);
            if (next != null)
            {
                // Example: with percents 10, 20, 15 by SequenceId, the 20 row sees next 15 <= 20
                // and gets AboveMaximum, while the 15 row gets BelowMinumum.
                if (next.PercentDistilled <= PercentDistilled)
                {
                    IsAscendingOrderErrorWithPercentDistilled = true;
                    AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.AboveMaximum, StringResources.LessThanNextRecordString));
                }
            }
        }
        
        #endregion Methods
    }
}
