using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Distillation curve point carrying a molecular weight, stored in the owning assay's molecular
    /// weight collection.
    /// </summary>
    public class DistillationMolecularWeight : Distillation, IDistillationMolecularWeight
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(DistillationMolecularWeight));

        /// <summary>
        /// Holds the private value for the "MolecularWeight" property
        /// </summary>
        private double? molecularWeight;

        /// <summary>
        /// Constructs the distillation molecularWeight object on the client-side.
        /// </summary>
        /// <param name="owner">
        /// The owner of this distillation molecularWeight.
        /// </param>
        /// <param name="name">
        /// The name of the distillation molecularWeight.
        /// </param>
        public DistillationMolecularWeight(IAssayType owner, string name)
            : base(owner, name, "DistillationMolecularWeight")
        {
        }

        /// <summary>
        /// Constructs the distillation molecularWeight object on the client-side from the server
        /// </summary>
        /// <param name="owner">
        /// The owner of this distillation molecularWeight.
        /// </param>
        /// <param name="item">
        /// The server side representation of the distillation molecularWeight.
        /// </param>
        public DistillationMolecularWeight(IAssayType owner, ItemMsg item)
            : base(owner, item, "DistillationMolecularWeight")
        {
        }

        /// <summary>
        /// Nullable so a point may have no molecular weight yet.
        /// </summary>
        [MarshalKey]
        public double? MolecularWeight
        {
            get
            {
                return this.molecularWeight;
            }
            set
            {
                this.SetProperty(ref this.molecularWeight, value, "MolecularWeight");
            }
        }

        /// <summary>
        /// Gets the distillation molecularWeight collection that this distillation molecularWeight belongs to
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The owner must be an assay type; the cast below otherwise fails.
                AssertUtilities.IsKindOf(this.Owner, typeof(IAssayType));
                return ((IAssayType) this.Owner).DistillationMolecularWeights;
            }
        }

        /// <summary>
        /// Processes the dirty double items in the message for this DistillationMolecularWeight
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this DistillationMolecularWeight.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            // With no doubles in the message the whole step is skipped, base class doubles
            // included, so a null dictionary never reaches the marshaler.
            if (itemMsg.Doubles != null)
            {
                base.ProcessDirtyItemMsgDoubles(itemMsg);

                Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
            }
        }
    }
}
