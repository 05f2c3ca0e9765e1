namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    using System.Linq;
    using Interfaces;
    using Ixvoto.Utilities.Utilities;
    using Resources;
    using SimCentral.Server.LibraryManagement.Engineering.Assays;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A blend assay.
    /// </summary>
    /// <seealso cref="SimCentral.Server.Shared.SimObject" />
    /// <seealso cref="SimCentral.Server.LibraryManagement.Interfaces.IBlendAssay" />
    public class BlendAssay : SimObject, IBlendAssay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BlendAssay"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public BlendAssay(ISimObject owner, string name)
            : base(owner, name, ItemTypes.BlendAssay)
        {
            // A new assay counts at full weight until the client sends another ratio.
            AssayTypeProvider = new AssayTypeProvider(this);
            BlendRatio = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlendAssay"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="source">The source.</param>
        public BlendAssay(
            ISimObject owner,
            string name,
            IBlendAssay source)
            : base(owner, name, source, ItemTypes.BlendAssay)
        {
            // The base constructor has already read the source before this check runs, so a null
            // source may fail there first.
            source.ThrowIfNullArgument("The source blend assay can't be empty");

            // The copy gets its own provider bound to itself; the type string is then copied by
            // value, so the copy resolves its type independently of the source.
            AssayTypeProvider = new AssayTypeProvider(this);
            BlendRatio = source.BlendRatio;
            AssayTypeStr = source.AssayTypeStr;
            AssaySignature = source.AssaySignature;
        }

        /// <summary>
        /// Gets or sets the assay signature.
        /// </summary>
        public string AssaySignature { get; set; }

        /// <summary>
        /// Gets or sets the blend ratio.
        /// </summary>
        /// <value>
        /// The blend ratio.
        /// </value>
        public double BlendRatio { get; set; }

        /// <summary>
        /// Gets the type of the assay.
        /// </summary>
        /// <value>
        /// The type of the assay.
        /// </value>
        public IAssayType AssayType => AssayTypeProvider.AssayType;

        /// <summary>
        /// Gets or sets the assay type provider.
        /// </summary>
        /// <value>
        /// The assay type provider.
        /// </value>
        public IAssayTypeProvider AssayTypeProvider { get; set; }

        /// <summary>
        /// Gets or sets the type of the blend assay.
        /// </summary>
        public string AssayTypeStr
        {
            // The type string lives in the provider, so replacing AssayTypeProvider drops the
            // current type string.
            get => AssayTypeProvider.InstanceValue;
            set { AssayTypeProvider.InstanceValue = value; }
        }

        /// <summary>
        ///     Gets the blend assay status.
        /// </summary>
        public bool Status => AssayType != null
                              && !AssayType.HasTemplateError
                              && !CheckForDuplicateAssay();

        /// <summary>
        ///     Gets the blend assay status tooltip.
        /// </summary>
        public string StatusTooltip
        {
            get
            {
                // Checks run from the most basic fault outward, so the tooltip names only the
                // first problem: no selection, then an unresolved type, then template errors, then
                // duplicates.
                if (!AssayTypeProvider.IsEmptyInstanceValue())
                {
                    if (AssayType != null)
                    {
                        if (!AssayType.HasTemplateError)
                        {
                            // A null tooltip means the assay is valid and matches Status being
                            // true.
                            return CheckForDuplicateAssay() ? StringResources.DuplicateAssay : null;
                        }

                        return StringResources.SelectedAssayHasErrors;
                    }

                    return StringResources.BlendMissingAssay;
                }

                return StringResources.SelectAssay;
            }
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // If the visitor is not an ILmSimObjectVisitor the cast yields null and
            // VisitBlendAssay will throw on the call.
            VisitBlendAssay(visitor as ILmSimObjectVisitor);
        }

        /// <summary>
        ///     Copies to a new object the item.
        /// </summary>
        /// <param name="parent"> The parent if any. </param>
        /// <param name="newName">  Name of the new. </param>
        /// <returns>
        ///     The new copy.
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The parent must be an IBlend; any other owner throws an InvalidCastException here.
            return new BlendAssay((IBlend)parent, newName, this);
        }

        /// <summary>
        /// Visits the <see cref="BlendAssay"/>.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public void VisitBlendAssay(ILmSimObjectVisitor visitor)
        {
            visitor.VisitBlendAssayType(this);
        }

        /// <summary>
        ///     Sets the type of the SimObject.
        /// </summary>
        /// <param name="simObjectTypeStr"> The fluid type string. </param>
        public void SetSimObjectTypeString(string simObjectTypeStr)
        {
            AssayTypeStr = simObjectTypeStr;
        }

        /// <summary>
        /// Method to check that blend does not contain duplicate assays.
        /// </summary>
        /// <returns>
        /// True if blend has duplicated assay otherwise false.
        /// </returns>
        private bool CheckForDuplicateAssay()
        {
            // The owner must be an IBlend. Assays without a resolved type never count as
            // duplicates, and the match is by AssayType reference, so both assays of a duplicate
            // pair report it.
            return ((IBlend)Owner).BlendAssays.Any(
                       b => b != this && b.AssayType != null && b.AssayType == AssayType);
        }
    }
}
