/*
 * Holds the settings of one binary diagram in a flowsheet: its component list, the two chosen
 * components, the constant temperature or pressure, the composition interval count and the
 * composition basis. Each property setter goes through the inherited SetProperty rather than
 * assigning the field directly. The diagram finds its own collection through the flowsheet that
 * owns it, and it implements the internal interface that the monitoring helpers cast to.
 */
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    //********************************************************************************************************
    // Item: Holds all the APIs applicable on BVLEDiagrams
    //********************************************************************************************************
   [HelpReferenceMapping("BVLEDiagram", "#653359", "Binary Phase Diagrams")]
    public class BVLEDiagram : ThermoDiagram, IInternalBVLEDiagram
    {
        /// <summary>
        /// Starts as an empty collection, so FluidComponents is not null until a caller assigns
        /// null.
        /// </summary>
        private Ixvoto.Utilities.ObservableRangeCollection<string> fluidComponents = new Ixvoto.Utilities.ObservableRangeCollection<string>();
        string firstComponentStr;
        string secondComponentStr;
        CalculateAtConstant calculateAt;
        int numberOfCompositionIntervals;
        string constantTemperature;
        string constantPressure;
        Basis compositionBasis;

        #region Constructor
        /// <summary>
        /// The fixed "BVLEDiagram" string is handed to the base constructor alongside the owner and
        /// name.
        /// </summary>
        public BVLEDiagram(IFlowsheet owner, string name)
            :base(owner, name, "BVLEDiagram")
        {
        }
        #endregion

        #region Public Properties
        public override ISimObjectCollection OwnerCollection
        {
            // Owner is cast to IFlowsheet on every read, so an owner of any other type makes this
            // getter throw InvalidCastException.
            get { return ((IFlowsheet)Owner).GetBvleDiagrams(); }
        }

        public Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents
        {
            get { return fluidComponents; }
            // Assigning a new collection replaces the reference, so code still holding the old
            // collection keeps seeing the old items.
            set { SetProperty(ref fluidComponents, value); }
        }

        public string FirstComponentStr
        {
            get { return firstComponentStr; }
            set { SetProperty(ref firstComponentStr, value); }
        }

        public string SecondComponentStr
        {
            get { return secondComponentStr; }
            set { SetProperty(ref secondComponentStr, value); }
        }
      
        /// <summary>
        /// Temperature and pressure are kept as strings, so this class does no numeric parsing or
        /// range checking of them.
        /// </summary>
        public string ConstantTemperature
        {
            get { return constantTemperature; }
            set { SetProperty(ref constantTemperature, value); }
        }

        public string ConstantPressure
        {
            get { return constantPressure; }
            set { SetProperty(ref constantPressure, value); }
        }

        public CalculateAtConstant CalculateAt
        {
            get { return calculateAt; }
            set { SetProperty(ref calculateAt, value); }
        }

        /// <summary>
        /// No bounds are checked here; any int, including zero or negative values, is stored as
        /// given.
        /// </summary>
        public int NumberOfCompositionIntervals
        {
            get { return numberOfCompositionIntervals; }
            set { SetProperty(ref numberOfCompositionIntervals, value); }
        }

        public Basis CompositionBasis
        {
            get { return compositionBasis; }
            set { SetProperty(ref compositionBasis, value); }
        }
        #endregion
    }
}
