using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Distillation curve point carrying a temperature, stored in the owning assay's temperature
    /// collection.
    /// </summary>
    public class DistillationTemperature : Distillation, IDistillationTemperature
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(DistillationTemperature));

        /// <summary>
        /// Holds the private value for the "Temperature" property
        /// </summary>
        private double? temperature;

        /// <summary>
        /// Constructs the distillation temperature object on the client-side.
        /// </summary>
        /// <param name="owner">
        /// The owner of this Distillation temperature.
        /// </param>
        /// <param name="name">
        /// The name of the Distillation temperature.
        /// </param>
        public DistillationTemperature(IAssayType owner, string name)
            : base(owner, name, "DistillationTemperature")
        {
        }

        /// <summary>
        /// Constructs the distillation temperature object on the client-side from the server
        /// </summary>
        /// <param name="owner">
        /// The owner of this Distillation temperature.
        /// </param>
        /// <param name="item">
        /// The server side representation of the Distillation temperature.
        /// </param>
        public DistillationTemperature(IAssayType owner, ItemMsg item)
            : base(owner, item, "DistillationTemperature")
        {
        }
        
        /// <summary>
        /// Nullable so a point may have no temperature yet.
        /// </summary>
        [MarshalKey]
        public double? Temperature
        {
            get
            {
                return this.temperature;
            }
            set
            {
                this.SetProperty(ref this.temperature, value, "Temperature");
            }
        }

        /// <summary>
        /// Processes the dirty double items in the message for this DistillationTemperature
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this DistillationTemperature.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            // With no doubles in the message the whole step is skipped, base class doubles
            // included, so PercentDistilled is not touched.
            if (itemMsg.Doubles != null)
            {
                base.ProcessDirtyItemMsgDoubles(itemMsg);

                Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
            }
        }

        /// <summary>
        /// Gets the distillation temperature collection that this distillation temperature belongs to
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The owner must be an assay type; the cast below otherwise fails.
                AssertUtilities.IsKindOf(this.Owner, typeof(IAssayType));
                return ((IAssayType) this.Owner).DistillationTemperatures;
            }
        }
    }
}
