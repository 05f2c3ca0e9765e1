namespace TDMAccess
{
    /// <summary>
    /// Codes shared by the TDM data access classes. Where a code names an entry of an existing
    /// enumeration it takes that entry's value.
    /// </summary>
    public class TDMConstants
    {
        /// <summary>Temperature-dependent correlation categories (TempDepCompData correlation indexes).</summary>
        public enum TempDepCorrCateg : long
        {
            _H_Ideal_real = (long)TempDepCompData.CorrelationIndex.IdealEnthalpy,
            _ENTHALPY = (long)TempDepCompData.CorrelationIndex.LiquidEnthalpy,
            _LATENT_HEAT = (long)TempDepCompData.CorrelationIndex.LatentHeat
        }

        /// <summary>Temperature-dependent regression data variables (CalcOption.e_DSVARS).</summary>
        public enum TempDepData
        {
            VAP_PRESS = (int)CalcOption.e_DSVARS.DSVARS_VP,
            _LATENT_HEAT = (int)CalcOption.e_DSVARS.DSVARS_LATHEAT
        }

        /// <summary>Which member of the enthalpy correlation family is meant.</summary>
        public enum PropDependency
        {
            Critical, NormalBoiling, Zero
        }

        /// <summary>Library bank types, numbered as the library passwords number them.</summary>
        public enum LibBankType
        {
            _PURECOMP = 1
        }

        /// <summary>Isothermal/isobaric mode of a regression data set (e_DSISO).</summary>
        public enum DATA_MODE
        {
            _MIXED = (int)e_DSISO.DSISO_NONE
        }

        /// <summary>
        /// Basis of a correlation (TempDepCompData.MOLEBASISCODES). An enthalpy per mole is a
        /// per-weight unit on the mole basis, as the ThermoML import stores kJ/mol.
        /// </summary>
        public enum BasisDG : long
        {
            MOLE = (long)TempDepCompData.MOLEBASISCODES.M,
            MOLE_WEIGHT = (long)TempDepCompData.MOLEBASISCODES.M
        }

        /// <summary>Logarithm basis of a correlation (e_logBasis).</summary>
        public enum LogBasis : long
        {
            NONE = (long)e_logBasis.NONE
        }

        /// <summary>Enthalpy property unit codes (TempDepCompData.UOMCODES); J/mol is J/g on the mole basis.</summary>
        public enum EnthPropCategories : long
        {
            _J_PER_MOLE = (long)TempDepCompData.UOMCODES.ENTH_JG
        }
    }

    /// <summary>Library constants.</summary>
    public class LibDBConstants
    {
        /// <summary>Library node types (LibraryNode.TYPE); VL is the vendor (system) library.</summary>
        public enum e_LNType
        {
            VL = (int)LibraryNode.TYPE.LIB_SYSTEM
        }
    }

    /// <summary>Attribute data types of the library banks.</summary>
    public enum BKP_DataType : short
    {
        BKP_LONG, BKP_DOUBLE, BKP_CHARACTER, BKP_ENUMERATION
    }

    /// <summary>The local library types that can hold a primary library (LibraryNode.TYPE).</summary>
    public enum e_LibraryType
    {
        LIBRARY_LOCAL_TYPE_MYDB = LibraryNode.TYPE.LIB_USER,
        LIBRARY_LOCAL_TYPE_LEGIBDB = LibraryNode.TYPE.LIB_GROUP
    }

    /// <summary>Bank types by name.</summary>
    public enum e_BankType
    {
        PURECOMP
    }

    /// <summary>Temperature unit codes of a correlation (TEMPUNIT), as TdmUtils reads them.</summary>
    public enum PropertyID
    {
        PID_UOM_TEMP_K = 10, PID_UOM_TEMP_C = 11, PID_UOM_TEMP_R = 12, PID_UOM_TEMP_F = 13
    }

    /// <summary>The property group of an ALPHA bank's parameters.</summary>
    public enum AlphaProps
    {
        ALPHAPARMS = PureComponentData.PureCompDataType.ALPHA
    }
}
