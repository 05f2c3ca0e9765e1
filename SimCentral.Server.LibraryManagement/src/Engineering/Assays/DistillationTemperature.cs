/*
 * Adds a temperature value to a distillation row and checks two orderings across the assay's
 * Temperatures rows: temperature and percent distilled must each rise strictly with SequenceId.
 * Setting either value reruns validation in this order: clear, percent range, missing-field
 * pairing, temperature order, then percent order. The temperature order check sets
 * IsAscendingOrderError and the percent order check sets
 * IsAscendingOrderErrorWithPercentDistilled. Both report through the same BelowMinumum and
 * AboveMaximum error types, so the check that runs first supplies the stored error.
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

    public class DistillationTemperature : Distillation, IDistillationTemperature
    {
        #region Fields

        private double? temperature;

        #endregion Fields

        #region Constructor

        public DistillationTemperature(IAssayType owner, string name)
            : base(owner, name, ItemTypes.DISTILLATIONTEMPERATURE)
        {
        }

        public DistillationTemperature(IAssayType owner, string name, DistillationTemperature source)
            : base(owner, name, source, ItemTypes.DISTILLATIONTEMPERATURE)
        {
            // The setter revalidates the copy once both values are set.
            this.Temperature = source.Temperature;
        }
        
        #endregion Constructor

        #region Fields

        /// <summary>
        /// Gets and sets the temperature.
        /// </summary>
        public double? Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                this.temperature = value;
                this.ValidateError();
            }
        }

        /// <summary>
        /// Flags if the data is valid for using it. Valid for calculation.
        /// </summary>
        public override bool HasValidData
        {
            get
            {
                // Both percent distilled and temperature must be present.
                return base.HasValidData && Temperature != null;
            }
        }

        #endregion Fields

        #region Methods

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // parent must be an IAssayType or the cast throws.
            return new DistillationTemperature((IAssayType)parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            // A visitor that is not an ILmSimObjectVisitor becomes null here, and the visit call
            // then throws NullReferenceException.
            var v = visitor as ILmSimObjectVisitor;
            this.VisitDistillationTemperature(v);
        }

        /// <summary>
        /// Implements the ILmSimObjectVisitorMethod for distillation temperature.
        /// </summary>
        /// <param name="visitor">
        /// The visitor.
        /// </param>
        public void VisitDistillationTemperature(ILmSimObjectVisitor visitor)
        {
            visitor.VisitDistillationTemperature(this);
        }

        #endregion Methods

        #region Implementation of IOmValidation

        /// <summary>
        /// Validates distillation temperature and percent distilled.
        /// </summary>
        public override void ValidateError()
        {
            // Clear runs first so stale errors from the earlier values are gone before the checks
            // below add new ones.
            Clear();

            // value has been added
            base.ValidateError();

            // validate if a missing value e.g. one has a value but the other is missing
            AddMissingFieldError(Temperature);

            // validate temperature values
            ValidateTemperature();

            this.ValidatePercentDistilled(this.assayType.Temperatures.OfType<IDistillation>());
        }

        #endregion Implementation of IOmValidation

        #region Methods

        private void ValidateTemperature()
        {
            // An empty temperature skips the order check; the missing-field check covers a
            // half-filled row.
            if (Temperature != null)
            {
                AddError();
            }
        }

        private void AddError()
        {
            // Finds the nearest earlier row by SequenceId that has a temperature; the strict <
            // excludes this row, and empty rows are skipped.
            var previous = this.assayType.Temperatures.OrderByDescending(b => b.SequenceId).FirstOrDefault(b => b.Temperature != null && b.SequenceId < SequenceId);
            if (previous != null)
            {
                // Strict increase is required, so previous 100 and this 100 fail.
                if (previous.Temperature >= Temperature)
                {
                    this.isAscendingOrderError = true;
                    AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.BelowMinumum, StringResources.GreaterThanPreviousRecordString));
                }
            }

            var next = this.assayType.Temperatures.OrderBy(b => b.SequenceId).FirstOrDefault(b => b.Temperature != null && b.SequenceId > SequenceId);
            if (next != null)
            {
                // Example: with temperatures 100, 150, 140, the 150 row sees next 140 and gets
                // AboveMaximum, while the 140 row sees previous 150 and gets BelowMinumum.
                if (next.Temperature <= Temperature)
                {
                    this.isAscendingOrderError = true;
                    AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.AboveMaximum, StringResources.LessThanNextRecordString));
                }
            }
        }

        protected override void ValidatePercentDistilled(IEnumerable<IDistillation> distillations = null)
        {
            // Ignores the argument and always uses Temperatures, so the no-argument call from the
            // PercentDistilled setter still checks percent order.
            base.ValidatePercentDistilled(this.assayType.Temperatures.OfType<IDistillation>());
        }

        #endregion Methods
    }
}
