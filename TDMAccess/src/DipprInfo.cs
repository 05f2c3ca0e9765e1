/*
 * Reads and writes the DIPPR mapping configuration as DipprInfo.xml in the install help directory.
 * Serialize builds a fixed configuration in code and writes it out, replacing any existing file:
 * five unit-conversion entries, the coefficient column names and twelve equation-number mappings.
 * Deserialize reads the file back through XmlSerializer into UOMINFO and TEMPDEPINFO, whose
 * element names must match those written. isDipprConfigFileExists lets callers check for the file
 * first, since Deserialize throws when it is absent.
 */
using System.Xml.Serialization;
using System.IO;

namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprInfo.
	/// </summary>

	[XmlRoot("DipprInformation")]
	public class DipprInfo
	{
		private DipprUomInfo uomInfo;
		private DipprTDepPropInfo tDepInfo;

		/// <summary>
		/// Member names are stored as text in MATHOP through ToString(), and DipprPropUomConvFac
		/// compares against SQUAREROOT's name, so renaming a member changes the XML and stops
		/// existing files from matching.
		/// </summary>
		public enum e_MathOp {SQUAREROOT, SQUARE, DIVIDE, NONE};

		[XmlElement(ElementName="UomInfo")]
		public DipprUomInfo UOMINFO
		{
			get { return uomInfo; }
			set { uomInfo = value; }
		}

		[XmlElement(ElementName="TempDepInfo")]
		public DipprTDepPropInfo TEMPDEPINFO
		{
			get { return tDepInfo; }
			set { tDepInfo = value; }
		}

		public DipprInfo()
		{
		}

		public static bool isDipprConfigFileExists()
		{
			// The path is joined with a literal backslash, the same way in all three file methods.
			if(File.Exists(TDMInstallInfo.GetInstance().HELPDIRPATH + "\\DipprInfo.xml") == true)
				return true;
			else
				return false;
		}

		public static void Serialize()
		{
			// File.Create truncates an existing DipprInfo.xml, so each call rebuilds the whole
			// configuration from the values below.
			Stream stream = File.Create(TDMInstallInfo.GetInstance().HELPDIRPATH + "\\DipprInfo.xml");
			XmlSerializer serializer = new XmlSerializer(typeof(DipprInfo));
			DipprInfo dipprInfo = new DipprInfo();

			// This count sizes the array and must cover every index filled in below (0 to 4); a
			// smaller value throws IndexOutOfRangeException at the first out-of-range assignment.
			int UomConvInfoLoop = 5;
			DipprUomInfo uomInfo = new DipprUomInfo();
			uomInfo.UomConvInfo = new DipprUomConvInfo[UomConvInfoLoop];
			for(int i=0; i<UomConvInfoLoop; i++)
				uomInfo.UomConvInfo[i] = new DipprUomConvInfo();
		
			uomInfo.UomConvInfo[0].UOMCLASS="Pres";
			uomInfo.UomConvInfo[0].DIPPRUNIT="Pa";
			uomInfo.UomConvInfo[0].TDMINTERNALUNIT = "kPa";
			uomInfo.UomConvInfo[0].ISMATHOP = false;
		
			uomInfo.UomConvInfo[1].UOMCLASS="Dipole";
			uomInfo.UomConvInfo[1].DIPPRUNIT="Coul-m";
			uomInfo.UomConvInfo[1].TDMINTERNALUNIT="DEB";
			uomInfo.UomConvInfo[1].ISMATHOP = false;

			uomInfo.UomConvInfo[2].UOMCLASS="energy/mole";
			uomInfo.UomConvInfo[2].DIPPRUNIT="j/kg-mol";
			uomInfo.UomConvInfo[2].TDMINTERNALUNIT="kj/kg-mol";
			uomInfo.UomConvInfo[2].ISMATHOP = false;

			// Only this entry sets DIPPRPROPNAME, so DipprPropUomConvFac can match it by the
			// property code SOLP; the other entries match only by UOMCLASS.
			uomInfo.UomConvInfo[3].DIPPRPROPNAME="SOLP";
			uomInfo.UomConvInfo[3].UOMCLASS="energy/vol";
			uomInfo.UomConvInfo[3].DIPPRUNIT="j/m3";
			uomInfo.UomConvInfo[3].TDMINTERNALUNIT="cal/cm3";
			// With ISMATHOP true and MATHOP set to SQUAREROOT, DipprPropUomConvFac takes the
			// square root of the converted factor for this entry.
			uomInfo.UomConvInfo[3].ISMATHOP = true;
			uomInfo.UomConvInfo[3].MATHOP = DipprInfo.e_MathOp.SQUAREROOT.ToString();

			uomInfo.UomConvInfo[4].UOMCLASS="frac";
			uomInfo.UomConvInfo[4].DIPPRUNIT="percent";
			uomInfo.UomConvInfo[4].TDMINTERNALUNIT="fraction";
			uomInfo.UomConvInfo[4].ISMATHOP = false;

			dipprInfo.UOMINFO=uomInfo;

			DipprTDepPropInfo tDepInfo = new DipprTDepPropInfo();
			// These names are placed unquoted into the column list of
			// DipprUtil.GetTDepPropDataQuery.
			tDepInfo.COEFFCOLNAME=new string[]{"A", "B", "C", "D", "E"};

			// As above, the count must cover indices 0 to 11.
			int TemDepCorrIdxLoop=12;
			tDepInfo.CORRIDXMAP=new DipprTDMCorrIdxMap[TemDepCorrIdxLoop];
			for(int i=0; i<TemDepCorrIdxLoop; i++)
				tDepInfo.CORRIDXMAP[i]=new DipprTDMCorrIdxMap();
			// Each entry pairs a DIPPR equation number with a TDM equation number; the map is
			// many-to-one, since 107, 108, 109 and 117 all map to 17, and 116 and 119 both map to
			// 32.
			tDepInfo.CORRIDXMAP[0].dipprEqnNo = 100;
			tDepInfo.CORRIDXMAP[0].tdmEqnNo = 1;
			// Entries 0, 6, 7 and 8 list LCP, ICP and SCP in transformationReqProp, while entry 2
			// lists the same codes in unSupportedProp.
			tDepInfo.CORRIDXMAP[0].transformationReqProp = new string[] {"LCP", "ICP", "SCP"};
			tDepInfo.CORRIDXMAP[1].dipprEqnNo = 101;
			tDepInfo.CORRIDXMAP[1].tdmEqnNo = 20;
			tDepInfo.CORRIDXMAP[2].dipprEqnNo = 102;
			tDepInfo.CORRIDXMAP[2].tdmEqnNo = 19;
			tDepInfo.CORRIDXMAP[2].unSupportedProp = new string[] {"LCP", "ICP", "SCP"};
			tDepInfo.CORRIDXMAP[3].dipprEqnNo = 104;
			tDepInfo.CORRIDXMAP[3].tdmEqnNo = 46;
			tDepInfo.CORRIDXMAP[4].dipprEqnNo = 105;
			tDepInfo.CORRIDXMAP[4].tdmEqnNo = 16;
			tDepInfo.CORRIDXMAP[5].dipprEqnNo = 106;
			tDepInfo.CORRIDXMAP[5].tdmEqnNo = 15;
			tDepInfo.CORRIDXMAP[6].dipprEqnNo = 107;
			tDepInfo.CORRIDXMAP[6].tdmEqnNo = 17;
			tDepInfo.CORRIDXMAP[6].transformationReqProp = new string[] {"LCP", "ICP", "SCP"};
			tDepInfo.CORRIDXMAP[7].dipprEqnNo = 108;
			tDepInfo.CORRIDXMAP[7].tdmEqnNo = 17;
			tDepInfo.CORRIDXMAP[7].transformationReqProp = new string[] {"LCP", "ICP", "SCP"};
			tDepInfo.CORRIDXMAP[8].dipprEqnNo = 109;
			tDepInfo.CORRIDXMAP[8].tdmEqnNo = 17;
			tDepInfo.CORRIDXMAP[8].transformationReqProp = new string[] {"LCP", "ICP", "SCP"};
			tDepInfo.CORRIDXMAP[9].dipprEqnNo = 116;
			tDepInfo.CORRIDXMAP[9].tdmEqnNo = 32;
			tDepInfo.CORRIDXMAP[10].dipprEqnNo = 117;
			tDepInfo.CORRIDXMAP[10].tdmEqnNo = 17;
			tDepInfo.CORRIDXMAP[11].dipprEqnNo = 119;
			tDepInfo.CORRIDXMAP[11].tdmEqnNo = 32;
			dipprInfo.TEMPDEPINFO=tDepInfo;

			serializer.Serialize(stream, dipprInfo);
			stream.Close();
		}

        /// <summary>
        /// Throws if the file is missing or malformed; the reader is closed on failure as well.
        /// </summary>
        public static void Deserialize(out DipprInfo dipprInfo)
		{
			// The out parameter must be assigned before the call that can throw; because it is
			// passed by reference, the caller's variable is already null if deserialization fails.
			dipprInfo = null;
			XmlSerializer deserializer = new XmlSerializer(typeof(DipprInfo));
			using (TextReader reader = File.OpenText(TDMInstallInfo.GetInstance().HELPDIRPATH + "\\DipprInfo.xml"))
			{
				dipprInfo = (DipprInfo)deserializer.Deserialize(reader);
			}
		}
	}
}
