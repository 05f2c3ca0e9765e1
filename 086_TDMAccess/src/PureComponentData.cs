using System;

namespace TDMAccess
{
    /// <summary>
    /// This class holds the basic identification of a pure component (TDM) data entry.
    /// </summary>
    public class PureComponentData
    {
        public PureComponentData()
        { }
        /// <exclude/>
        public enum PureCompDataType
        {
            BASIC,
            FIXED,//-Fixed property data
            CRITICAL,
            MOLCONST, //-Molecular constants
            HEATFORMN,
            OTHERPROP,//-Other properties
            ALLPURE,//-All pure component properties
            UNUSEDPROP,
            TEMPDEP,
            STRUCTURE,
            COSTALD,
            ALPHA,
            RACKETT,
            DIPPR
        }


        #region Userdefined enumerations for TDM
        /// <exclude/>
        public string CompName;
        /// <exclude/>
        public Int64 ZaldelinId;

        #endregion
    }
}
