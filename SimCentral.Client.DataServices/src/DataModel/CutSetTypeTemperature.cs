using System.Runtime.CompilerServices;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// One temperature range of a cut set, described by end temperature, number of cuts and
    /// increment; always owned by an ICutSetType.
    /// </summary>
    public class CutSetTypeTemperature : GraphicalContainer, ICutSetTypeTemperature
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(CutSetTypeTemperature));

        /// <summary>
        /// Holds the private value for the "EndTemperature" property
        /// </summary>
        private double endTemperature;

        /// <summary>
        /// Holds the private value for the "NumberOfCuts" property
        /// </summary>
        private int numberOfCuts;


        /// <summary>
        /// Holds the private value for the "TemperatureIncrement" property
        /// </summary>
        private double temperatureIncrement;

        #region Constructors

        /// <summary>
        /// Constructs the CutSetTypeTemperature object on the client-side
        /// </summary>
        /// <param name="owner">The owner of this cut.</param>
        /// <param name="name">The name of the cut.</param>
        public CutSetTypeTemperature(ICutSetType owner, string name)
            : base(owner, name, "CutSetTypeTemperature")
        {
        }

        /// <summary>
        /// Constructs the CutSetTypeTemperature object on the client-side from the server
        /// </summary>
        /// <param name="owner">The owner of this cut.</param>
        /// <param name="item">The server side representation of the cut.</param>
        public CutSetTypeTemperature(ICutSetType owner, ItemMsg item, string type)
            : base(owner, "CutSetTypeTemperature", item)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the EndTemperature for the cut
        /// </summary>
        [MarshalKey]
        public double EndTemperature
        {
            get
            {
                return this.endTemperature;
            }
            set
            {
                this.SetProperty(ref this.endTemperature, value, "EndTemperature");
            }
        }

        /// <summary>
        /// Gets or sets the NumberOfCuts for the cut
        /// </summary>
        [MarshalKey]
        public int NumberOfCuts
        {
            get
            {
                return this.numberOfCuts;
            }
            set
            {
                this.SetProperty(ref this.numberOfCuts, value, "NumberOfCuts");
            }
        }

        /// <summary>
        /// Gets or sets the TemperatureIncrement for the cut
        /// </summary>
        [MarshalKey]
        public double TemperatureIncrement
        {
            get
            {
                return this.temperatureIncrement;
            }
            set
            {
                this.SetProperty(ref this.temperatureIncrement, value, "TemperatureIncrement");
            }
        }

        /// <summary>
        /// Gets the owner collection for this cut as an spedification and not a simobject.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // The owner must be a cut set type; the cast below otherwise fails.
                AssertUtilities.IsKindOf(this.Owner, typeof(ICutSetType));
                return ((ICutSetType) this.Owner).TemperatureCutItems;
            }
        }

        #endregion Properties

        /// <summary>
        /// Processes the dirty int items in the message for this cut
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this cut.
        /// </param>
        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);

            // Fills NumberOfCuts and any other keyed int properties.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        /// <summary>
        /// Processes the dirty double items in the message for this cut
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this cut.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);

            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }
    }
}
