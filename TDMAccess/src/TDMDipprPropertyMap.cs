/*
 * Builds lookup tables between TDM property indices and DIPPR property names from a DIPPR
 * configuration that the constructor loads, first writing the configuration file when the
 * existence check fails. Fixed properties map to conversion-factor entries. Temperature-dependent
 * properties map long indices to unit info. DIPPR equation numbers map to TDM equation numbers.
 * After construction the public methods only read this state, and name lookups scan entries
 * linearly, reporting a miss as -1, an empty string, a blank info object or a factor of 1.0.
 */
using System;
using System.Collections;

namespace TDMAccess
{
    public class TDMDipprPropertyMap
    {
        /// <summary>
        /// Keys are boxed enum values of several different enum types, and values are
        /// DipprPropUomConvFac entries; GetConvFac scans these values by name.
        /// </summary>
        private Hashtable map_Tdm_Dippr_FixedProp;
        /// <summary>
        /// Keys are boxed longs, so lookups must use long keys: a boxed int with the same number is
        /// not an equal Hashtable key.
        /// </summary>
        private Hashtable map_Tdm_Dippr_TempDepProp;
        private DipprInfo dipprInfo= null;
        private UOMServ uomServ;
        private string[] m_coeffColName;
        /// <summary>
        /// Filled from the configuration's correlation index map: DIPPR equation number to TDM
        /// equation number.
        /// </summary>
        private Hashtable map_Dippr_Tdm_CorrIdx;

        public TDMDipprPropertyMap()
        {
            DipprPropNames 		    dipprPropNames 		   = new DipprPropNames();
            DipprTempDepPropNames 	dipprTempDepPropNames  = new DipprTempDepPropNames();

            // Serialize runs before Deserialize when the file check fails, so Deserialize has a
            // file to read.
            if(!DipprInfo.isDipprConfigFileExists())
				DipprInfo.Serialize();
			
            DipprInfo.Deserialize(out dipprInfo);

            uomServ	= UOMServ.instance();

			map_Tdm_Dippr_FixedProp		= new Hashtable();
			map_Tdm_Dippr_TempDepProp	= new Hashtable();
            map_Dippr_Tdm_CorrIdx       = new Hashtable();
			
            // Every fixed-property entry receives the same conversion info array, together with
            // its own quantity string.
            DipprUomConvInfo[]  uomConvInfo= dipprInfo.UOMINFO.UomConvInfo;
			// Each Add throws if a key repeats; keys of different enum types never collide even
			// with equal underlying values, because boxed equality also compares the type.
			map_Tdm_Dippr_FixedProp.Add(HeatFormnCompData.HeatFormnIndex.GFORMATION,   new DipprPropUomConvFac(dipprPropNames.GFORMATION,   "energy/mole",uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(HeatFormnCompData.HeatFormnIndex.HCOMBUST,     new DipprPropUomConvFac(dipprPropNames.HCOMBUST,     "energy/mole",uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(HeatFormnCompData.HeatFormnIndex.HFORMATION,   new DipprPropUomConvFac(dipprPropNames.HFORMATION,   "energy/mole",uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(HeatFormnCompData.HeatFormnIndex.HFUSIONNMP,   new DipprPropUomConvFac(dipprPropNames.HFUSIONNMP,   "energy/mole",uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(HeatFormnCompData.HeatFormnIndex.HVAPNBP,      new DipprPropUomConvFac(dipprPropNames.HVAPNBP,      "energy/mole",uomConvInfo));
            map_Tdm_Dippr_FixedProp.Add(FixedCompData.FixedPropIndex.MVOL25C,          new DipprPropUomConvFac(dipprPropNames.MVOL25C,          "vol/mole",   uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(BasicCompData.BasicPropIndex.NMP,              new DipprPropUomConvFac(dipprPropNames.NMP,              "temp",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(BasicCompData.BasicPropIndex.MW,               new DipprPropUomConvFac(dipprPropNames.MW,               "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(BasicCompData.BasicPropIndex.NBP,              new DipprPropUomConvFac(dipprPropNames.NBP,              "temp",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(MolConstCompData.MolConstIndex.RADIUS,         new DipprPropUomConvFac(dipprPropNames.RADIUS,           "leng",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(MolConstCompData.MolConstIndex.VDWV,           new DipprPropUomConvFac(dipprPropNames.VDWV,             "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(MolConstCompData.MolConstIndex.VDWA,           new DipprPropUomConvFac(dipprPropNames.VDWA,             "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(MolConstCompData.MolConstIndex.DIELECTRIC,     new DipprPropUomConvFac(dipprPropNames.DIELECTRIC,       "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.ACENTRIC,     new DipprPropUomConvFac(dipprPropNames.ACENTRIC,         "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.AUTOIGNITION, new DipprPropUomConvFac(dipprPropNames.AUTOIGNITION,     "temp",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.DIPOLE,       new DipprPropUomConvFac(dipprPropNames.DIPOLE,           "Dipole",     uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.LOFLAMM,      new DipprPropUomConvFac(dipprPropNames.LOFLAMM,          "frac",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.HIFLAMM,      new DipprPropUomConvFac(dipprPropNames.HIFLAMM,          "frac",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.FLASHPOINT,   new DipprPropUomConvFac(dipprPropNames.FLASHPOINT,       "temp",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.TTP,          new DipprPropUomConvFac(dipprPropNames.TTP,              "temp",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.PTP,          new DipprPropUomConvFac(dipprPropNames.PTP,              "pres",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(OtherPropCompData.OtherPropIndex.SOLUPARA,     new DipprPropUomConvFac(dipprPropNames.SOLUPARA,         "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(AllPureCompData.e_fixedPropIndex.PARACHOR,     new DipprPropUomConvFac(dipprPropNames.PARACHOR,         "",           uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(CriticalCompData.CritPropIndex.PC,             new DipprPropUomConvFac(dipprPropNames.PC,               "pres",       uomConvInfo));
			map_Tdm_Dippr_FixedProp.Add(CriticalCompData.CritPropIndex.TC,             new DipprPropUomConvFac(dipprPropNames.TC,               "temp",       uomConvInfo));
		    map_Tdm_Dippr_FixedProp.Add(CriticalCompData.CritPropIndex.VC,             new DipprPropUomConvFac(dipprPropNames.VC,               "vol",        uomConvInfo));
		    map_Tdm_Dippr_FixedProp.Add(CriticalCompData.CritPropIndex.ZC,             new DipprPropUomConvFac(dipprPropNames.ZC,               "",           uomConvInfo));
            
            // Keys are long literals so the (long) casts in the lookup methods below unbox
            // correctly; index 10 has no entry, so GetDipprPropName(10) returns "".
            map_Tdm_Dippr_TempDepProp.Add(4L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.LiquidDensity,      19081, 1));
            map_Tdm_Dippr_TempDepProp.Add(5L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.LiquidThermal,      35010, 0));
            map_Tdm_Dippr_TempDepProp.Add(7L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.LiquidViscosity,    40012, 0));
            map_Tdm_Dippr_TempDepProp.Add(12L, new DipprTempDepPropUomInfo(dipprTempDepPropNames.SolidDensity,       19081, 1));
            map_Tdm_Dippr_TempDepProp.Add(9L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.SurfaceTension,     42015, 0));
            map_Tdm_Dippr_TempDepProp.Add(0L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.VaporPressure,      4014,  0));
            map_Tdm_Dippr_TempDepProp.Add(6L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.VaporThermal,       35010, 0));
            map_Tdm_Dippr_TempDepProp.Add(8L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.VaporViscosity,     40012, 0));
            map_Tdm_Dippr_TempDepProp.Add(3L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.LatentHeat,         28012, 1));
            map_Tdm_Dippr_TempDepProp.Add(11L, new DipprTempDepPropUomInfo(dipprTempDepPropNames.SolidHeatCapacity,  28012, 1));
            map_Tdm_Dippr_TempDepProp.Add(2L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.LiquidHeatCapacity, 28012, 1));
            map_Tdm_Dippr_TempDepProp.Add(1L,  new DipprTempDepPropUomInfo(dipprTempDepPropNames.IGHeatCapacity,     28012, 1));
            // The stored array is handed out as-is by GetTdepCoeffColNames, so callers share it
            // rather than get a copy.
            m_coeffColName = dipprInfo.TEMPDEPINFO.COEFFCOLNAME;
            DipprTDMCorrIdxMap[] tmpCorrMap = dipprInfo.TEMPDEPINFO.CORRIDXMAP;
            // Hashtable.Add throws on a duplicate dipprEqnNo, so a configuration that repeats a
            // DIPPR equation number makes construction fail.
            for (int i = 0; i < tmpCorrMap.Length; i++)
                map_Dippr_Tdm_CorrIdx.Add(tmpCorrMap[i].dipprEqnNo, tmpCorrMap[i].tdmEqnNo);
        }

        public string[] GetTdepCoeffColNames() { return m_coeffColName; }

        public long GetTdmEqnIdx(int dipprCorrIdx)
        { 
            // Widened to long so the boxed key matches long-typed keys; looking up with the int
            // directly would never find an entry.
            long 	tmpDipprCorrIdx = (long)dipprCorrIdx;			
			if(map_Dippr_Tdm_CorrIdx.Contains(tmpDipprCorrIdx))
			{
				// The unboxing cast requires the stored tdmEqnNo to be a boxed long; e.g. a map
				// entry 100 -> 5 gives GetTdmEqnIdx(100) == 5, while an unmapped number gives -1.
				return (long)(map_Dippr_Tdm_CorrIdx[tmpDipprCorrIdx]);
			}
			return -1;
        }

        /// <summary>
        // Get the DipprTempDepPropUomInfo object for the given dipprPropName and also puts the TDM Property Index corresponding to the dipprPropName.
        // If dipprPropName is empty string, then returns blank DipprTempDepPropUomInfo and sets tdmPropIdx to -1.
        // Sets the tdmPropIdx to -1 if it does not find a match.
        /// </summary>
        public DipprTempDepPropUomInfo GetTempDepPropUomInfo(string dipprPropName, out long tdmPropIdx)
        {
            // Reverse lookup by name: the table is keyed by index, so every entry is scanned until
            // a value's propName equals the argument.
            IDictionaryEnumerator enumrator             = map_Tdm_Dippr_TempDepProp.GetEnumerator();
            DipprTempDepPropUomInfo dipprTempDepPropUOM = new DipprTempDepPropUomInfo("", -1, -1);
            tdmPropIdx                                  = -1;
            bool foundMatch                             = false;
            while(enumrator.MoveNext())
            {
                // The loop variable is overwritten on every pass, so after a miss it holds the
                // last scanned entry; that is why the miss branch below builds a new blank object
                // instead of returning it.
                dipprTempDepPropUOM = (DipprTempDepPropUomInfo)(enumrator.Value);
                // A null dipprPropName never matches here, because Equals(null) returns false, so
                // the blank object and -1 are returned.
                if(dipprTempDepPropUOM.propName.Equals(dipprPropName))
                {
                    tdmPropIdx = (long)enumrator.Key;
                    foundMatch = true;
                    break;
                }
            }
            if(foundMatch)
                return dipprTempDepPropUOM;
            else 
                return new DipprTempDepPropUomInfo("", -1, -1);
        }

        /// <summary>
        // Get the Dippr property name corresponding to the tdmCorrPropIdx Key.
        // Returns an empty string if it cannot find a match.
        /// </summary>
        public string GetDipprPropName(long tdmCorrPropIdx)
        {
            // Scans keys one by one; each key is unboxed as long, which holds for every entry the
            // constructor adds.
            IDictionaryEnumerator enumrator             = map_Tdm_Dippr_TempDepProp.GetEnumerator();
            bool foundTdmCorr                           = false;
            string dipprPropName                        = null;
            while(enumrator.MoveNext())
            {
                if((long)enumrator.Key == tdmCorrPropIdx)
                {
                    dipprPropName   = ((DipprTempDepPropUomInfo)(enumrator.Value)).propName;
                    foundTdmCorr    = true;
                    break;
                }
            }
            // A miss yields "" rather than null, so callers can compare or concatenate without a
            // null check.
            if(!foundTdmCorr) dipprPropName = "";
            return dipprPropName;
        }

        /// <summary>
        // Get the UOM conversion factor corresponding to the dipprPropName and uomInfo and also puts the TDM Property Index corresponding to the dipprPropName.
        // Sets the tdmPropIndex to -1 if it does not find a match.
        /// </summary>
        public double GetConvFac(string dipprPropName, out int tdmPropIndex)
        {
            // Scans the fixed-property values for the first whose PropName equals the argument;
            // the enumeration order of the Hashtable is not fixed.
            IDictionaryEnumerator enumrator = map_Tdm_Dippr_FixedProp.GetEnumerator();
			tdmPropIndex   = -1;
			DipprPropUomConvFac dipprPropConvFac;
            // Defaults to 1.0 so that a caller multiplying by the result leaves an unmatched
            // property's value unchanged, with tdmPropIndex signalling the miss as -1.
            double retVal = 1.00;
            
			while(enumrator.MoveNext())
			{
				dipprPropConvFac = (DipprPropUomConvFac)(enumrator.Value);
				if(dipprPropConvFac.PropName.Equals(dipprPropName))
				{
                    retVal        = dipprPropConvFac.uomConvFac;
                    // Unboxes the enum key straight to int; this requires each key enum's
                    // underlying type to be int.
                    tdmPropIndex  = (int)enumrator.Key;
                    break;
				}
			}
            return retVal;
        }

        public void GetEqnMapInfo(long currDipprEqnNo, out ArrayList tdmTransformationPropList, out ArrayList unsupportedPropList)
        {
            // Reads the configuration array directly rather than map_Dippr_Tdm_CorrIdx, because
            // the extra per-equation property lists live only there.
            DipprTDMCorrIdxMap[] tempArray = dipprInfo.TEMPDEPINFO.CORRIDXMAP;
			
            // Both lists are always new instances, so on no match the caller gets two empty lists,
            // never null.
            tdmTransformationPropList = new ArrayList();
            unsupportedPropList       = new ArrayList();
            
            for(int i = 0; i < tempArray.Length; i++)
            {
                // Only the first entry with this equation number is used; the constructor's Add
                // already rejects duplicates.
                if(tempArray[i].dipprEqnNo == currDipprEqnNo)
                {
                    // A null list in the configuration is skipped and leaves the corresponding
                    // output empty.
                    if(tempArray[i].transformationReqProp != null)
                        tdmTransformationPropList.AddRange(tempArray[i].transformationReqProp);
                    if(tempArray[i].unSupportedProp != null)
                        unsupportedPropList.AddRange(tempArray[i].unSupportedProp);
                    break;
                }
            }
        }
    }
}
