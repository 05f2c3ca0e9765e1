using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Returns the status after attempting to import a simulation.
    /// </summary>
    [DataContract(Name = "ImportSimulationMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportSimulationMsg")]
    public class ImportSimulationMsg : IResponse, IExtensibleDataObject
    {
        #region Inner Classes

        /// <summary>
        ///     Status/type of import simulation being returned.
        /// </summary>
        [DataContract(Name = "ImportSimulationMsg.ImpStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportSimulationMsg")]
        public enum ImpStatus
        {
            /// <summary>
            /// The enum names are wire values. A value added here cannot be read by older clients.
            /// </summary>
            [EnumMember]
            NoStatus,
            [EnumMember]
            Invalid,
            [EnumMember]
            Locked,
            [EnumMember]
            FileImported
        }

        #endregion

        #region Data Members

        // Command status for the import simulation command
        [DataMemberAttribute]
        private ImpStatus importStatus;

        // Name of the simulation to be imported
        [DataMemberAttribute]
        private string name;

        // Mode of the imported simulation
        [DataMemberAttribute]
        private SimulationMode impSimMode;

        // Flag for Solve Sufficiency Enabled
        [DataMemberAttribute]
        private SolveSufficiencyEnabled solveSufficiencyMode;

        // Current slate of the imported simulation
        [DataMemberAttribute]
        private string impSimCurrentSlate;

        // The flowsheetname to which the imported simulation is linked
        [DataMemberAttribute]
        private string flowsheetName;

        // ObjectId of the imported simulation
        [DataMemberAttribute]
        private long simObjectId;

        #endregion

        #region Public Members

        /// <summary>
        /// The private fields above are the data members, so their names are the wire names. These
        /// properties only wrap them.
        /// </summary>
        public string FlowsheetName
        {
            get { return flowsheetName; }
            set { flowsheetName = value; }
        }

        public long SimObjectId
        {
            // This is 0 when the server did not set it.
            get { return simObjectId; }
            set { simObjectId = value; }
        }

        /// <summary>
        ///     Sets and returns the name of the impoted simulation.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        ///     Sets and returns the import status of the command.
        /// </summary>
        public ImpStatus ImportStatus
        {
            // This defaults to NoStatus until the server sets it.
            get { return importStatus; }
            set { importStatus = value; }
        }

        /// <summary>
        ///     Shows the mode of the imported simulation.
        /// </summary>
        public SimulationMode ImpSimMode
        {
            // The property name differs from the wire name "impSimMode". Renaming the field
            // changes the contract.
            get { return impSimMode; }
            set { impSimMode = value; }
        }

        /// <summary>
        /// Shows the Solve Sufficiency Mode(Enabled or Disabled) of the imported simulation.
        /// </summary>
        public SolveSufficiencyEnabled SolveSufficiencyMode
        {
            // On the wire this is the field "solveSufficiencyMode".
            get { return solveSufficiencyMode; }
            set { solveSufficiencyMode = value; }
        }

        /// <summary>
        ///     Gets and returns the current slate of the imported simulation.
        /// </summary>
        public string ImpSimCurrentSlate
        {
            // On the wire this is the field "impSimCurrentSlate". It is null when no slate was
            // set.
            get { return impSimCurrentSlate; }
            set { impSimCurrentSlate = value; }
        }

        /// <summary>
        /// Returns the array of slate details of the imported simulation
        /// </summary>
        [DataMember]
        public SlateMsg[] SlatesMsg { get; set; }

        /// <summary>
        /// Gets or sets string from which names of missing referenced libraries can be extracted
        /// </summary>
        [DataMember]
        public string MissingLibraryNames { get; set; }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion
    }
}
