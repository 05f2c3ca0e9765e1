using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Distillation curve point carrying a gravity value, stored in the owning assay's gravity
    /// collection.
    /// </summary>
    public class DistillationGravity : Distillation, IDistillationGravity
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(DistillationGravity));

        /// <summary>
        /// Holds the private value for the "Gravity" property
        /// </summary>
        private double? gravity;

        /// <summary>
        /// Constructs the distillation gravity object on the client-side.
        /// </summary>
        /// <param name="owner">
        /// The owner of this Distillation Gravity.
        /// </param>
        /// <param name="name">
        /// The name of the Distillation Gravity.
        /// </param>
        public DistillationGravity(IAssayType owner, string name)
            : base(owner, name, "DistillationGravity")
        {
        }

        /// <summary>
        /// Constructs the distillation gravity object on the client-side from the server
        /// </summary>
        /// <param name="owner">
        /// The owner of this Distillation Gravity.
        /// </param>
        /// <param name="item">
        /// The server side representation of the Distillation Gravity.
        /// </param>
        public DistillationGravity(IAssayType owner, ItemMsg item)
            : base(owner, item, "DistillationGravity")
        {
        }

        /// <summary>
        /// Nullable so a point may have no gravity yet.
        /// </summary>
        [MarshalKey]
        public double? Gravity
        {
            get
            {
                return this.gravity;
            }
            set
            {
                this.SetProperty(ref this.gravity, value, "Gravity");
            }
        }

        /// <summary>
        /// Gets the Distillation Gravity Collection that this Distillation Gravity belongs to
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The owner must be an assay type; the cast below otherwise fails.
                AssertUtilities.IsKindOf(this.Owner, typeof(IAssayType));
                return ((IAssayType) this.Owner).DistillationGravities;
            }
        }

        /// <summary>
        /// Processes the dirty double items in the message for this DistillationGravity
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this DistillationGravity.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            // With no doubles in the message, nothing is applied, including the base class doubles
            // such as PercentDistilled.
            if (itemMsg.Doubles != null)
            {
                base.ProcessDirtyItemMsgDoubles(itemMsg);

                Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
            }
        }
    }
}
