using System;

namespace TDMAccess
{
    /// <summary>
    /// This class extends the PureComponentData and implements methods for accessing Rackett specific property data
    /// This class is created when the user requests custom type of data to be retrieved through the GetCompData method.
    /// </summary>
    /// <remarks>
    /// The data indices are mapped to the array index of exposed class members as follows :
    /// <para><code lang="C#">
    /// Index Name   : Array Index : Format
    /// ZRA          : 3           : E15.8
    /// </code>
    /// </para>
    /// </remarks>
    public class RackettCompData : PureComponentData
    {
        #region User defined enumerations
        /// <exclude/>
        public enum DataIndex
        {
            /// <summary>
            /// The value 3 is the array index that ZRA maps to, as listed in the class remarks.
            /// Changing it breaks that mapping.
            /// </summary>
            ZRA = 3
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Default no argument constructor
        /// </summary>
        public RackettCompData() { }
        /// <summary>
        /// This constructor is called by the GetCompData to cast the Base PureComponentData to an instance of this class. This constructor
        /// intializes the properties of its base class.
        /// </summary>
        /// <param name="pureDat">Pure component (TDM) data for which this class is being constructed.</param>
        public RackettCompData(PureComponentData pureDat)
        {
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }
        #endregion

        #region Class member definitions
        /// <summary>
        /// Holds the ZRA value; it defaults to 0 until set.
        /// </summary>
        double zRa;
        #endregion

        #region Properties

        /// <summary>
        /// Property to get/set ZRA
        /// </summary>
        public double ZRA
        {
            get { return zRa; }
            set { zRa = value; }
        }

        #endregion

    }
}
