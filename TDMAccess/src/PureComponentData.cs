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
            DIPPR,
            // the names TDM's editor uses for them
            NO_TYPE = -1,
            CRITICALS = CRITICAL,
            MOLECULAR = MOLCONST, MOLECULAR_CONSTANTS = MOLCONST,
            ENERGY = HEATFORMN, HEAT_ENERGY = HEATFORMN,
            OTHER_PROP = OTHERPROP, OTHERPROPRIETARY = OTHERPROP,
            PROPS = ALLPURE, CUSTOM_PROP = ALLPURE, OTHER = ALLPURE,
            TEMPDEP_PROP = TEMPDEP, TEMPERATEDEP = TEMPDEP, TDMUTIL_TEMPDEPDATA = TEMPDEP, ELECTROLYTE_DATA_ID = TEMPDEP,
            UNIFAC = STRUCTURE, ALL_UNIFAC_DATA = STRUCTURE, UNIFAC_COMPONENT_DATA_TYPE = STRUCTURE,
            ALPHA_COMPONENT_DATA_TYPE = ALPHA, ALPHACOMPLIA = ALPHA, e_alphanames = ALPHA,
            RACKETTTMD = RACKETT
        }


        #region Userdefined enumerations for TDM
        /// <exclude/>
        public string CompName;
        /// <exclude/>
        public Int64 ZaldelinId;

        #endregion
    }
}
