/*
 * Computes one property's factor from DIPPR units to TDM internal units: the first matching entry
 * converts 1.0 through UOMServ, with an optional square root; otherwise VDWV and VDWA get fixed
 * factors and all other properties keep 1.0.
 */
using System;

namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprPropUomConvFac.
	/// </summary>
	public struct DipprPropUomConvFac
	{
		public string PropName;
		public double uomConvFac;

		public DipprPropUomConvFac(string PropName, string uomClass, DipprUomConvInfo[] uomConvInfo)
		{
			bool uomConvInfoBased = false;
			this.uomConvFac = 1.0;
			this.PropName = PropName;
			foreach(DipprUomConvInfo uom in uomConvInfo)
			{
				// && binds tighter than ||, so an entry matches by property name or by unit class,
				// both compared case-insensitively.
				if(null != uom.DIPPRPROPNAME && uom.DIPPRPROPNAME.ToUpper().Equals(PropName.ToUpper()) || 
                    uom.UOMCLASS.ToUpper().Equals(uomClass.ToUpper()))
				{
					uomConvFac = UOMServ.instance().convert(uomConvFac, uom.UOMCLASS, uom.DIPPRUNIT, uom.TDMINTERNALUNIT);
					if(uom.ISMATHOP==true)
					{
						if(uom.MATHOP.Equals(DipprInfo.e_MathOp.SQUAREROOT.ToString()))
							uomConvFac = Math.Sqrt(uomConvFac);
					}
					uomConvInfoBased = true;
					break;
				}
			}
			 
			if(!uomConvInfoBased)
			{
				switch(PropName.ToUpper())
				{
					case "VDWV":
						// cal/cm3 --> J/kg-mol
						uomConvFac = 65.91957811;
						break;
					case "VDWA":
						// K/Pa --> K.M3/kJ
						uomConvFac = 4e-09;						
						break;
				}
			}			
		}
	}
}
