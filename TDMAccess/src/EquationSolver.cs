namespace TDMAccess
{
	/// <summary>
	/// Evaluates temperature dependent correlations over a temperature range.
	/// </summary>
	public class EquationSolver
	{
		/// <summary>
		/// When true, the log helpers below use base 10; otherwise they use natural logs. The flag
		/// is also passed on to the correlation calculator as 2 (log10) or 1 (ln).
		/// </summary>
		private bool log10;
		private long tempDepCorr;
		private int tempunit;
		
		private double m_GuiMinTemp;
		private double m_GuiMaxTemp;
		private bool m_IncludeMin = false;
		private bool m_IncludeMax = false;

		//00_04
		public string dataBankName;
		public string aliasName;
		public string libPath;
		//01_04
		//Following is set to true if the current access is LMDataAccess
		public  bool isCurrentLMDataAccess = false;
		private int propunit;
	
		public int TEMPUNIT 
		{
			get { return this.tempunit; } set { this.tempunit = value ; }
		}
		
		public int PROPUNIT 
		{
			get { return this.propunit ; } set { this.propunit = value ; }
		}

		public long TEMPDEPCORR 
		{
			get { return this.tempDepCorr ; } set { this.tempDepCorr = value ; }
		}
		
		public  EquationSolver(bool logBase)
		{
			log10 	= logBase;
		}
		
		//03_23
		//Added eqLogRight and eqLogLeft as two function to resolve equations for Ln 
		//as well as Log
		private double eqLogRight(double inVal)
		{
			if (log10)
				return System.Math.Log10(inVal);
			else
				return System.Math.Log(inVal);
		}

		private double eqLogLeft(double inVal)
		{
			if (log10)
				return System.Math.Pow(10,inVal);
			else
				return System.Math.Exp(inVal);
		}

		public double GuiMinTemp
		{
			set
			{
				m_GuiMinTemp = value;
			}
		}

		public double GuiMaxTemp
		{
			set
			{
				m_GuiMaxTemp = value;
			}
		}

		public bool IncludeMin
		{
			set
			{
				m_IncludeMin = value;
			}
		}


		public bool IncludeMax
		{
			set
			{
				m_IncludeMax = value;
			}
		}
		
		/// <summary>
		/// Get TDepCorrelation values
		/// This is the BasicLib Version
		/// </summary>
		/// <param name="eqNo">Equation Number</param>
		/// <param name="temp">To get temperature values</param>
		/// <param name="result">To get result values</param>
		/// <param name="minTemp">Minimum Temperature</param>
		/// <param name="maxTemp">Maximum Temperature</param>
		/// <param name="tempInterval">Temperature Interval</param>
		/// <param name="coeffs">Coefficient Values</param>
		/// <param name="tempTC">Temp critical for this component</param>
		/// <param name="tempTB">Temp Boiling Point for this comp</param>
		/// <param name="Pc">Pressure Critical for this comp</param>
		/// <param name="corrTmin">Min Temperature for this Compound & Property</param>
		/// <param name="corrTmax">Max Temperature for this Compound & Property</param>		
		/// <returns></returns>
		public bool executeEquation(int eqNo,out double[] temp,out double[] result,
				double minTemp, double maxTemp,double tempInterval, double[] coeffs,
				double tempTC,double tempTB,double Pc,double corrTmin, double corrTmax)
		{
			// Code for Supressing Trailing Defaults..will result in an array of the valid size of coeffs.. Original array will be null or base on whether trailing Defaults Exists
			coeffs = ExcludeTrailingDefaultCoeffValues(coeffs,eqNo);
			// evalCoeffSize is the count after trimming, so the calculator sees only the
			// coefficients that remain. Trimming can also yield null when equation 3 or 4 gets an
			// empty or null array, and then this line throws.
			int evalCoeffSize = coeffs.Length ;
				
			// The plain grid is minTemp, minTemp+interval, and so on, truncated at maxTemp. For
			// example, min 300, max 400, interval 30 gives (int)3.33 + 1 = 4 points: 300, 330,
			// 360, 390. A zero interval makes the division infinite or NaN, so the int cast does
			// not give a usable size.
			int tableSize = (int)((maxTemp-minTemp)/tempInterval)+1;
			
			// Include the minTemp as a valid temp if minTemp <> corrTmin
			// and include the maxTemp as a valid temp if maxTemp <> corrTmax
			bool extraMinTemp = m_IncludeMin && (minTemp != corrTmin) ;
			
			// An extra end point is added only when corrTmax falls between the last grid point and
			// the next step, and is not within a relative 1e-5 of that next step. With 300..390
			// step 30, a corrTmax of 400 qualifies and 420 does not.
			bool extraMaxTemp = m_IncludeMax && ( minTemp + (tableSize - 1) * tempInterval <= corrTmax &&
				corrTmax <  minTemp + tableSize * tempInterval   &&
				System.Math.Abs((minTemp + tableSize * tempInterval - corrTmax)/corrTmax) > 0.00001 );

			// The array sizes must be grown before allocation. The fill loops below rely on
			// tableSize to include both extra slots.
			if (extraMinTemp)
				tableSize++ ;
			if (extraMaxTemp)
				tableSize++ ;

			result = new double[tableSize];
			temp = new double[tableSize];
			
			int nElement = 0;
			
			// The extra minimum point always goes first and takes corrTmin, not minTemp. The grid
			// that follows still starts at minTemp.
			if (extraMinTemp)
			{
				result[nElement] = 0.0;
				temp[nElement] = corrTmin;				
				nElement++;
			}

			// When the max is extra, the grid fills every slot but the last, and corrTmax takes
			// that last slot. The array therefore stays ascending.
			if (extraMaxTemp)
			{
				for (int k = 0; nElement < tableSize-1; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
				}
				result[nElement] = 0.0;
				temp[nElement] = corrTmax;
			}
			else
			{
				for (int k = 0; nElement < tableSize; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
				}
			}

			// Modified for LibMgr Port (06_26_2007)	
			// Added code to handle LMDataAccess instances
			RGDataAccess rgInstance = RGDataAccess.getInstance();
			// This reads the static field directly; it does not call a factory. The LM path is
			// used only when the flag is set and an instance already exists.
			LMDataAccess lmInstance = LMDataAccess._instance;
			if (this.isCurrentLMDataAccess && lmInstance != null)
			{				
				object molWt;
				// The molWt out value is not used here. The call is made before the property data
				// is read.
				lmInstance.getPureComponentData(this.dataBankName,"PURECOMP",0,this.aliasName,out molWt);
				double[] fixedProps = lmInstance.GetAllPropertyData();
				System.Collections.ArrayList tdepPropData = lmInstance.GetAllTempDepPropertyData(this.dataBankName,this.aliasName);
				// The zero-filled result array is replaced by the calculator's output. Its length
				// is assumed to match temp.
				result = rgInstance.GetCalcTDepCorrelation(eqNo,corrTmax,corrTmin,evalCoeffSize,coeffs,tempTC, Pc,tempTB,(log10?2:1),tempunit,temp,fixedProps,tdepPropData,propunit,(int)tempDepCorr);
				return true;
			}

			result = rgInstance.GetCalcTDepCorrelation(eqNo,corrTmax,corrTmin,evalCoeffSize,coeffs,tempTC, Pc,tempTB,(log10?2:1),tempunit,temp,propunit,(int)tempDepCorr);
			return true;
		}
		
		/// <summary>
		/// Get TDepCorrelation values
		/// This is the Library Version
		/// </summary>
		/// <param name="eqNo">Equation Number</param>
		/// <param name="temp">To get temperature values</param>
		/// <param name="result">To get result values</param>
		/// <param name="minTemp">Minimum Temperature</param>
		/// <param name="maxTemp">Maximum Temperature</param>
		/// <param name="tempInterval">Temperature Interval</param>
		/// <param name="coeffs">Coefficient Values</param>
		/// <param name="tempTC">Temp critical for this component</param>
		/// <param name="tempTB">Temp Boiling Point for this comp</param>
		/// <param name="Pc">Pressure Critical for this comp</param>
		/// <param name="corrTmin">Min Temperature for this Compound & Property</param>
		/// <param name="corrTmax">Max Temperature for this Compound & Property</param>
		/// <returns></returns>
		public bool executeEquation(int eqNo,out double[] temp,out double[] result,
			double minTemp, double maxTemp,double tempInterval, double[] coeffs,
			double tempTC,double tempTB,double Pc,double corrTmin, double corrTmax,double[] fixedProps,System.Collections.ArrayList tdepPropData)
		{
			// Code for Supressing Trailing Defaults..will result in an array of the valid size of coeffs.. Original array will be null or base on whether trailing Defaults Exists
			coeffs = ExcludeTrailingDefaultCoeffValues(coeffs,eqNo);
			int evalCoeffSize = coeffs.Length ;
				
			// This uses the same grid sizing as the BasicLib overload. For example, 300..400 step
			// 30 gives 4 points.
			int tableSize = (int)((maxTemp-minTemp)/tempInterval)+1;
			
			// Include the minTemp as a valid temp if minTemp <> corrTmin
			// and include the maxTemp as a valid temp if maxTemp <> corrTmax
			bool extraMinTemp = m_IncludeMin && (minTemp != corrTmin) ;
			
			// The extra max test is the same as in the BasicLib overload. corrTmax must lie past
			// the last grid point but before the next step, by more than 1e-5 relative.
			bool extraMaxTemp = m_IncludeMax && ( minTemp + (tableSize - 1) * tempInterval <= corrTmax &&
				corrTmax <  minTemp + tableSize * tempInterval   &&
				System.Math.Abs((minTemp + tableSize * tempInterval - corrTmax)/corrTmax) > 0.00001 );

			if (extraMinTemp)
				tableSize++ ;
			if (extraMaxTemp)
				tableSize++ ;

			result = new double[tableSize];
			temp = new double[tableSize];
			
			int nElement = 0;
			
			if (extraMinTemp)
			{
				result[nElement] = 0.0;
				temp[nElement] = corrTmin;				
				nElement++;
			}

			if (extraMaxTemp)
			{
				for (int k = 0; nElement < tableSize-1; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
				}
				result[nElement] = 0.0;
				temp[nElement] = corrTmax;
			}
			else
			{
				for (int k = 0; nElement < tableSize; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
				}
			}

			// Fixed and temperature-dependent property data come from the caller here. Nothing is
			// looked up from the LM singleton.
			RGDataAccess instance = RGDataAccess.getInstance();
			result = instance.GetCalcTDepCorrelation( eqNo, corrTmax,  corrTmin, evalCoeffSize,
				coeffs, tempTC,  Pc, tempTB, log10 ? 2 : 1, tempunit,  temp, fixedProps,tdepPropData,propunit,(int)tempDepCorr);
			return true;
		}
		//02_24


		
		public void printValues(double[] xValues,double[] yValues,int eqNo)
		{
		}
		
		/// <summary>
		/// Get TDepCorrelation values
		/// Used by the Library Version. Takes in the GUI display unit and the equation unit separately.
		/// </summary>		
		///<param name="eqNo">Equation Number</param>
		/// <param name="temp">To get temperature values</param>
		/// <param name="result">To get result values</param>
		/// <param name="minTemp">Minimum Temperature</param>
		/// <param name="maxTemp">Maximum Temperature</param>
		/// <param name="tempInterval">Temperature Interval</param>
		/// <param name="coeffs">Coefficient Values</param>
		/// <param name="tempTC">Temp critical for this component</param>
		/// <param name="tempTB">Temp Boiling Point for this comp</param>
		/// <param name="Pc">Pressure Critical for this comp</param>
		/// <param name="strEqnUnit">Valid Only In Lib mode.. Unit in which result is to be calculated</param>
		/// <param name="strGuiDispUnit">Valid Only In Lib mode.. Unit in which GUI works</param>
		/// <param name="corrTmin">Min Temperature for this Compound & Property</param>
		/// <param name="corrTmax">Max Temperature for this Compound & Property</param>
		/// <param name="fixedProps">Fixed Properties Array. This will allow the tdep to be calc w/o reading the character file</param>
		/// <param name="tdepPropData">ArrayList containing tdep for Pure Comp props ex:SigL</param>
		/// <returns></returns>
		public bool executeEquation(int eqNo,out double[] temp,out double[] result,
			double minTemp, double maxTemp,double tempInterval, double[] coeffs,
			double tempTC,double tempTB,double Pc,string strEqnUnit,string strGuiDispUnit,
			UOMServ uos,double corrTmin, double corrTmax,double[] fixedProps,System.Collections.ArrayList tdepPropData )
		{
			// Code fo Supressing Trailing Defaults..will result in an array of the valid size of coeffs.. Original array will be null or base on whether trailing Defaults Exists
			coeffs = ExcludeTrailingDefaultCoeffValues(coeffs,eqNo);
			int evalCoeffSize = coeffs.Length ;

			// minTemp, maxTemp and tempInterval are in the GUI display unit. The correlation
			// limits are converted into that unit below so the two can be compared.
			int tableSize = (int)((maxTemp-minTemp)/tempInterval)+1;
			double tCorrMin = corrTmin;
			double tCorrMax = corrTmax;
			// The unit names are compared case-insensitively. Null unit strings would throw here.
			bool bSameUnits = strEqnUnit.ToUpper().Equals(strGuiDispUnit.ToUpper());
			if (!bSameUnits)
			{
				// The conversion direction is equation unit to GUI unit. The grid comparisons that
				// follow all run in GUI units.
				tCorrMin = uos.convert(corrTmin, "temp", strEqnUnit, strGuiDispUnit) ;
				tCorrMax = uos.convert(corrTmax, "temp", strEqnUnit, strGuiDispUnit);
			}

			/*03_11 The extraMinTemp is set to true only if minTemp is not smaller than the converted
			 * correlation min temp and the gui min temp lies below either of them.
			 * Similarly the extraMaxTemp is set to true when the last table temp does not exceed the
			 * converted correlation max temp and the gui max temp lies above either of them.*/
			bool extraMinTemp = m_IncludeMin && minTemp >= tCorrMin && (tCorrMin >= m_GuiMinTemp || minTemp > m_GuiMinTemp) && System.Math.Abs((minTemp - tCorrMin)/tCorrMin) > 0.00001  ;
			// Unlike the other overloads, this compares tCorrMax with the last grid point itself,
			// not the next step. The GUI max must also reach past that grid point or past
			// tCorrMax. The relative test divides by tCorrMax, so a zero limit gives a division by
			// zero.
			bool extraMaxTemp = m_IncludeMax && minTemp + (tableSize - 1) * tempInterval <= tCorrMax &&
				(m_GuiMaxTemp >= tCorrMax || m_GuiMaxTemp > minTemp + (tableSize - 1) * tempInterval) &&
				System.Math.Abs((minTemp + (tableSize - 1) * tempInterval - tCorrMax)/tCorrMax) > 0.00001 ;

			if (extraMinTemp)
				tableSize++ ;
			if (extraMaxTemp)
				tableSize++ ;

			result = new double[tableSize];
			temp = new double[tableSize];
			// This keeps a copy of each temperature in GUI units. temp is converted to the
			// equation unit for the calculator, then overwritten from this copy on return.
			double[] tempGUIDispUnit = new double[tableSize];
			
			int nElement = 0;
			
			if (extraMinTemp)
			{
				result[nElement] = 0.0;
				// The extra minimum point is the larger of tCorrMin and the GUI minimum, so it
				// stays inside both ranges.
				if (m_GuiMinTemp <= tCorrMin)
					tempGUIDispUnit[nElement] = tCorrMin ;
				else
					tempGUIDispUnit[nElement] = m_GuiMinTemp;	

				if (!bSameUnits)
					temp[nElement] = uos.convert(tempGUIDispUnit[nElement], "temp", strGuiDispUnit, strEqnUnit) ;
				else
					temp[nElement] = tempGUIDispUnit[nElement];
				
				nElement++;
			}

			if (extraMaxTemp)
			{
				for (int k = 0; nElement < tableSize-1; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
					tempGUIDispUnit[nElement] = temp[nElement];
					// In this loop the conversion runs even when the units are the same. That
					// relies on the converter returning the value unchanged for identical units.
					temp[nElement] = uos.convert(temp[nElement] , "temp", strGuiDispUnit, strEqnUnit) ;
				}
				result[nElement] = 0.0;
				// The extra maximum point is the smaller of tCorrMax and the GUI maximum.
				if (m_GuiMaxTemp >= tCorrMax)
					tempGUIDispUnit[nElement] = tCorrMax ;
				else
					tempGUIDispUnit[nElement] = m_GuiMaxTemp;	
				
				if (!bSameUnits)
					temp[nElement] = uos.convert(tempGUIDispUnit[nElement], "temp", strGuiDispUnit, strEqnUnit) ;
				else
					temp[nElement] = tempGUIDispUnit[nElement];
			}
			else
			{
				for (int k = 0; nElement < tableSize; k++, nElement++)
				{
					result[nElement] = 0.0;
					temp[nElement] = minTemp + k * tempInterval;			
					tempGUIDispUnit[nElement] = temp[nElement];

					if (!bSameUnits)
						temp[nElement] = uos.convert(temp[nElement], "temp", strGuiDispUnit, strEqnUnit) ;
					else
						temp[nElement] = tempGUIDispUnit[nElement];	
				}
			}

			RGDataAccess instance = RGDataAccess.getInstance();
			// The calculator receives the raw corrTmin and corrTmax in the equation unit, not the
			// converted tCorr values.
			result = instance.GetCalcTDepCorrelation( eqNo, corrTmax,  corrTmin, evalCoeffSize,
				coeffs, tempTC,  Pc, tempTB, log10 ? 2 : 1, tempunit,  temp, fixedProps,tdepPropData,propunit, (int)tempDepCorr);

			// Return the temperatures in the GUI display unit
			for (int i = 0; i < tableSize; i++)
			{
				// The caller gets temperatures in the GUI unit, while result holds values computed
				// at the equation-unit temperatures.
				temp[i] = tempGUIDispUnit[i];
			}
			return true;
		}
		//03_11 End

		//0_NA_Jan_16_2006_Start
		/// <summary>
		/// Suppresses the trailing default coefficients of equations 3 and 4.
		/// For all other equations the coefficients are returned as they are.
		/// </summary>
		/// <param name="coeffs">the coeff arr.. The trailing Defaults coeffs need to be supressed</param>
		/// <param name="eqnNo">equation no for this coeff</param>
		/// <returns></returns>
		private double[] ExcludeTrailingDefaultCoeffValues(double [] coeffs,int eqnNo)
		{
			// Equations 3 and 4 with a null or empty array stay null here. Callers then throw when
			// they read Length.
			double[] supCoeffs = null ;
			int CoeffsCount = 0 ; // Number of coeffs in the give equation
			switch(eqnNo)
			{
				case 3:
				case 4:
					if (coeffs != null && coeffs.Length != 0)
					{
						// 01_21_2006_Changes Made 
						// As the Eqn 3,4 will have the A,B Coeff as the Last coeff in the defaultsval arrary..
						// The A,B is supressed and copied into the last coeffs of the new array
						CoeffsCount = coeffs.Length ;
						int lateCoeffPositn = -1  ;
						// The scan runs from the second-to-last coefficient backwards. The last
						// slot holds the A,B value and is kept whatever its value.
						for (int i = CoeffsCount-2; i >=0 ; i--)
						{
							// Zero and -1.5e+035 both count as default (unset) values and are
							// trimmed.
							if (coeffs[i] != 0.0 && coeffs[i] != -1.5e+035)
							{
								lateCoeffPositn = i ; // late coeff for eqn 3,4 will be a,b at the last position
								break;
							}
						}
						if (lateCoeffPositn > -1)
						{
							// The result keeps coefficients 0..lateCoeffPositn and then the
							// original last coefficient. For example, {1,2,0,-1.5e35,7} becomes
							// {1,2,7}.
							supCoeffs = new double[lateCoeffPositn+2] ;
							for (int i = 0; i < lateCoeffPositn+1 ; i++)
							{
								supCoeffs[i] = coeffs[i];
							}
							supCoeffs[lateCoeffPositn+1] = coeffs[CoeffsCount-1];
						}
						else
						{
							// When every leading coefficient is a default, the result is a single
							// 0.0 and the last coefficient is dropped.
							supCoeffs = new double[1];
							supCoeffs[0] = 0.0;
						}
					}
					break;
				default:
				// For no trailing Defaults Eqns ..  just assign
					supCoeffs = coeffs ;
					break;
			}
			return supCoeffs;
		}
		//0_NA_Jan_16_2006_End
	}
}
