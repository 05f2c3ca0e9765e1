/*
 * Adds a molecular weight value to a distillation row and revalidates whenever it or
 * PercentDistilled changes. Validation clears state, checks the percent range, requires both
 * values or neither, rejects weights below 16, and checks that percent distilled rises with
 * SequenceId across the assay's MolecularWeights list.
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

    internal class DistillationMolecularWeight : Distillation, IDistillationMolecularWeight
    {
        #region Fields

        private double? molecularWeight;

        #endregion Fields

        #region Constructor

        public DistillationMolecularWeight(IAssayType owner, string name)
            : base(owner, name, ItemTypes.DISTILLATIONMOLECULARWEIGHT)
        {
        }

        public DistillationMolecularWeight(IAssayType owner, string name, DistillationMolecularWeight source)
            : base(owner, name, source, ItemTypes.DISTILLATIONMOLECULARWEIGHT)
        {
            // The setter revalidates the copy once both values are set.
            MolecularWeight = source.MolecularWeight;
        }
        
        #endregion Constructor

        #region Fields

        /// <summary>
        /// Gets and sets the molecular weight.
        /// </summary>
        public double? MolecularWeight
        {
            get
            {
                return this.molecularWeight;
            }
            set
            {
                this.molecularWeight = value;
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
                // Both percent distilled and molecular weight must be present.
                return base.HasValidData && MolecularWeight != null;
            }
        }

        #endregion Fields

        #region Methods

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // parent must be an IAssayType or the cast throws.
            return new DistillationMolecularWeight((IAssayType)parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            // A visitor that is not an ILmSimObjectVisitor becomes null here, and the visit call
            // then throws NullReferenceException.
            var v = visitor as ILmSimObjectVisitor;
            this.VisitDistillationMolecularWeight(v);
        }

        /// <summary>
        /// Implements the ILmSimObjectVisitorMethod for distillation molecular weight.
        /// </summary>
        /// <param name="visitor">
        /// The visitor.
        /// </param>
        public void VisitDistillationMolecularWeight(ILmSimObjectVisitor visitor)
        {
            visitor.VisitDistillationMolecularWeight(this);
        }

        #endregion Methods

        #region Implementation of IOmValidation

        /// <summary>
        /// Validates distillation field and Percent distilled.
        /// </summary>
        public override void ValidateError()
        {
            // Clear runs first. Because AddError keeps the first error per type, a percent range
            // error from base.ValidateError hides the weight bound error, as both are Data errors.
            Clear();

            base.ValidateError();

            // validate if a missing value e.g. one has a value but the other is missing
            AddMissingFieldError(MolecularWeight);

            this.ValidateMolecularWeightBoundary();

            this.ValidatePercentDistilled(this.assayType.MolecularWeights.OfType<IDistillation>());
        }

        #endregion Implementation of IOmValidation

        private void ValidateMolecularWeightBoundary()
        {
            // Value has not yet been entered
            if (MolecularWeight != null)
            {
                // The lower bound is exclusive: 15.9 fails and 16 passes. No upper limit is
                // checked.
                if (MolecularWeight < 16)
                {
                    this.isOutOfRangeError = true;
                    this.AddError(new ErrorInfo<DistillationErrorType>(DistillationErrorType.Data, StringResources.MolecularWeightOutOfRangeError));
                }
            }
        }

        protected override void ValidatePercentDistilled(IEnumerable<IDistillation> distillations = null)
        {
            // Ignores the argument and always uses MolecularWeights, so the setter's no-argument
            // call still checks order.
            base.ValidatePercentDistilled(this.assayType.MolecularWeights.OfType<IDistillation>());
        }
    }
}
