using System;

namespace TDMAccess
{
    /// <summary>Utility class that stores temperature correlation data for a specific pure component.</summary>
    public class TempDepCompData : PureComponentData
    {
        /// <summary>enum values representing the correlation type.</summary>
        /// <remarks>The order of these elements is important, their enum location is their index.
        /// the values defined here must match the order in \PureComps\PCLib\Source\TempDepCompData.cs</remarks>
        public enum CorrelationIndex : long
        {
            /// <summary>The correlation stores the data from the Vapor Pressure Table</summary>
            VaporPressure = 0,
            /// <summary>The correlation stores the data from the Ideal Vapor Enthalpy Table</summary>
            IdealEnthalpy,
            /// <summary>The correlation stores the data from the MaxEntLiq Table</summary>
            LiquidEnthalpy,
            /// <summary>The correlation stores the data from the Heat of Vaporization Table</summary>
            LatentHeat,
            /// <summary>The correlation stores the data from the Liquid Mass Density Table</summary>
            LiquidDensity,
            /// <summary>The correlation stores the data from the Liquid Thermal Conductivity Table</summary>
            LiquidThermal,
            /// <summary>The correlation stores the data from the Vapor Thermal Conductivity Table</summary>
            VaporThermal,
            /// <summary>The correlation stores the data from the Liquid Viscosity Table</summary>
            LiquidViscosity,
            /// <summary>The correlation stores the data from the Vapor Viscosity Table</summary>
            VaporViscosity,
            /// <summary>The correlation stores the data from the Surface Tension Table</summary>
            SurfaceTension,
            /// <summary>The correlation stores the data from the Thermal Expansion Protions of the Critical Properties Table</summary>
            Expansion,
            /// <summary>The correlation stores the data from the Solid Enthalpy Table</summary>
            SolidEnthalpy,
            /// <summary>The correlation stores the data from the Solid Mass Density Table</summary>
            SolidDensity
        };

        /// <summary>enum values representing the index of each variable in the Index array</summary>
        /// <remarks>The order of these elements is important, their enum location is their index.
        /// the values defined here must match the order of \PureComps\PCLib\Source\TempDepCompData.cs</remarks>
        public enum DataOrderIndex
        {
            /// <summary>Location of EQNNUM in the Index array</summary>
            EQNNUM,
            /// <summary>Location of TEMPUNIT in the Index array</summary>
            TEMPUNIT,
            /// <summary>Location of PROPUNIT in the Index array</summary>
            PROPUNIT,
            /// <summary>Location of LOGBASIS in the Index array</summary>
            LOGBASIS,
            /// <summary>Location of MOLEWTBASIS in the Index array</summary>
            MOLEWTBASIS,
            /// <summary>Location of NUMCOEFFS in the Index array</summary>
            NUMCOEFFS,
            /// <summary>Location of MINTEMP in the Index array</summary>
            MINTEMP,
            /// <summary>Location of MAXTEMP in the Index array</summary>
            MAXTEMP,
            /// <summary>Location of a COEFF in the Index array</summary>
            COEFF
        };

        /// <summary>possible values for the logarithm basis the correlations were created with</summary>
        /// <remarks>The values defined here must match the values defined in \PureComps\PCLib\Source\DataCodes.cs</remarks>
        public enum LOGBASISCODES : long
        {
            /// <summary>value used for natural logarithmic base</summary>
            LN = 1,	//ln
            /// <summary>value used for [base 10] logarithmic basis</summary>
            LOG	//log
        };

        /// <summary>possible values for the mole weight basis the correlations were created with</summary>
        /// <remarks>The values defined here must match the values defined in \PureComps\PCLib\Source\DataCodes.cs</remarks>
        public enum MOLEBASISCODES : long
        {
            /// <summary>value used when the correlation was created without needing mole weight dependance</summary>
            NONE = 0,	//na
            /// <summary>value used when the correlation was created with mole based dependance</summary>
            M,			//mole
            /// <summary>value used when the correlation was created with mass (weight) based dependance</summary>
            WT			//mass
        };

        /// <summary>possible values for the temperataure units the correlations were created with</summary>
        /// <remarks>The values defined here must match the values defined in \PureComps\PCLib\Source\UnitCodes.cs (abcissa group values)</remarks>
        public enum TEMPERATURECODES : long
        {
            /// <summary>value used when the correlation was created with degrees Kelvin temperature dependance</summary>
            K = 10,		//temp_K
            /// <summary>value used when the correlation was created with degrees Rankine temperature dependance</summary>
            R = 12,		//temp_R
            /// <summary>value used when the correlation was created with degrees Celcius temperature dependance</summary>
            C = 11,		//temp_C
            /// <summary>
            /// Degrees Fahrenheit. These codes are not in numeric order (K 10, C 11, R 12, F 13),
            /// so the stored number, not the declaration order, is what TEMPUNIT holds.
            /// </summary>
            F = 13		//temp_F
        };

        /// <summary>possible values for the curve ordinate the correlations were created using</summary>
        /// <remarks>The values defined here must match the values defined in \PureComps\PCLib\Source\UnitCodes.cs (ordinate values)</remarks>
        public enum UOMCODES : long	//y-axis units
        {
            /// <summary>
            /// Each code appears to pair a group prefix with a unit number, such as 1010 for
            /// temperature in Kelvin. Only the numbers themselves must match the library; their
            /// order here does not matter.
            /// </summary>
            TEMP_K = 1010,      //temp_K
            TEMP_C = 1011,      //temp_C
            TEMP_R = 1012,      //temp_R
            TEMP_F = 1013,      //temp_F
            PRES_NM = 4012,     //press_Nm2
            PRES_PA = 4014,     //press_Pa
            PRES_KPA = 4015,    //press_kpa
            PRES_BAR = 4017,    //press_bar
            PRES_MMHG = 4019,   //press_mmhg
            PRES_KGCM2 = 4021,  //press_kgm2
            PRES_ATM = 4025,    //press_atm
            PRES_PSIA = 4026,   //press_psia
            PRES_DCM = 4010,    //press_dcm
            PRES_MPA = 4016,    //press_mpa
            PRES_INHG = 4032,   //press_inhg
            PRES_MBAR = 4033,   //press_mbar
            DENS_KGLIT = 19018, //dens_kgl
            DENS_GCM = 19063,   //kg_l
            DENS_KGM = 19081,   //dens_kgm3
            DENS_LBFT = 19091,  //dens_lbft3
            DENS_GLIT = 19012,  //dens_gl
            DENS_LBGAL = 19026, //dens_lbgal
            DENS_LBBBL = 19030, //dens_lbbbl
            DENS_KGCM = 19073,  //dens_kgdm3
            DENS_GM = 19067,    //dens_gdm2
            DENS_LBIN = 19089,  //dens_lbin3
            ENTH_JKG = 28012,   //e_jkg
            ENTH_KJKG = 28018,  //e_kjkg
            ENTH_KCALKG = 28036, //e_kcalkg
            ENTH_BTULB = 28070, //e_btuib
            ENTH_JG = 28010,    //e_ig
            ENTH_KJG = 28016,   //e_kjg
            ENTH_CALG = 28028,  //e_calg
            ENTH_CALKG = 28030, //e_calkg
            ENTH_KCALG = 28034, //e_kcalg
            COND_WMK = 35010,   //cond_wmk
            /// <summary>
            /// Shares a comment label with COND_WMK but carries a different code, so both numbers
            /// have to stay accepted as they are.
            /// </summary>
            COND_WMK2 = 35011,  //cond_wmk
            COND_CALS = 35018,  //cond_calcms
            COND_KWMK = 35014,  //cond_kwmk
            COND_KCALH = 35022, //cond_kcathm
            COND_BTUH = 35024,  //cond_btuftdegfh
            COND_CALH = 35020,  //cond_calcmh
            VISC_CP = 40010,    //visc_cp
            VISC_PAS = 40012,   //visc_pas
            VISC_LBSF = 40029,  //visc_lbfs
            STEN_DCM = 42012,   //sten_dyncm
            /// <summary>
            /// Like the other pairs that share a label (COND_WMK, STEN_NM), this keeps its own
            /// distinct number.
            /// </summary>
            STEN_DCM2 = 42013,  //sten_dyncm
            STEN_NM = 42015,    //sten_newtm
            STEN_NM2 = 42016    //sten_newtm
        };

        //0  - eqnNum       the specific index of this data (used for the correlation from which this data was derived)
        //1  - tempUnit     this data derived from data with an abcissa of this temperature unit
        //2  - propUnit     this data derived from data with an ordinate of this property unit
        //3  - logBasis     this data derived from data with a logarithmic basis of this type
        //4  - moleWtBasis  this data derived from data with a dependance of this type
        //5  - numCoeffs    the number of coefficients in the correlations equation
        //6  - minTemp      the minimum applicable temperature of the correlation (as derived from the table or the ideal gas law constraint)
        //7  - maxTemp      the maximum applicable temperature of the correlation (as derived from the table)
        //8...  - the numCoeffs correlation equation coefficients
        private long eqnNum;
        /// <summary>
        /// Holds a TEMPERATURECODES value as a raw long, so any number is accepted; nothing here
        /// checks it against the enum.
        /// </summary>
        private long tempUnit;
        /// <summary>
        /// Holds a UOMCODES value as a raw long without validation.
        /// </summary>
        private long propUnit;
        /// <summary>
        /// Holds a LOGBASISCODES value; those codes start at 1, so the default 0 matches no basis.
        /// </summary>
        private long logBasis;
        /// <summary>
        /// Holds a MOLEBASISCODES value; the default 0 is the same as NONE.
        /// </summary>
        private long moleWtBasis;

        /// <summary>
        /// Kept in step with the length of coeffs by the NUMCOEFFS setter; it stays 0 until that
        /// setter runs.
        /// </summary>
        private long numCoeffs;
        /// <summary>
        /// The range limits are stored in whatever unit TEMPUNIT names, and nothing here checks
        /// that minTemp does not exceed maxTemp.
        /// </summary>
        private double minTemp;
        private double maxTemp;
        /// <summary>
        /// Stays null until NUMCOEFFS is set, and its length always equals numCoeffs after that;
        /// the indexer relies on this to bound its checks against numCoeffs.
        /// </summary>
        private double[] coeffs;

        /// <summary>This method gets and Sets the property EQNNUM. </summary>
        /// <value>the specific index of this data (used for the correlation from which this data was derived)</value>
        public long EQNNUM
        {
            // Returns 0 until it is set, because no constructor assigns it.
            get { return eqnNum; }
            set { eqnNum = value; }
        }

        /// <summary>This method gets and Sets the property TEMPUNIT. </summary>
        /// <value>this data derived from data with an abcissa of this temperature unit</value>
        /// <remarks>see the TEMPERATURECODES enum for possible values</remarks>
        public long TEMPUNIT
        {
            // Compare with TEMPERATURECODES by casting, since the property is a long and not the
            // enum.
            get { return tempUnit; }
            set { tempUnit = value; }
        }

        /// <summary>This method gets and Sets the property PROPUNIT. </summary>
        /// <value>this data derived from data with an ordinate of this property unit</value>
        /// <remarks>see the UOMCODES enum for possible values</remarks>
        public long PROPUNIT
        {
            // Compare with UOMCODES by casting; the value is stored as given.
            get { return propUnit; }
            set { propUnit = value; }
        }

        /// <summary>This method gets and Sets the property LOGBASIS. </summary>
        /// <value>this data derived from data with a logarithmic basis of this type</value>
        /// <remarks>see the LOGBASISCODES enum for possible values</remarks>
        public long LOGBASIS
        {
            // A value of 0 means no basis was set, because LOGBASISCODES begins at 1.
            get { return logBasis; }
            set { logBasis = value; }
        }

        /// <summary>This method gets and Sets the property MOLEWTBASIS. </summary>
        /// <value>this data derived from data with a mole or mass (weight) basis of this type</value>
        /// <remarks>see the MOLEBASISCODES enum for possible values</remarks>
        public long MOLEWTBASIS
        {
            // An unset value reads as 0, which cannot be told apart from NONE.
            get { return moleWtBasis; }
            set { moleWtBasis = value; }
        }

        /// <summary>This method gets and Sets the property NUMCOEFFS. </summary>
        /// <value>the number of coefficients in the correlations equation</value>
        public long NUMCOEFFS
        {
            // Gives the valid index bound for the indexer, from 0 up to NUMCOEFFS minus 1.
            get { return numCoeffs; }
            // Setting the count always allocates a new zeroed array, so any coefficients stored
            // earlier are discarded; set NUMCOEFFS before assigning coefficients through the
            // indexer, never after. A negative count throws when the array is created, before
            // numCoeffs changes.
            set { coeffs = new double[value]; numCoeffs = value; }
        }

        /// <summary>This method gets and Sets the property MINTEMP. </summary>
        /// <value>the minimum applicable temperature of the correlation (as derived from the table or the ideal gas law constraint)</value>
        public double MINTEMP
        {
            // Not checked against MAXTEMP and stored in TEMPUNIT units.
            get { return minTemp; }
            set { minTemp = value; }
        }

        /// <summary>This method gets and Sets the property MAXTEMP. </summary>
        /// <value>the maximum applicable temperature of the correlation (as derived from the table)</value>
        public double MAXTEMP
        {
            // Not checked against MINTEMP and stored in TEMPUNIT units.
            get { return maxTemp; }
            set { maxTemp = value; }
        }

        /// <summary>Gets and sets the correlation equation's coefficients by index</summary>
        /// <param name="index">the index into the coefficient array one is trying to reference</param>
        /// <value>the value stored for the coefficient at the supplied index</value>
        public double this[int index]
        {
            get
            {
                // Out-of-range reads return Double.MinValue instead of throwing, so a caller can't
                // tell a missing coefficient from a stored value without checking the index
                // against NUMCOEFFS first. With NUMCOEFFS of 4, indexes 0 to 3 are valid and index
                // 4 yields Double.MinValue.
                if (index < 0 || index >= numCoeffs)
                    return Double.MinValue;
                // Reached only when numCoeffs is positive, which means NUMCOEFFS has been set and
                // the array exists.
                return coeffs[index];
            }
            // Out-of-range writes are ignored without any error, so a coefficient written before
            // NUMCOEFFS is set is lost.
            set { if ((index >= 0) && (index < numCoeffs)) coeffs[index] = value; }
        }

        /// <summary>This method provides an uninitialized TempDepCompData class.</summary>
        public TempDepCompData()
        {
        }

        /// <summary>This method provides an uninitialized TempDepCompData class with the pureDat values set properly to the parameters.</summary>
        /// <param name="pureDat">the component upon which we are basing the data needed for this pure component</param>
        public TempDepCompData(PureComponentData pureDat)
        {
            // Only the name and the identifier are copied from pureDat. A null pureDat throws
            // here, and the correlation fields keep their defaults, with coeffs null until
            // NUMCOEFFS is set.
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }
    }
}
