/*
 * Plain data holder extending TempDepCompData with public fields for an equation number, its
 * COEFFS array, unit strings and related property values, with no behaviour of its own.
 */
using System.Collections;
using TDMAccess;

namespace TDMCtlLib
{
	public class TempDepEqnData : TempDepCompData
	{
		public bool log10;
		public int eqnNum;
		public double ttc, ttb, pc;
		public double[] COEFFS;
		public string strPropUnit;
		public string strTempUnit;
		public double molWt;
		public ArrayList tempDepCorrData;
		public double[] fixedPropData;

		public TempDepEqnData()
		{
		}
	}
}
