using System.Runtime.CompilerServices;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Base for the distillation curve points; the subclasses add the measured value and name the
    /// owner collection they belong to.
    /// </summary>
    public class Distillation : GraphicalContainer, IDistillation
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Distillation));

        /// <summary>
        /// Holds the private value for the "PercentDistilled" property
        /// </summary>
        private double? percentDistilled;

        private bool isError;

        private bool isWarning;

        private string error;

        private string warning;

        /// <summary>
        /// Constructs the Distillation object on the client-side
        /// </summary>
        /// <param name="owner">
        /// The owner of this curve.
        /// </param>
        /// <param name="name">
        /// The name of the curve.
        /// </param>
        /// <param name="type">
        /// The type of the curve.
        /// </param>
        public Distillation(IAssayType owner, string name, string type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// Constructs the Distillation object on the client-side from the server
        /// </summary>
        /// <param name="owner">
        /// The owner of this Distillation.
        /// </param>
        /// <param name="item">
        /// The server side representation of the Distillation.
        /// </param>
        public Distillation(IAssayType owner, ItemMsg item, string type)
            : base(owner, type, item)
        {
        }

        /// <summary>
        /// Gets or sets PercentDistilled for this Distillation
        /// </summary>
        /// <returns>
        /// PercentDistilled for this Distillation.
        /// </returns>
        [MarshalKey]
        public double? PercentDistilled
        {
            get
            {
                return this.percentDistilled;
            }
            set
            {
                this.SetProperty(ref this.percentDistilled, value, "PercentDistilled");
            }
        }

        [MarshalKey]
        public bool IsError
        {
            get
            {
                return this.isError;
            }
            set
            {
                this.SetProperty(ref this.isError, value, "IsError");
            }
        }

        [MarshalKey]
        public string Error
        {
            get
            {
                return this.error;
            }
            set
            {
                this.SetProperty(ref this.error, value, "Error");
            }
        }

        [MarshalKey]
        public bool IsWarning
        {
            get
            {
                return this.isWarning;
            }
            set
            {
                this.SetProperty(ref this.isWarning, value, "IsWarning");
            }
        }

        [MarshalKey]
        public string Warning
        {
            get
            {
                return this.warning;
            }
            set
            {
                this.SetProperty(ref this.warning, value, "Warning");
            }
        }

        /// <summary>
        /// Processes the dirty double items in the message for this Distillation
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this Distillation.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);

            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        /// <summary>
        /// Booleans, ints and strings all pass through the same keyed marshaler, so IsError,
        /// IsWarning, Error and Warning follow the message key names.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }
    }
}
