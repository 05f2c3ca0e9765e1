/*
 * Holds one component's basic identity data; the constructor creates an empty alias list, so
 * aliases can be added without a null check.
 */
using System;
using System.Collections;
namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprBasicCompData.
	/// </summary>
	public class DipprBasicCompData
	{
		public String compName;
		public String formula;
		public Int32 compId;
		public ArrayList alias;
		public String casn;
		public String familyName;
		public DipprBasicCompData()
		{
			alias = new ArrayList();
		}
	}
}
