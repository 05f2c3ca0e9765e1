/*
 * Validates text typed into property grids and colours grid cells by comparing them with stored
 * library data. Three lists filled in the constructor act as one table: a property name, its type
 * with valid, warning and error ranges, and its range message, all at the same index. The two
 * isErrorDataInGrid overloads classify a cell as 0 (valid), 1 (warning) or 2 (error), using that
 * table, specialValidation or the column's unit tags. The first overload also calls
 * isMinMaxvalidated, which leaves any Tmin/Tmax or Pmin/Pmax conflict in minMaxmessage.
 * CurrentNodeData must be set before setColorCode or setBinaryColorCode, because both open the
 * master file with that library's password and access level.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using System.Resources;
using TDMAccess;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public class TDMDataValidation
	{
		/// <summary>
		/// Scratch array for setColorCode, which overwrites it with the public properties of the
		/// chosen data type on each call.
		/// </summary>
		System.Reflection.PropertyInfo[] pi;
		/// <summary>
		/// Supplies Password and UserAccess when setColorCode and setBinaryColorCode open the
		/// master file; it stays null until CurrentNodeData is assigned.
		/// </summary>
		LibraryNode library;
		/// <summary>
		/// Parallel to propName and messageList: entry i here holds the type and range tables for
		/// the name at index i.
		/// </summary>
		ArrayList propInfoList = new ArrayList();
		/// <summary>
		/// Upper-case property names; their position is the key into propInfoList and messageList,
		/// so adding a name means adding entries at the same position in both of the other lists.
		/// </summary>
		ArrayList propName = new ArrayList();
		/// <summary>
		/// Filled by setMessageInformation in the same order as propName; getMessageInfo returns
		/// the entry at the matching index.
		/// </summary>
		ArrayList messageList = new ArrayList();
		/// <summary>
		/// Created on first use by the two correlation-dependency methods at the end of the class
		/// and then reused.
		/// </summary>
		TempDepCircularDependencyData tDepCircularDepData;

		/// <summary>
		/// Double.Epsilon is the smallest positive double, so 0 + e and 0 - e stay distinct from
		/// zero. Against 1 or 3500 it is far below the spacing of doubles, so 1 - e evaluates to 1
		/// and 3500 + e to 3500. Warning rows therefore touch the valid bounds exactly, and because
		/// valid ranges are searched first, a boundary value such as 1 is classed as valid.
		/// </summary>
		double e = Double.Epsilon;
		double inf = Double.PositiveInfinity;
		/// <summary>
		/// Cleared at the start of the first isErrorDataInGrid overload and set by
		/// isMinMaxvalidated when a minimum exceeds its maximum; callers read it after validation.
		/// </summary>
		public String minMaxmessage;

		/// <summary>
		/// Write-only; a value that is not a LibraryNode makes the cast throw.
		/// </summary>
		public object CurrentNodeData
		{
			set { library = (LibraryNode)value; }
		}

		/// <summary>
		/// Opened by the two colour methods through LMDataAccess.masterFileInstance and released by
		/// releaseMasterLib.
		/// </summary>
		LMDataAccess ReferenceInstance = null;

		/// <summary>
		/// Each PropertyInfo takes a type, then range tables whose rows are inclusive {low, high}
		/// pairs matching the valid, warning and error ranges in the message at the same index. For
		/// NMP, 0.5 misses [1, 3500], falls in the warning row [0, 1] and is classed 1; -2 falls in
		/// the error row and is classed 2.
		/// </summary>
		public TDMDataValidation()
		{
			propName.Add("MW");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("NMP");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("NBP");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("SG60F");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("MVOL25C");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("TC");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));


			// Example: 5.0E-7 misses the valid row [1.0E-6, 1.0E+11], lands in the warning row
			// starting at Epsilon and is classed 1; 0 is caught only by the error row up to 0 and
			// is classed 2.
			propName.Add("PC");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1.0E-6, 1.0E+11 } },
				new double[,] { { 0 + e, 1.0E-6 - e }, { 1.0E+11 + e, inf } }, new double[,] { { -inf, 0 } }));

			propName.Add("ZC");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null, new double[,] { { -inf, 0 } }));

			propName.Add("VC");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0 + e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("RADIUS");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("VDWA");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("VDWV");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("HVAPNBP");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("SOLUPARA");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("RACKETT");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null,
				new double[,] { { -inf, 0 } }));


			propName.Add("DIPOLE");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, inf } }, null,
				new double[,] { { -inf, -e } }));

			propName.Add("FLASHPOINT");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("AUTOIGNITION");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("TTP");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("PTP");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1.0E-6, 1.0E+11 } },
				new double[,] { { 0 + e, 1.0E-6 - e }, { 1.0E+11 + e, inf } }, new double[,] { { -inf, 0 } }));

			propName.Add("CHARVOL");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0 + e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("ZRA");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { e, inf } }, null,
				new double[,] { { -inf, 0 } }));

			propName.Add("TMIN");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));


			propName.Add("TMAX");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			propName.Add("TEMPERATURE");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 1, 3500 } },
				new double[,] { { 0, 1 - e }, { 3500 + e, inf } }, new double[,] { { -inf, 0 - e } }));

			// The valid row starts at 0, so a small value such as 5.0E-7 is already valid and only
			// values above 1.0E+11 reach the warning table.
			propName.Add("PMIN");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, 1.0E+11 } },
				new double[,] { { 0 + e, 1.0E-6 - e }, { 1.0E+11 + e, inf } }, new double[,] { { -inf, 0 } }));


			propName.Add("PMAX");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, 1.0E+11 } },
				new double[,] { { 0 + e, 1.0E-6 - e }, { 1.0E+11 + e, inf } }, new double[,] { { -inf, 0 } }));

			propName.Add("PRESSURE");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, 1.0E+11 } },
				new double[,] { { 0 + e, 1.0E-6 - e }, { 1.0E+11 + e, inf } }, new double[,] { { -inf, 0 } }));

			// With all tables null, any text that parses as an integer stays at interval 0, and
			// only a failed parse is reported as an error.
			propName.Add("QUALITY");
			propInfoList.Add(new PropertyInfo(typeof(int), null, null, null));

			propName.Add("BASIS");
			// String properties keep their allowed values in the valid slot; the first
			// isErrorDataInGrid overload requires an exact, case-sensitive match, so "Mole" is an
			// error.
			propInfoList.Add(new PropertyInfo(typeof(string), new string[] { "mole", "weight" }, null, null));

			propName.Add("X1");
			propInfoList.Add(new PropertyInfo(typeof(double), new double[,] { { 0, 1 } }, null,
				new double[,] { { -inf, -e }, { 1 + e, inf } }));

			// Example: 5 is valid, while 0 and 12 fall in the error rows.
			propName.Add("FORM");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { 1, 11 } }, null,
				new int[,] { { int.MinValue, 0 }, { 12, int.MaxValue } }));

			propName.Add("WLSUNIT");
			propInfoList.Add(new PropertyInfo(typeof(string), new String[] { "NONE", "K", "KJ", "KCAL" }, null, null));

			propName.Add("REFCODE");
			propInfoList.Add(new PropertyInfo(typeof(int), null, null, null));

			propName.Add("CNUM");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { 0, int.MaxValue } }, null,
				new int[,] { { int.MinValue, -1 } }));

			// The two valid rows overlap at 0 and together cover every int, so any parsed integer
			// is valid and no error table is needed.
			propName.Add("ZNUM");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { int.MinValue, 0 }, { 0, int.MaxValue } }, null,
				null));

			propName.Add("MAINGROUP");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { 1, int.MaxValue } }, null,
				new int[,] { { int.MinValue, 0 } }));

			propName.Add("GROUPNUMBER");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { 1, int.MaxValue } }, null,
				new int[,] { { int.MinValue, 0 } }));

			propName.Add("GROUPCOUNT");
			propInfoList.Add(new PropertyInfo(typeof(int), new int[,] { { 0, int.MaxValue } }, null,
				new int[,] { { int.MinValue, -1 } }));
			// Must run after every name is added, because messages are matched to names by index.
			setMessageInformation();
		}

		/// <summary>
		/// The order below is fixed by hand to mirror the constructor; each trailing tag names the
		/// property at that index.
		/// </summary>
		private void setMessageInformation()
		{
			messageList.Add("Valid Range :\n   0<value<infinity\n  Error Range:\n    -infinity<value<=0"); //MW
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //NMP
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //NBP
			messageList.Add("Valid Range :\n   0<value<infinity\n  Error Range:\n    -infinity<value<=0"); // SG60F
			messageList.Add("Valid Range :\n   0<value<infinity\n  Error Range:\n    -infinity<value<=0"); // MVOL25C
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //  TC
			messageList.Add("Valid Range :\n   1.00E-06<=value<=10E+10\n  Warning Range :\n   0<value<1.00E-06 and 10E+10<value<infinity\n Error Range:\n    -infinity<value<=0"); // PC
			messageList.Add("Valid Range :\n   0<value<infinity\n Error Range:\n    -infinity<value<=0"); //ZC
			messageList.Add("Valid Range :\n   0<value<infinity\n Error Range:\n    -infinity<value<=0");	//VC
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0");//RADIUS
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0");// VDWA
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0"); //VDWV
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0"); //HVAPNBP
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0"); //SOLUPARA
			messageList.Add("Valid Range :\n   0<value<infinity\n Error Range:\n    -infinity<value<=0");// rackett
			messageList.Add("Valid Range :\n   0<=value<infinity\n Error Range:\n    -infinity<value<0"); //DIPOLE
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //FLASHPOINT
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); // AUTOIGNITION
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); // TTP
			messageList.Add("Valid Range :\n   1.00E-06<=value<=10E+10\n  Warning Range :\n   0<value<1.00E-06 and 10E+10<value<infinity\n Error Range:\n    -infinity<value<=0"); //PTP
			messageList.Add("Valid Range :\n   0<value<infinity\n Error Range:\n    -infinity<value<=0");//CHARVOL
			messageList.Add("Valid Range :\n   0<value<infinity\n Error Range:\n    -infinity<value<=0");// ZRA
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); // TMIN
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //TMAX
			messageList.Add("Valid Range :\n   1<=value<=3500\n  Warning Range :\n   0<=value<1 and 3500<value<infinity\n Error Range:\n    -infinity<value<0"); //TEMPERATURE
			messageList.Add("Valid Range :\n   0<=value<=10E+10\n  Warning Range :\n   10E+10<value<infinity\n Error Range:\n    -infinity<value<0");//PMIN
			messageList.Add("Valid Range :\n   0<=value<=10E+10\n  Warning Range :\n   10E+10<value<infinity\n Error Range:\n    -infinity<value<0");//PMAX
			messageList.Add("Valid Range :\n   0<=value<=10E+10\n  Warning Range :\n   10E+10<value<infinity\n Error Range:\n    -infinity<value<0");//PRESSURE
			messageList.Add("Please enter an integer"); //QUALITY
			messageList.Add("Please enter basis   : weight or mole");//BASIS
			messageList.Add("Please enter composition in the range 0.0-1.0");//X1
			messageList.Add("Please enter equation form between 1 to 11");//FORM
			messageList.Add("Unit for Wilson must be one of: NONE,K,KJ,KCAL");//WLSUNIT
			messageList.Add("Please enter an integer"); //REFCODE
			messageList.Add("Please enter a non-negative integer");//CNUM
			messageList.Add("Please enter an integer");//ZNUM
			messageList.Add("Please enter a non-zero positive integer number");//MAINGROUP(Unifac)
			messageList.Add("Please enter a non-zero positive integer number");//GROUPNUMBER(Unifac)
			messageList.Add("Please enter a non-negative integer number");//GROUPCOUNT(Unifac)
		}

		public object getPropertyInfo(String propertyName)
		{
			// The name is upper-cased before lookup, so any casing of a stored name is found; an
			// unknown name gives null and a null name throws.
			int index = propName.IndexOf(propertyName.ToUpper());
			if (index != -1) return propInfoList[index];
			else return null;
		}

		/// <summary>
		/// Same index lookup as getPropertyInfo, returning the range text or null for unknown
		/// names.
		/// </summary>
		public string getMessageInfo(string propertyName)
		{
			int index = propName.IndexOf(propertyName.ToUpper());
			if (index != -1) return (string)messageList[index];
			else return null;
		}

		/// <summary>
		/// Returns true only when propertyName exactly matches one of the handled cases, which is
		/// case-sensitive; boolError and message then carry the result. For any other name it
		/// returns false with boolError false.
		/// </summary>
		public bool specialValidation(string propertyName, string data,out bool boolError, out string message)
		{
			bool isChecked = true; ;
			Regex r = new Regex("");
			message = "";
			boolError = true;
			// Length is measured on the trimmed text, while the regular expressions below test the
			// untrimmed or modified data.
			int len = data.Trim().Length;

			// Empty input starts as not an error, so blank formula and CAS cells pass.
			if (len == 0)
			{
				boolError = false;
			}
			switch (propertyName)
			{
				case "Component":
					if (len == 0)
					{
						boolError = true;
					}
					// Anchored only at the start, so any text beginning with a word character
					// matches, for example "1-abc"; text starting with "-" or an empty string
					// fails.
					r = new Regex(@"^[\w]((\w)*-*)*",RegexOptions.IgnorePatternWhitespace);
					boolError = !r.IsMatch(data);
					message = "Invalid component name";
					break;
				case "MOLFORMULA":
					// Upper-casing first means lower-case input is tested the same as upper-case
					// input.
					data = data.ToUpper();
					if (len != 0)//regular expression will not allow empty string. so added a condition
					{
						// Requires a leading letter followed only by word characters to the end:
						// "C2H6O" passes, "2C" and "C-H" fail.
						r = new Regex(@"^[A-Z]+(\w)*$", RegexOptions.IgnorePatternWhitespace);
						boolError = !r.IsMatch(data);
						message = "Invalid molecular formula";
					}
					break;

				case "CASNO":
                    if (len != 0)//regular expression will not allow empty string. so added a condition
					{

						// Spaces are dropped so "7732 - 18 - 5" is read as "7732-18-5".
						data = data.Replace(" ", "");
						// Shape check: one to six digits, one or two digits, then a single check
						// digit, separated by hyphens.
						r = new Regex(@"^\d{1,6}-\d{1,2}-\d$", RegexOptions.IgnorePatternWhitespace);
						boolError = !r.IsMatch(data);
						if (boolError)
						{
							message = "Invalid CAS Number";
							break;
						}

						data = data.Replace("-", "");
						long sum = 0, result = 0;
						int length = data.Length;
						// Each digit except the last is weighted by its distance from the check
						// digit, so the rightmost body digit has weight 1. For "7732-18-5" the
						// digits 7,7,3,2,1,8 get weights 6,5,4,3,2,1: 42+35+12+6+2+8 = 105.
						for (int i = 0; i < length - 1; ++i)
						{
							sum = Convert.ToInt32(data[i].ToString()) * (length - 1 - i);
							result += sum;
						}

						// Continuing the example, 105 % 10 = 5 equals the check digit, so the
						// number is accepted.
						long lastDigit = result % 10;
						boolError = !(lastDigit == Convert.ToInt32(data[length - 1].ToString()));
						if (boolError)
							message = "Invalid CAS Number";

					}
					break;

				default:
					boolError = false;
					isChecked = false;
					break;

			}
			return isChecked;
		}

		/// <summary>
		/// Re-reads the stored value behind one binary-bank grid cell and styles the cell: style 3
		/// when the grid text equals the stored value, otherwise colorIndex when it is 1 or style
		/// 0. colourList needs at least four entries.
		/// </summary>
		public void setBinaryColorCode(String path, String tabName, String dbankName, String dbType, String compName, String compName2, C1FlexGrid gridx, int row, int col, int colorIndex, out object propertyData, Color[] colourList)
		{
			C1FlexGridCellStyle cs = new C1FlexGridCellStyle(gridx);
			propertyData = null;
			// Requires CurrentNodeData to have been set; the opened instance is kept in
			// ReferenceInstance.
			ReferenceInstance = LMDataAccess.masterFileInstance(path, library.Password, library.UserAccess);

			string PROPName;
			// STRUCT banks keep the property tag in column 0 of the cell's row; other banks keep
			// it in row 0 of the cell's column.
			if (dbType.ToUpper().Equals("STRUCT"))
				PROPName = ((object[])cs.getTagData(row, 0))[0].ToString();
			else
				PROPName = ((object[])cs.getTagData(0, col))[0].ToString();

			// Reads the record for compName keyed by compName2, then the bank format and its
			// DataBankInfo, whose ATTRNAMES line up by index with the record's entries.
			ReferenceInstance.getBinaryData(dbankName, dbType, compName, new string[] { compName2 }, out propertyData);
			short bankformatnumber = ReferenceInstance.getDataBankFormat(dbType, dbankName);
			DataBankInfo ginfo = ReferenceInstance.getDataBankInfo(dbType, bankformatnumber);
			string[] ATTRNAMES = ginfo.ATTRNAMES;
			DataBankInfo.e_dataType[] DATATYPE = ginfo.DATATYPE;
			ArrayList ProperData = (ArrayList)propertyData;
			/*-- fix 'File Locked' problem */
			releaseMasterLib();
			// All reads are done before this point, so the file is released and closed before the
			// comparison, which needs only the copied data.
			ReferenceInstance.closeFile();
			try
			{
				String val = "";
				// With no record or an empty one, val stays empty and is still compared below, so
				// a non-empty grid value is then styled as changed.
				if (ProperData != null && ((ArrayList)ProperData[0]).Count != 0)
				{
					ArrayList temp = (ArrayList)ProperData[0];
					for (int i = 0; i < ATTRNAMES.Length; i++)
					{
						if (ATTRNAMES[i] == PROPName)
						{
							object[] cellData;
							if (dbType.ToUpper().Equals("STRUCT"))
								cellData = (object[])cs.getTagData(row, 0);
							else
								cellData = (object[])cs.getTagData(0, col);

							// Tag layout used here: [2] is the value kind, [3] the element index
							// and [4] the element count; counts above 1 select one element,
							// otherwise element 0 is used.
							int id = (int)cellData[2];
							switch (id)
							{
								case 1: if ((short)cellData[4] > 1)
									{
										double[] valo = (double[])temp[i];
										val = valo[Convert.ToInt32(cellData[3].ToString())].ToString();
									}
									else
									{
										double[] valo = (double[])temp[i];
										val = valo[0].ToString();
									}
									break;
								case 0: if ((short)cellData[4] > 1)
									{
										int[] valo = (int[])temp[i];
										val = valo[Convert.ToInt32(cellData[3].ToString())].ToString();
									}
									else
									{
										int[] valo = (int[])temp[i];
										val = valo[0].ToString();
									}
									break;
								// Short values are mapped through the bank's enum table when both
								// the property and the raw value have an entry, so the text
								// compared is the enum name.
								case 3: val = ((short[])temp[i])[0].ToString();
									if (ginfo.ENUMNAMEVALUE.ContainsKey(PROPName))
									{
										Hashtable KeyValuePairList = (Hashtable)ginfo.ENUMNAMEVALUE[PROPName];
										if (KeyValuePairList.ContainsKey(val))
										{
											val = KeyValuePairList[val].ToString();
										}
									}
									break;
								default: val = temp[i].ToString();
									break;
							}
						}
					}
				}
				// Converts the stored text into the form shown in the grid before comparing.
				val = BinaryBankUtil.getDisplayDataForCustom(PROPName, val);
				bool valisDouble = false, gridDataisDouble = false;
				try
				{
					// valisDouble records whether the grid tag text parses and gridDataisDouble
					// whether val parses; both must parse for the numeric comparison.
					Double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any);
					valisDouble = true;
				}
				catch (Exception ee)
				{
					Console.WriteLine(ee.Message);
				}
				try
				{
					Double.Parse(val, NumberStyles.Any);
					gridDataisDouble = true;
				}
				catch (Exception ee)
				{
					Console.WriteLine(ee.Message);
				}

				bool ret = true;
				// Equal text means unchanged; otherwise equal numbers also count as unchanged, so
				// stored "1.50" against grid "1.5" is styled as unchanged.
				if (val == ((string[])cs.getTagData(row, col))[0])
				{
					ret = false;
				}
				if (ret && valisDouble && gridDataisDouble)
				{
					ret = (Double.Parse(val, NumberStyles.Any) != Double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any));
				}
				if (ret)
				{
					if (colorIndex == 1)
					{
						cs.setCellStyle(row, col, colorIndex, colourList[colorIndex]);
					}
					else { cs.setCellStyle(row, col, 0, colourList[0]); }
				}
				else
				{
					// Style 3 marks a cell whose grid value matches the stored value.
					cs.setCellStyle(row, col, 3, colourList[3]);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Re-reads a pure-component value from the library and styles the grid cell the same way
		/// as setBinaryColorCode. The header tag in row 0 names the property, which is read from
		/// the fetched object by reflection or, for alpha data, by index.
		/// </summary>
		public void setColorCode(String path, String tabName, String dbankName, String dbType, int propertyType, String compName, String compName2, int corrIndx, C1FlexGrid gridx, int row, int col, int colorIndex, out object propertyData, Color[] colourList)
		{
			C1FlexGridCellStyle cs = new C1FlexGridCellStyle(gridx);
			ReferenceInstance = LMDataAccess.masterFileInstance(path, library.Password, library.UserAccess);
			AlphaGuiUtilData alphaGui = null;
			LMDataAccess lmObj = ReferenceInstance;
			propertyData = null;

			System.Type tempDef = typeof(BasicCompData);
			// propertyType picks the class whose property getters are used below; types not
			// listed, including 7, keep BasicCompData.
			if (tabName != "Data"
				&& tabName != "Equation"
				&& tabName != "Equation")
			{
				switch (propertyType)
				{
					case 0: tempDef = typeof(BasicCompData); break;
					case 1: tempDef = typeof(FixedCompData); break;
					case 2: tempDef = typeof(CriticalCompData); break;
					case 3: tempDef = typeof(MolConstCompData); break;
					case 4: tempDef = typeof(HeatFormnCompData); break;
					case 5: tempDef = typeof(OtherPropCompData); break;
					case 7: break;
					case 8: tempDef = typeof(TempDepCompData); break;
					case 9: tempDef = typeof(UnifacCompData); break;
					case 10: tempDef = typeof(CostaldCompData); break;
					case 11: tempDef = typeof(AlphaCompData); break;
					case 12: tempDef = typeof(RackettCompData); break;
				}
			}
			// The tab decides which read is made; temperature-dependent data also needs corrIndx,
			// and "Equation" reads nothing, leaving propertyData null.
			switch (tabName)
			{
				case "Basic":
					lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, compName, out propertyData);
					break;

				case "TempDep":
					lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, corrIndx, compName, out propertyData);
					break;

				case "Unifac":
					lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, compName, out propertyData);
					break;

				case "Other":
					lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, compName, out propertyData);
					break;

				case "Fixed":
					if (propertyType != 8)
					{
						lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, compName, out propertyData);
					}
					else
					{
						lmObj.getPureComponentData(dbankName, "PURECOMP", propertyType, corrIndx, compName, out propertyData);
					}
					break;

				case "Data":
					lmObj.getBinaryData(dbankName, dbType, compName, new string[] { compName2 }, out propertyData);
					break;

				case "Equation":
					break;

				case "Summary":
					lmObj.getBinaryData(dbankName, dbType, compName, new string[] { compName2 }, out propertyData);
					break;
			}
			// Only the file is closed here; ReferenceInstance stays set until releaseMasterLib is
			// called.
			lmObj.closeFile();
			// The cell first gets the colorIndex style, which remains whenever no matching
			// property is found or an exception is caught.
			cs.setCellStyle(row, col, colorIndex, colourList[colorIndex]);

			string PROPName = ((object[])cs.getTagData(0, col))[0].ToString();
			try
			{
				if (propertyType != 11)
				{
					if (tempDef != null)
					{
						// The first public property whose name equals the header tag is read and
						// compared, and the method then returns.
						pi = tempDef.GetProperties();
						for (int i = 0; i < pi.Length; i++)
						{
							if (pi[i].Name.ToString() == PROPName)
							{
								// A null propertyData makes this getter call throw; the exception
								// is caught and printed and the cell keeps the style from above.
								String propertyValue = pi[i].GetGetMethod().Invoke(propertyData, null).ToString();
								bool gridIsDouble = false, propertyIsDouble = false;

								try
								{
									Double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any);
									gridIsDouble = true;
								}
								catch (Exception ee)
								{
									Console.WriteLine(ee.Message);
								}
								try
								{
									Double.Parse(propertyValue, NumberStyles.Any);
									propertyIsDouble = true;
								}
								catch (Exception ee)
								{
									Console.WriteLine(ee.Message);
								}

								bool ret = true;
								// Same rule as setBinaryColorCode: identical text or equal numbers
								// mean unchanged, which gets style 3.
								if (propertyValue == ((string[])cs.getTagData(row, col))[0])
								{
									ret = false;
								}
								if (ret && gridIsDouble && propertyIsDouble)
								{
									ret = (Double.Parse(propertyValue, NumberStyles.Any) != Double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any));
								}
								if (ret)
								{
										if (colorIndex == 1)
										{
											cs.setCellStyle(row, col, colorIndex, colourList[colorIndex]);
										}
										else { cs.setCellStyle(row, col, 0, colourList[0]); }
								}
								else
								{
									cs.setCellStyle(row, col, 3, colourList[3]);
								}

								return;

							}
						}
					}
				}
				else
				{
					// Alpha data is indexed by equation-of-state row and coefficient column rather
					// than by property name; a null or other object leaves the style from above.
					AlphaCompData tempData = propertyData as AlphaCompData;
					bool propDataValue = true;
					if (tempData != null)
					{
						alphaGui = new AlphaGuiUtilData();
						int eosIndex = alphaGui.getEosIndex(row, gridx, cs);
						switch (PROPName)
						{
							case "FORM": long[] tempForm = tempData.FORM;
								// The grid text is parsed as int and compared with the stored
								// long; a parse failure throws and is caught below.
								propDataValue = (tempForm[eosIndex] != int.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any));
								break;
							case "DEVIATION": double[] tempDev = tempData.DEVIATION;
								propDataValue = (tempDev[eosIndex] != double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any));
								break;
							// Any header other than FORM or DEVIATION is treated as a coefficient
							// and read from COEFF at [eosIndex, coeffIndex].
							default: int coeffIndex = alphaGui.getCoeffIndex(col, gridx, cs);
								double[,] tempCoeff = tempData.COEFF;
								propDataValue = (tempCoeff[eosIndex, coeffIndex] != double.Parse(((string[])cs.getTagData(row, col))[0], NumberStyles.Any));
								break;
						}
						if (propDataValue)
						{
								if (colorIndex == 1)
								{
									cs.setCellStyle(row, col, colorIndex, colourList[colorIndex]);
								}
								else { cs.setCellStyle(row, col, 0, colourList[0]); }
						}
						else
						{
							cs.setCellStyle(row, col, 3, colourList[3]);
						}
						return;
					}

				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			return;
		}

		/// <summary>
		/// Rewrites each number in a range message from unitIn to unitOut and keeps its comparison
		/// sign. An empty uomClass returns the message unchanged, and any parse or conversion
		/// failure returns messageIn because outMsg is replaced only after the loop.
		/// </summary>
		public String getCustomMessage(string messageIn, UOMServ uos, String uomClass, String unitIn, String unitOut)
		{
			string outMsg = messageIn;
			try
			{
				if (uomClass != "")
				{
					// Matches a number with an optional "<", "=" or "<=" on either side; words
					// such as "infinity" contain no digits and are left alone.
					Regex myReg = new Regex(@"(<?=?)?(-{0,1}\d+\.?\d*(?:[eE][-+]?\d+)?)(<?=?)?");
					String strData = messageIn;
					MatchCollection m = myReg.Matches(strData);
					String[] tempParse;
					int nextPos = 0;
					StringBuilder res = new StringBuilder("");
					string strVal = "";
					int tempLen;
					bool isMin = false;
					string compSignIn;
					for (int k = 0; k < m.Count; k++)
					{
						string tempStr = "";
						// Splitting "1<=" gives ["1","",""], so the number is first and the sign
						// follows it. Splitting "<=3500" gives ["","","3500"], so the sign comes
						// first and isMin is set.
						tempParse = m[k].Value.Split('<', '=');
						tempLen = tempParse.Length;
						if (tempParse[0] != "")
						{
							strVal = tempParse[0];
							isMin = false;
						}
						else
						{
							strVal = tempParse[tempLen - 1];
							isMin = true;
						}
						// Two parts mean a bare "<"; three parts mean "<=". A number with no sign
						// gives one part, so it also gets "<=" appended after it.
						if (tempLen == 2) compSignIn = "<";
						else compSignIn = "<=";

						if (isMin) tempStr = compSignIn;
						// Only the number is converted; the sign is put back on the same side, so
						// "<=3500" becomes "<=" plus the converted value.
						strVal = uos.convert(Double.Parse(strVal, NumberStyles.Any), uomClass, unitIn, unitOut).ToString();
						tempStr += strVal;
						if (!isMin) tempStr += compSignIn;
						// Copies the text between the previous match and this one unchanged, then
						// the rewritten number; nextPos moves past the match.
						res.Append(strData.Substring(nextPos, m[k].Index - nextPos));
						res.Append(tempStr);
						nextPos = m[k].Index + m[k].Value.Length;
					}
					outMsg = res.ToString();
				}
				// Falls back to the input when the result is blank, for example when the message
				// held no numbers.
				if (outMsg.Trim() == "")
					outMsg = messageIn;
			}
			catch (Exception ee)
			{
				Console.WriteLine(ee.Message);
			}
			return outMsg;
		}

		//Overload of isErrorDataInGrid that includes the min max comparison.
		public bool isErrorDataInGrid(String dbtype, String colName, String data, out int intervalType, out string message, int col, C1FlexGridCellStyle csStyle)
		{
			// Returns true when the cell is an error and sets intervalType to 0, 1 or 2. The type
			// comes from the column tag for banks other than PURECOMP, COSTALD, RACKETT or ALPHA,
			// and the ranges from the constructor table. A value that parses but falls in no range
			// stays at 0. Blank or null-marker text is never an error.
			intervalType = 0;
			message = null;
			minMaxmessage = "";
			colName = colName.ToUpper();
			bool iserrordata = false;
			System.Type dType = null;

			if (data.Trim() == "" || data.Trim() == TdmUtils.NULLDATA_STR) return iserrordata;
			object validobject = null;
			object dobject;
			// Custom-handled banks skip the tag lookup, so their type comes from the table entry
			// instead.
			if (!IsCustomHandledUnaryBank(dbtype))
			{
				DataBankInfo.e_dataType dataType;
				if (dbtype.ToUpper().Equals("STRUCT"))
				{
					// For STRUCT banks the tag is read at (col, 0), with the column index used as
					// the row.
					dataType = (DataBankInfo.e_dataType)((object[])csStyle.getTagData(col, 0))[2];
				}
				else
				{
					dataType = (DataBankInfo.e_dataType)((object[])csStyle.getTagData(0, col))[2];
					// For other banks the column name is replaced by the pseudo property name
					// derived from the tag, which is what the table lookup below then uses.
					colName = BinaryBankUtil.getPseudoPropertyName(col, csStyle);
				}

				switch (dataType)
				{
					case DataBankInfo.e_dataType.r: dType = typeof(int); break;
					case DataBankInfo.e_dataType.s: dType = typeof(double); break;
					case DataBankInfo.e_dataType.c: dType = typeof(string); break;
					case DataBankInfo.e_dataType.e: dType = typeof(System.Enum); break;
				}
			}

			validobject = getPropertyInfo(colName.ToUpper());
			// Enum columns and names in the custom property list are accepted without checks.
			if (dType == typeof(System.Enum))
			{
				return iserrordata;
			}
			ArrayList arrCustomList = BinaryBankUtil.getCustomPropList();
			if (arrCustomList != null && arrCustomList.Count > 0)
			{
				if (arrCustomList.IndexOf(colName) > -1)
				{
					return iserrordata;
				}
			}
			if (validobject != null)
			{
				PropertyInfo pro = validobject as PropertyInfo;
				System.Type checkType;
				if (dType == null)
					checkType = pro.dataType;
				else
					checkType = dType;

				// A parse failure sets interval 2 at once; the table's ranges are used only when
				// the text converts to the chosen type.
				if (isValidDataType(data, checkType, out dobject)) // valid data type
				{
					object errRange = pro.errorRange;
					object validRange = pro.validRange;
					object warnRange = pro.warningRange;

					ArrayList rangeList = new ArrayList();
					rangeList.Add(validRange);
					rangeList.Add(warnRange);
					rangeList.Add(errRange);

					intervalType = 0;
					if (checkType == typeof(double))// is it double
					{

						double val = (double)dobject;


						// Tables are searched in order valid, warning, error, and the first row
						// containing the value wins; setting j to 3 ends the outer loop. A null
						// table, such as a missing warning range, is skipped.
						for (int j = 0; j < 3; j++)
						{					// j=0 -> valid, j=1 -> warning, j=2 -> error
							if (rangeList[j] == null)
							{
								continue;
							}
							double[,] range = (double[,])rangeList[j];
							for (int k = 0; k < range.Length / 2; k++)
							{
								if (val >= range[k, 0] && val <= range[k, 1])
								{
									intervalType = j;
									j = 3;
									break;
								}
							}
						}
					}
					else if (checkType == typeof(int))// is integer
					{
						int val = (int)dobject;

						for (int j = 0; j < 3; j++)
						{
							if (rangeList[j] == null)
							{
								continue;
							}

							int[,] range = (int[,])rangeList[j];
							for (int k = 0; k < range.Length / 2; k++)
							{
								if (val >= range[k, 0] && val <= range[k, 1])
								{
									intervalType = j;
									j = 3;	// to come out of the outer loop
									break;
								}
							}
						}
					}
					else if (checkType == typeof(string))// is string
					{
						// For strings the default is error, cleared only by an exact match with an
						// allowed value.
						if (rangeList[0] != null)
						{
							intervalType = 2;
							string[] range = (string[])rangeList[0];
							for (int k = 0; k < range.Length; k++)
							{
								if (range[k] == data)
								{
									intervalType = 0;
									k = range.Length;
									break;
								}
							}
						}
					}
				}
				else
				{
					intervalType = 2;
				}
			}
			else	// there are no validation for this property
			{
				// Names without a table entry go first to specialValidation; if it does not handle
				// the name, the text only has to parse as a double.
				intervalType = 0;	// prevent all display data
				if (specialValidation(colName, data, out iserrordata, out message))
				{
					if (iserrordata) intervalType = 2;
				}
				else
				if (!isValidDataType(data, typeof(double), out dobject)) // valid data type
				{
					intervalType = 2;
				}
			}
			if (intervalType == 2)
				iserrordata = true;
			else
				iserrordata = false;
			// A message from specialValidation is kept; otherwise the table message is used, then
			// a generic one.
			if (iserrordata && (message == null || message == ""))
			{
				message = getMessageInfo(colName.ToUpper());
				if (message == null || message == "")
					message = "Please enter numerical data";
			}
			// Only accepted values get the min/max cross-check, which reads the grid's selected
			// cell rather than the data argument.
			if (!iserrordata)
			{
				isMinMaxvalidated(csStyle._grd, data);
			}
			return iserrordata;
		}

		/// <summary>
		/// Validates one cell of a grid laid out as column triples from col_offSet: a value column,
		/// an uncertainty value and an uncertainty type. Here intervalType starts at 2, so a value
		/// must fall inside the range to be accepted. For fraction columns the fractions of all
		/// components in the row are also summed, and a total above 1 is an error.
		/// </summary>
		public bool isErrorDataInGrid(String data, out int intervalType, out string message,
						int row, int col, int col_offSet, int noOfComps, out bool isFractionType,
						out int startPosFraction, C1FlexGrid gridx, C1FlexGrid gridDefaultUncert,
						bool isDefaultDataGrid, out double sumFrac)
		{
			object[] tagData = null;
			bool iserrordata = false;
			sumFrac = 0;
			System.Type checkType = null;
			isFractionType = false;
			startPosFraction = -1;
			intervalType = 0;
			message = null;


			// (col - col_offSet) % 3 picks the role: 0 is the value with unit tags, 1 the
			// uncertainty value, 2 the uncertainty type text.
			if (col > 0)
			{
				switch ((col - col_offSet) % 3)
				{
					case 0:
					case 1:
						checkType = typeof(double);
						tagData = (object[])gridx.GetCellRange(0, col).UserData;
						break;

					case 2:

						checkType = typeof(string);
						break;
				}
			}
			int startCol = -1;
			// Tag [3] is the unit class; for "FRAC" it walks left in steps of three while the
			// header text before "(" stays the same, so startPosFraction becomes the first column
			// of that property's group.
			if (((col - col_offSet) % 3) == 0 && (tagData[3].ToString().ToUpper().Equals("FRAC")))
			{
				isFractionType = true;
				string colHeaderCaption = gridx[0, col].ToString();
				colHeaderCaption = colHeaderCaption.Substring(0, colHeaderCaption.IndexOf("("));
				string strToAppend = "";
				int indexOFbrace = -1;
				for (int i = col; i >= col_offSet; i -= 3)
				{
					strToAppend = gridx[0, i].ToString();
					indexOFbrace = strToAppend.IndexOf("(");
                    if (indexOFbrace > -1)  strToAppend = strToAppend.Substring(0, indexOFbrace);
                    if (colHeaderCaption.Equals(strToAppend) )
					{
						startCol = i;
                    }
					else
					{
						break;
					}
				}
				startPosFraction = startCol;
			}

			// The fraction outputs above are set even for blank input, which then returns with no
			// error.
			if (data.Trim() == "" || data.Trim() == TdmUtils.NULLDATA_STR) return iserrordata;

			object dobject;
			double[,] defUncertRange = { { -inf, inf } };

			if (checkType == typeof(double))// is it double internalize it to SI and compare
			{
				bool isCellLocked = false;
				// An uncertainty given as "%" is limited to 0 to 100; any other type leaves it
				// unbounded.
				if (isDefaultDataGrid && ((col - col_offSet) % 3) == 1)			
				{
                    if (gridx[row, col + 1].ToString().Trim().Equals("%"))
                    {
                        isCellLocked = true;
                    }
                    if(isCellLocked)
                        defUncertRange = new double[,] { { 0, 100.0} };
                }

                if (isValidDataType(data, checkType, out dobject)) // valid data type
				{
					object errRange = null;
					object warnRange = null;
					if (((col - col_offSet) % 3) == 0)
					{
						// Value columns use tag [4] and [5] as the inclusive limits, compared
						// after the input is converted below.
						defUncertRange = new double[,] { { (double)tagData[4], (double)tagData[5] } };

					}
					else if (((col - col_offSet) % 3) == 1)
					{
						defUncertRange = new double[,] { { -inf, inf } };
						if (gridx[row, col + 1] == null) gridx[row, col + 1] = "";
						// When the row's uncertainty type is blank in a non-default grid, the type
						// comes from the default-uncertainty grid row whose first column equals
						// this column's header.
						if (gridx[row, col + 1].ToString().Trim().Length == 0 && !(isDefaultDataGrid))
						{
							for (int i = 1; i < gridDefaultUncert.Rows.Count; i++)
							{
								if (gridDefaultUncert[i, 0] == null) { gridDefaultUncert[i, 0] = ""; }
                                if (gridx[0, col].ToString().Equals(gridDefaultUncert[i, 0].ToString()))
								{
									isCellLocked = (gridDefaultUncert[i, 2].ToString().Trim().Equals("%"));
									break;
								}
							}
						}
                        else
                             if (gridx[row, col + 1].ToString().Trim().Equals("%"))
                        {
                            isCellLocked = true;
                        }
                        if (isCellLocked) defUncertRange = new double[,] { { 0, 100.0} };
                    }
					ArrayList rangeList = new ArrayList();
					rangeList.Add(defUncertRange);
					rangeList.Add(warnRange);
					rangeList.Add(errRange);

					// Only the first table is set here, so a value outside it stays at interval 2.
					intervalType = 2;
					if (checkType == typeof(double))// is it double
					{
						double val = (double)dobject;
						// Converts from the display unit in tag [1] to the unit of tag [0], the
						// unit of the limits in [4] and [5].
						if (((col - col_offSet) % 3) == 0) val = UOMServ._instance.convert((double)dobject, tagData[3].ToString(), tagData[1].ToString(), tagData[0].ToString());

						for (int j = 0; j < 3; j++)
						{
							if (rangeList[j] == null)
							{
								continue;
							}
							double[,] range = (double[,])rangeList[j];
							for (int k = 0; k < range.Length / 2; k++)
							{
								if (val >= range[k, 0] && val <= range[k, 1])
								{
									intervalType = j;
									j = 3;
									break;
								}
							}
						}

						if (intervalType != 2)
						{

							if (((col - col_offSet) % 3) == 0 && (tagData[3].ToString().ToUpper().Equals("FRAC")))
							{
								CellRange cr;
								// Sums one column per component in the row, each three apart,
								// using the new converted value for this column and the stored
								// UserData elsewhere. Cells holding -1.5e+35 are skipped. With 0.3
								// and 0.5 stored and 0.4 entered, the sum 1.2 is an error.
								for (int i = startPosFraction; i <= startPosFraction + (3) * (noOfComps - 1); i += 3)
								{
									if (i != col)
									{
										cr = gridx.GetCellRange(row, i);
										if (cr.UserData != null)
										{
											if ((double)cr.UserData != -1.5e+35)
												sumFrac += (double)cr.UserData;
										}
									}
									else sumFrac += val;
								}
							}
						}
					}
				}
				else intervalType = 2;
			}
			else if (checkType == typeof(string))// is string
			{
				intervalType = 2;
				// Uncertainty types are only "%" or "D", matched case-sensitively.
				string[] range = { "%", "D" };
				for (int k = 0; k < range.Length; k++)
				{
					if (range[k] == data)
					{
						intervalType = 0;
						k = range.Length;
						break;
					}
				}
			}
			else
			{
				intervalType = 2;
			}

			if (intervalType != 2)
			{
				if (sumFrac > 1) intervalType = 2;
			}
			if (intervalType == 2)
				iserrordata = true;
			else
				iserrordata = false;
			if (iserrordata && (message == null || message == ""))
			{
				if (checkType == typeof(double))
				{
					if (((col - col_offSet) % 3) == 0)
					{
						if (sumFrac <= 1)
						{
							// Limits are converted back from tag [0] units to the display unit so
							// the message matches what the user typed.
							message = "Valid Range :\n" + UOMServ._instance.convert((double)tagData[4], tagData[3].ToString(), tagData[0].ToString(), tagData[1].ToString()).ToString()
							+ "<=value<=" + UOMServ._instance.convert((double)tagData[5], tagData[3].ToString(), tagData[0].ToString(), tagData[1].ToString()).ToString();
						}
						else
							message = "Summation of the fraction exceeds the maximum value:"
							+ UOMServ._instance.convert(1, tagData[3].ToString(), tagData[0].ToString(), tagData[1].ToString()).ToString();
					}
					else message = "Valid Range :\n" + defUncertRange[0, 0].ToString() + "<value<" + defUncertRange[0, 1].ToString();
				}
				else if (checkType == typeof(string))
				{
					message = "Valid data are :";
					string[] range = { "%", "D" };
					for (int k = 0; k < range.Length; k++)
					{
						message += range[k] + ",";
					}
					// Removes the trailing comma, giving "Valid data are :%,D".
					message = message.Remove(message.Length - 1, 1);
				}
				if (message == null || message == "")
					message = "Please enter valid data";
			}
			return iserrordata;
		}

		/// <summary>
		/// Returns true when data converts to dataType and puts the converted value in ob; on
		/// failure ob is null. Parsing uses NumberStyles.Any under the current culture. Types other
		/// than double and int always succeed with the text itself.
		/// </summary>
		public bool isValidDataType(String data, System.Type dataType, out Object ob)
		{
			ob = null;
			bool iserrordata = true;
			try
			{
				if (dataType == typeof(double))
				{
					ob = Double.Parse(data, NumberStyles.Any);
				}
				else if (dataType == typeof(int))
				{
					ob = Int32.Parse(data, NumberStyles.Any);
				}
				else
				{
					ob = data;
				}
			}
			catch (Exception w)
			{
				ob = null;
				iserrordata = false;
				Console.WriteLine(w.Message);
			}
			return iserrordata;
		}

		/// <summary>
		/// Does nothing until one of the colour methods has opened ReferenceInstance.
		/// </summary>
		public void releaseMasterLib()
		{
			if (ReferenceInstance != null) ReferenceInstance.releaseMasterLib();
		}

		/// <summary>
		/// Checks the grid's selected cell when its column caption is exactly Tmin, Tmax, Pmin or
		/// Pmax. Its partner column is found by upper-case header text, and both values are
		/// converted to K or kPa from the units in tag row 1. A conflict sets minMaxmessage; the
		/// message is never cleared here.
		/// </summary>
		public void isMinMaxvalidated(C1FlexGrid gridname, String data)
		{
			ArrayList minMaxList = new ArrayList();
			minMaxList.Add("Tmin");
			minMaxList.Add("Tmax");
			minMaxList.Add("Pmin");
			minMaxList.Add("Pmax");
			try
			{
				object dataISvalidle = gridname.GetData(gridname.RowSel, gridname.ColSel);
				string datavalidle = dataISvalidle != null ? dataISvalidle.ToString() : "";

				double dataValue;
				bool success = Double.TryParse(datavalidle, NumberStyles.Any, null, out dataValue);
				C1FlexGridCellStyle cs = new C1FlexGridCellStyle(gridname);
				// Unparsable text and the -1.5e+35 marker for missing data skip the check.
				if (success && dataValue != -1.5e+35)
				{
					object oldUnit = "";
					string ConvertedUnit = "";
					string CurrentUnit = "";
					for (int i = 0; i < minMaxList.Count; i++)
					{
						if (gridname.Cols[gridname.ColSel].Caption.Equals(minMaxList[i]))
						{
							if (gridname.Cols[gridname.ColSel].Caption == "Tmin" || gridname.Cols[gridname.ColSel].Caption == "Tmax")
							{
								ConvertedUnit = "temp";
								CurrentUnit = "K";
								oldUnit = cs.getTagData(1, gridname.ColSel);
								dataValue = UOMServ._instance.convert(dataValue, ConvertedUnit, oldUnit.ToString(), CurrentUnit);
								if (gridname.Cols[gridname.ColSel].Caption == "Tmin")
								{
									int tmaxPos;
									// The partner column is the first whose row-0 header
									// upper-cases to TMAX; a partner cell holding the null marker
									// skips the comparison.
									for (tmaxPos = 0; tmaxPos < gridname.Cols.Count; tmaxPos++)
									{
										if (gridname[0, tmaxPos].ToString().ToUpper().Equals("TMAX"))
										{
											break;
										}
									}
									if (!gridname.GetData(gridname.RowSel, tmaxPos).Equals(TdmUtils.NULLDATA_STR))
									{
										double tmax = Convert.ToDouble(gridname.GetData(gridname.RowSel, tmaxPos));
										oldUnit = cs.getTagData(1, tmaxPos);
										tmax = UOMServ._instance.convert(tmax, ConvertedUnit, oldUnit.ToString(), CurrentUnit);

										// Example: Tmin 400 K with Tmax 350 K gives 400 > 350, so
										// the message is set. The Tmax branch below sets the same
										// text when Tmax is below Tmin.
										if (dataValue > tmax)
										{
											minMaxmessage = "Tmin Value Exceeds Tmax value: Please Verify";
										}
									}

								}
								else if (gridname.Cols[gridname.ColSel].Caption == "Tmax")
								{
									int tminPos;
									for (tminPos = 0; tminPos < gridname.Cols.Count; tminPos++)
									{
										if (gridname[0, tminPos].ToString().ToUpper().Equals("TMIN"))
										{
											break;
										}
									}
									if (!gridname.GetData(gridname.RowSel, tminPos).Equals(TdmUtils.NULLDATA_STR))
									{
										double tmin = Convert.ToDouble(gridname.GetData(gridname.RowSel, tminPos));
										oldUnit = cs.getTagData(1, tminPos);
										tmin = UOMServ._instance.convert(tmin, ConvertedUnit, oldUnit.ToString(), CurrentUnit);
										if (dataValue < tmin)
										{

											minMaxmessage = "Tmin Value Exceeds Tmax value: Please Verify";
										}
									}
								}
							}
							// Same pattern for pressure, converting both values to kPa before
							// comparing.
							if (gridname.Cols[gridname.ColSel].Caption == "Pmin" || gridname.Cols[gridname.ColSel].Caption == "Pmax")
							{

								ConvertedUnit = "pres";
								oldUnit = cs.getTagData(1, gridname.ColSel);
								CurrentUnit = "kPa";
								dataValue = UOMServ._instance.convert(dataValue, "pres", oldUnit.ToString(), CurrentUnit);
								if (gridname.Cols[gridname.ColSel].Caption == "Pmin")
								{

									int pmaxPos;
									for (pmaxPos = 0; pmaxPos < gridname.Cols.Count; pmaxPos++)
									{
										if (gridname[0, pmaxPos].ToString().ToUpper().Equals("PMAX"))
										{
											break;
										}
									}
									if (!gridname.GetData(gridname.RowSel, pmaxPos).Equals(TdmUtils.NULLDATA_STR))
									{
										double pmax = Convert.ToDouble(gridname.GetData(gridname.RowSel, pmaxPos));
										oldUnit = cs.getTagData(1, pmaxPos);
										pmax = UOMServ._instance.convert(pmax, ConvertedUnit, oldUnit.ToString(), CurrentUnit);

										if (dataValue > pmax)
										{
											minMaxmessage = "Pmin Value Exceeds Pmax value: Please Verify";
										}
									}
								}
								else if (gridname.Cols[gridname.ColSel].Caption == "Pmax")
								{

									int pminPos;
									for (pminPos = 0; pminPos < gridname.Cols.Count; pminPos++)
									{
										if (gridname[0, pminPos].ToString().ToUpper().Equals("PMIN"))
										{
											break;
										}
									}
									if (!gridname.GetData(gridname.RowSel, pminPos).Equals(TdmUtils.NULLDATA_STR))
									{
										double pmin = Convert.ToDouble(gridname.GetData(gridname.RowSel, pminPos));
										oldUnit = cs.getTagData(1, pminPos);
										pmin = UOMServ._instance.convert(pmin, ConvertedUnit, oldUnit.ToString(), CurrentUnit);

										if (dataValue < pmin)
										{

											minMaxmessage = "Pmin Value Exceeds Pmax value: Please Verify";
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.StackTrace);
			}
		}

		//Checks min and max temperature data against Tc and the correlation coefficients of a user defined correlation

		public bool IsMinMaxTempDataValidForCorrWithTc(double minVal, double maxVal, double Tc,
														string corrUnit, string corrNo, out double critTempInCorrUnit,
														out bool isTminDataValid, out bool isTmaxDataValid, out string errMsgForTempData,
														out int[] corrEqn_TcTmax_Constraint, out bool isTminGETc, out bool isTmaxGETc,
														NumericUpDown numCoefDisp, C1Float[] coeffCtl,
														out bool isTmaxCorrCoeffValidation, out int[] corrEqn_CorrCoeffTmax_Constraint, out string errMsgTmaxCorrCoeff)
		{
			// The return value reflects only the critical-temperature rule: false when a listed
			// correlation has Tmin or Tmax at or above Tc. Temperature-range errors are reported
			// through isTminDataValid, isTmaxDataValid and errMsgForTempData. The coefficient
			// limit is reported through isTmaxCorrCoeffValidation and is checked only when the Tc
			// rule passes.
			bool ret = true;
			isTmaxCorrCoeffValidation = true;
			errMsgTmaxCorrCoeff = "";
			// -1.5e+35 marks a missing Tc, both on input and in critTempInCorrUnit.
			critTempInCorrUnit = -1.5e+35;
			if (corrUnit.Trim().Length == 0)
				corrUnit = "K"; else corrUnit = corrUnit.Trim();
			// Correlation numbers whose temperatures must stay below Tc; corrNo is compared as
			// text, so "04" does not match 4.
			corrEqn_TcTmax_Constraint = new int[] { 4, 14, 15, 27, 30, 31, 32, 34, 35, 44, 45, 46, 49 };
			corrEqn_CorrCoeffTmax_Constraint = new int[] { 16, 37 };// corr eqn-16 : Liqmol Volume, corr eqn-37:Vapor Visc
			// Coefficient index checked for each entry of the list above, index 2 in both cases,
			// reported as C3 in the message.
			int[] corrEqn_CorrCoeffTmax_Constraint_Deg = new int[] { 2, 2 };
			int noOfCoefficients = System.Convert.ToInt32(numCoefDisp.Value);
			PropertyInfo tempPROPInfo = getPropertyInfo("TEMPERATURE") as PropertyInfo;
			isTminDataValid = true;
			isTmaxDataValid = true;
			isTminGETc = false;
			isTmaxGETc = false;
			errMsgForTempData = "";
			if (tempPROPInfo != null)
			{
				double[,] temperatureErrorRange = (double[,])tempPROPInfo.errorRange;
				double newMinValKWise = UOMServ._instance.convert(minVal, "temp", corrUnit, "K");
				double newMaxValKWise = UOMServ._instance.convert(maxVal, "temp", corrUnit, "K");
				// Both limits are converted to K and tested against the TEMPERATURE error rows, so
				// a minimum of -10 K marks Tmin as invalid.
				for (int j = 0; j < temperatureErrorRange.Length / 2; j++)
				{
					if (isTminDataValid || isTmaxDataValid)
					{
						if (isTminDataValid && newMinValKWise >= temperatureErrorRange[j, 0] && newMinValKWise <= temperatureErrorRange[j, 1])
							isTminDataValid = false;
						if (isTmaxDataValid && newMaxValKWise >= temperatureErrorRange[j, 0] && newMaxValKWise <= temperatureErrorRange[j, 1])
							isTmaxDataValid = false;
					}
				}
			}
			// The TEMPERATURE message is rewritten from K into the correlation's unit so its
			// limits match the user's input.
			if (!isTmaxDataValid || !isTminDataValid)
			{
				string tempDataErrmsg = getMessageInfo("TEMPERATURE");
				errMsgForTempData = getCustomMessage(tempDataErrmsg, UOMServ._instance, "temp", "K", corrUnit);
			}
			if (Tc != -1.5e+35)
				critTempInCorrUnit = UOMServ._instance.convert(Tc, "temp", "K", corrUnit);
			double newMinValue, newMaxValue, newTcValue;
			// The limits go through formatData and back, so comparisons use the formatted values;
			// a failed parse leaves 0.
			Double.TryParse(TdmUtils.formatData(minVal.ToString()), NumberStyles.Any, null, out newMinValue);
			Double.TryParse(TdmUtils.formatData(maxVal.ToString()), NumberStyles.Any, null, out newMaxValue);
			if (critTempInCorrUnit != -1.5e+35)
			{
				Double.TryParse(TdmUtils.formatData(critTempInCorrUnit.ToString()), NumberStyles.Any, null, out newTcValue);
				for (int co = 0; co < corrEqn_TcTmax_Constraint.Length; co++)
				{
					if (corrNo.Equals(corrEqn_TcTmax_Constraint[co].ToString()))
					{
						// Example: Tc 500 K, unit K, correlation "4" and Tmax 520 gives false with
						// isTmaxGETc true and isTminGETc set from Tmin.
						if (newMinValue >= newTcValue || newMaxValue >= newTcValue)
						{
							ret = false;
							isTminGETc = (newMinValue >= newTcValue);
							isTmaxGETc = (newMaxValue >= newTcValue);
							break;
						}
					}
				}
			}
			if (ret)
			{
				double critCoeffVal;
				for (int coCoeff = 0; coCoeff < corrEqn_CorrCoeffTmax_Constraint.Length; coCoeff++)
				{
					if (corrNo.Equals(corrEqn_CorrCoeffTmax_Constraint[coCoeff].ToString()))
					{
						// Either limit above C3 fails, and the message reports the maximum and the
						// coefficient.
						critCoeffVal = coeffCtl[corrEqn_CorrCoeffTmax_Constraint_Deg[coCoeff]].VALUE;
						if (newMinValue > critCoeffVal || newMaxValue > critCoeffVal)
						{
							isTmaxCorrCoeffValidation = false;
							errMsgTmaxCorrCoeff = "Maximum temperature data(" + newMaxValue.ToString() +
								") should not exceed the correlation coefficient (C" +
								(corrEqn_CorrCoeffTmax_Constraint_Deg[coCoeff] + 1).ToString() +
								") :" + coeffCtl[corrEqn_CorrCoeffTmax_Constraint_Deg[coCoeff]].VALUE.ToString() + ".\n";
							break;
						}
					}
				}
			}
			return ret;
		}

		public bool IsUnaryBankType(string strBankType, LMDataAccess lmAccessObj)
		{
			bool retVal = false;
			if (lmAccessObj != null)
			{
				DataBankInfo dbInfo = lmAccessObj.getDataBankInfo(strBankType, 0);
				if (dbInfo != null)
				{
					// A first key length below 2 counts as unary; a null access object or missing
					// bank info gives false.
					retVal = dbInfo.KEYLENGTH[0] < 2;
				}
			}
			return retVal;
		}

		public bool IsCustomHandledUnaryBank(string dbtype)
		{
			// Prefix test on the upper-cased type, so variants such as "PURECOMP" followed by more
			// text also count.
			return ((dbtype.ToUpper().StartsWith("PURECOMP") ||
						dbtype.ToUpper().StartsWith("COSTALD") ||
						dbtype.ToUpper().StartsWith("RACKETT") ||
						dbtype.ToUpper().StartsWith("ALPHA"))
						);
		}

		public bool IsSelfAssoBankType(string dbtype)
		{
			LMDataAccess lmdata;
			LMDataAccess tmplmdata = LMDataAccess._instance;
			// Without a shared instance, the first primary library is opened with an empty
			// password, queried through LMDataAccess._instance and released again. With no primary
			// library the result is false.
			if (tmplmdata == null)
			{
				LibraryNode[] allLibNodes = LibraryInfo.GetInstance().GetAllLibraries();
				string primaryLibPath = null;
				for (int i = 0; i < allLibNodes.Length; ++i)
				{
					if (allLibNodes[i].Primary)
					{
						primaryLibPath = allLibNodes[i].Path;
						LMDataAccess.tryOpenLibFile(primaryLibPath, "", 0, 0);
						lmdata = LMDataAccess._instance;
						DataBankInfo dbInfo1 = lmdata.getDataBankInfo(dbtype, 0);
						lmdata.releaseLib();
						return dbInfo1 != null && dbInfo1.MINKEYLENGTH[0] == 1;
					}
				}
			}
			else if(tmplmdata != null)
			{
				// A bank counts as self-associating when its minimum first key length is 1.
				DataBankInfo dbInfo = tmplmdata.getDataBankInfo(dbtype, 0);
				return dbInfo != null && dbInfo.MINKEYLENGTH[0] == 1;
			}
			return false;
		}

		/// <summary>
		/// Delegates to a TempDepCircularDependencyData created on first use and kept for later
		/// calls.
		/// </summary>
		public bool IsEqnNotDependentOnCorrId(int eqnNumber, int tempDepCorr)
		{
			if (tDepCircularDepData == null)
				tDepCircularDepData = new TempDepCircularDependencyData();
			return tDepCircularDepData.IsEqnNotDependentOnCorrId(eqnNumber, tempDepCorr);
		}
		/// <summary>
		/// Shares the same lazily created instance as IsEqnNotDependentOnCorrId.
		/// </summary>
		public bool IsEqnApplicableToCorrId(int eqnNumber, int tempDepCorr)
		{
            if (tDepCircularDepData == null)
                tDepCircularDepData = new TempDepCircularDependencyData();
            return tDepCircularDepData.IsEqnApplicableToCorrId(eqnNumber, tempDepCorr);
		}
	}
}
