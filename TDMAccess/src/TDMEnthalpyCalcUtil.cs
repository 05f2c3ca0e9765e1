using System;
using System.Collections;

namespace TDMAccess
{
	/// <summary>
	/// Builds the constant term of each phase's enthalpy coefficients so that every phase shares
	/// one reference state. Liquid is zero at 273.15 K, solid is tied to liquid at NMP through
	/// HFUS, and vapour is tied to liquid at NBP through HVAP.
	/// </summary>
	internal class TDMEnthalpyCalcUtil
	{
        public componentInfoCollection compInfo;
        private double LMRefTemp = 273.15;

		public void EvaluateApplicablePhases(double HFUS, ArrayList tmpCorrIdxList, out bool solidPhAppl, out bool liqPhaseAppl, out bool gasPhaseAppl, out int phaseId)
		{
			solidPhAppl  = false;
			liqPhaseAppl = false;
			gasPhaseAppl = false;
			phaseId      = -1;
            // -1.5e+35 marks a missing heat of fusion and is tested by exact equality. Correlation
            // 3 is latent heat.
            if(HFUS == -1.5e+35 && tmpCorrIdxList.IndexOf(3L) == -1)
			{
				solidPhAppl = true;
				phaseId     = 4;
			}
            else if(HFUS == -1.5e+35 && tmpCorrIdxList.IndexOf(3L) != -1)
			{
				liqPhaseAppl = true;
				gasPhaseAppl = true;
				phaseId      = 3;
			}
            else if(HFUS != -1.5e+35 && tmpCorrIdxList.IndexOf(3L) != -1)
			{
                // Correlation 11 is solid heat capacity. The solid phase is offered only when both
                // a heat of fusion and solid Cp exist.
                solidPhAppl  = tmpCorrIdxList.IndexOf(11L) != -1;
				liqPhaseAppl = true;
				gasPhaseAppl = true;
				if(solidPhAppl)
					phaseId      = 7;
				else
					phaseId      = 3;
			}
		}

		/// <summary>
		/// The order is fixed regardless of NMP and NBP, and liquid comes first because the solid
		/// and gas references are built from it.
		/// </summary>
		public ArrayList  EvaluatePhaseCalcOrder(double NMP, double NBP)
		{			
			ArrayList phaseCalcOrder = new ArrayList();
			phaseCalcOrder.Add("LIQUID");
			phaseCalcOrder.Add("SOLID");
			phaseCalcOrder.Add("GAS");
			return phaseCalcOrder;
		}
        
        private void SetCompInfoInEqnSolver(EquationSolver eqnSol)
        {
            // compInfo is public and may be null. In that case the solver is only flagged, and the
            // existing alias, databank and path values are left as they were.
            eqnSol.isCurrentLMDataAccess = (compInfo != null);
            if (eqnSol.isCurrentLMDataAccess)
            {
                eqnSol.aliasName = compInfo.compInfo[0].aliasName[0];
                eqnSol.dataBankName = compInfo.strDbankName;
                eqnSol.libPath = compInfo.strLibLocation;
            }
        }

		/// <summary>
		/// The input array is changed in place and is also the array returned, so callers see
		/// element 0 overwritten even when the call fails.
		/// </summary>
		public bool EvaluateLiqEnthalpyFromCp(EquationSolver eqnSol, TempDepCompData objDataLiq, 
											  double[] tmpCoeffLiq, double stdHeatFormation, 
											  double HFUS, double TC, double NMP, double NBP,double PC,
											  bool isHVapDataAvailable, 
											  double[] tmpCoeffHVap, TempDepCompData hvapObjData,
											  double[] tmpCoeffSolid, TempDepCompData objDataSolid,
											  double[] tmpCoeffVap, TempDepCompData objDataVap, 
											  double mw,  out double[] retCoeffLiq)
        {
            SetCompInfoInEqnSolver(eqnSol);

			bool retVal = false;
			retCoeffLiq = tmpCoeffLiq;
			if(objDataLiq != null)
			{
				eqnSol.PROPUNIT	  = (int)objDataLiq.PROPUNIT;
				eqnSol.TEMPUNIT   = (int)objDataLiq.TEMPUNIT;
				eqnSol.TEMPDEPCORR= 2;
				// Calculate the liquid enthalpy sum = tmpCoeffLiq[0] + tmpCoeffLiq[1]*t + tmpCoeffLiq[2]*t^2 + ... where t = (T - 273.15)K
				// LM enthalpy at the standard temperature for the LIQUID phase is 0 (J/mol).
				tmpCoeffLiq[0] = 0;
				double corrminTemp=0, corrmaxTemp=0;
				double  sumEnthalpy=0;
				corrminTemp = objDataLiq.MINTEMP;
				corrmaxTemp = objDataLiq.MAXTEMP;
				e_TempRegion tempRegionFlag = GetTemperatureRegionFlag(LMRefTemp, corrminTemp, corrmaxTemp,TC );
				retVal = GetCorrDataZaldelinExtrplt(  tempRegionFlag, eqnSol, (int)objDataLiq.EQNNUM, LMRefTemp, out sumEnthalpy, 
					tmpCoeffLiq, TC,  PC, NBP, corrminTemp, corrmaxTemp ) ;
				if(retVal)
				{
					// in ZaldeLin enthalpy = - (tmpCoeffLiq[0] + tmpCoeffLiq[1]*t + tmpCoeffLiq[2]*t^2 + ...)
					tmpCoeffLiq[0] = -(sumEnthalpy);
				}
				retCoeffLiq = tmpCoeffLiq;	
			}	
			return retVal;
		}		

		public bool EvaluateSolidEnthalpyFromCp(EquationSolver eqnSol, 
												bool liqPhaseAppl, 
												double[] tmpCoeffLiq,  
												double[] tmpCoeffSolid,    
											    TempDepCompData objDataLiq, 
											    TempDepCompData objDataSolid,
												double stdHeatFormation, 
												double TC, double NMP, double NBP,double PC,
												double HFUS, double mw,  out double[] retCoeffSolid)
        {
            SetCompInfoInEqnSolver(eqnSol);

			bool retVal = false;
			retCoeffSolid = tmpCoeffSolid;

			// While Evaluating Solid enthalpy from Cp, having Liquid data is compulsory (Because referenced at NMP).
			if(tmpCoeffLiq != null && tmpCoeffLiq.Length != 0 && HFUS != -1.5e+35 &&  objDataLiq != null)
			{
                //To retain the Precision of results as per integration.
				double corrminTemp=0, corrmaxTemp=0;
				double valSolidNMP = 0, valLiqNMP = 0;
				
                corrminTemp = objDataLiq.MINTEMP;
                corrmaxTemp = objDataLiq.MAXTEMP;
                e_TempRegion tempRegionFlag = GetTemperatureRegionFlag(NMP, corrminTemp, corrmaxTemp, TC);
                
                {
                    // Evaluate the Liquid enthalpy sum 
                    eqnSol.PROPUNIT	  = (int)objDataLiq.PROPUNIT;
                    eqnSol.TEMPUNIT   = (int)objDataLiq.TEMPUNIT;
                    eqnSol.TEMPDEPCORR= 2;				
                    retVal = GetCorrDataZaldelinExtrplt( tempRegionFlag, eqnSol, (int)objDataLiq.EQNNUM, NMP, out valLiqNMP, 
                        tmpCoeffLiq, TC, PC, NBP, corrminTemp, corrmaxTemp);
                }

                {
                    // Solid enthalpy = HLiq(NMP) + Integrate(Cpsolid, NMP, T) - HFUS
                    // Now obtain the value Integrate(Cpsolid, NMP, T) 
                    eqnSol.PROPUNIT	  = (int)objDataSolid.PROPUNIT;
                    eqnSol.TEMPUNIT   = (int)objDataSolid.TEMPUNIT;
                    eqnSol.TEMPDEPCORR= 11;
                    
                    corrminTemp = objDataSolid.MINTEMP;
                    corrmaxTemp = objDataSolid.MAXTEMP;
                    // The solid region is computed from the solid correlation's own range, while
                    // TC still comes from the critical data.
                    tempRegionFlag = GetTemperatureRegionFlag(NMP, corrminTemp, corrmaxTemp, TC);
                    retVal = GetCorrDataZaldelinExtrplt( tempRegionFlag, eqnSol, (int)objDataSolid.EQNNUM, NMP, out valSolidNMP, 
                        tmpCoeffSolid, TC, PC, NBP, corrminTemp, corrmaxTemp) && retVal;

                    // Convert HFUS into the UOM of the solid correlation
                    HFUS = ConvEnthDataFromMTInternalHFUStoCorrUOM(HFUS, mw, objDataSolid);
                    // Liquid enthalpy and HFUS are both converted into the solid correlation's
                    // unit before they are combined, so that all three terms share one unit.
                    valLiqNMP = ConvEnthDataUsingTempDepData(valLiqNMP, mw, objDataLiq, objDataSolid);

                    // Matches liquid enthalpy minus the heat of fusion at NMP. For example, HLiq =
                    // 5000, HFUS = 3000 and a solid sum of 1500 give a constant of 500.
                    tmpCoeffSolid[0] = valLiqNMP - HFUS - valSolidNMP;
                    
                }

				retCoeffSolid = tmpCoeffSolid;
				// The method reports success only when both correlation evaluations succeed.

			}	
			return retVal;
		}
		
		public bool EvaluateIGEnthalpyFromCp(EquationSolver eqnSol,
			TempDepCompData objDataLiq, double[] tmpCoeffLiq,
			double[] tmpCoeffVap, double[] tmpCoeffHVap,bool liqPhaseAppl,
			TempDepCompData objDataVap, TempDepCompData hvapObjData,
			double stdHeatFormation,  
           double    NBP,		
				double    TC,
				double         PC,
				bool    isHVapDataAvailable,		
				double mw,
				out    double[]  retCoeffVap)
        {
            SetCompInfoInEqnSolver(eqnSol);

			bool  retVal = false;
			retCoeffVap = tmpCoeffVap;
			// While Evaluating Gaseous enthalpy from Cp, having Liquid data is compulsory (Because referenced at NBP).
			if(tmpCoeffLiq != null && tmpCoeffLiq.Length != 0)
			{
				// When ig Cp data alone there to calculate ig H
				if(objDataLiq != null)
				{
					double corrminTemp=0, corrmaxTemp=0;
                    double valVapNBP=0,valLiqNBP=0,valHvapNBP=0;
                    corrminTemp = objDataLiq.MINTEMP;
					corrmaxTemp = objDataLiq.MAXTEMP;

					e_TempRegion tempRegionFlag = GetTemperatureRegionFlag(NBP, corrminTemp, corrmaxTemp,TC);
                    
					{
						eqnSol.PROPUNIT	  = (int)objDataLiq.PROPUNIT;
						eqnSol.TEMPUNIT   = (int)objDataLiq.TEMPUNIT;
						eqnSol.TEMPDEPCORR= 2;

						// calculate the liquid enthalpy sum.
						retVal = GetCorrDataZaldelinExtrplt( tempRegionFlag,eqnSol, 
							(int)objDataLiq.EQNNUM, NBP,  out valLiqNBP, 
							tmpCoeffLiq, TC, PC, NBP,corrminTemp, corrmaxTemp );
					}
                    {
                        eqnSol.PROPUNIT = (int)objDataVap.PROPUNIT;
                        eqnSol.TEMPUNIT = (int)objDataVap.TEMPUNIT;
                        eqnSol.TEMPDEPCORR = 1;

                        corrminTemp = objDataVap.MINTEMP;
                        corrmaxTemp = objDataVap.MAXTEMP;

                        tempRegionFlag = GetTemperatureRegionFlag(NBP,
                            corrminTemp, corrmaxTemp,TC);
                        // calculate the vapour enthalpy sum.
                        retVal = GetCorrDataZaldelinExtrplt( tempRegionFlag, eqnSol, 
                            (int)objDataVap.EQNNUM, NBP,out valVapNBP,
                            tmpCoeffVap, TC, PC, NBP,corrminTemp, corrmaxTemp ) && retVal;

                    }
				
					// Without latent heat data, element 0 of the vapour coefficients is left as it
					// was passed in, and the result is that of the liquid and vapour evaluations.
					if(isHVapDataAvailable)
					{
						eqnSol.PROPUNIT	  = (int)hvapObjData.PROPUNIT;
						eqnSol.TEMPUNIT   = (int)hvapObjData.TEMPUNIT;
						eqnSol.TEMPDEPCORR = 3;
                       
						corrminTemp = hvapObjData.MINTEMP;
						corrmaxTemp = hvapObjData.MAXTEMP;

						tempRegionFlag = GetTemperatureRegionFlag(NBP,
							corrminTemp, corrmaxTemp,TC);
					     
						// calculate the hVap sum.
						retVal = GetCorrDataZaldelinExtrplt( tempRegionFlag, eqnSol, 
							(int)hvapObjData.EQNNUM, NBP,out valHvapNBP,
							tmpCoeffHVap, TC, PC, NBP,corrminTemp, corrmaxTemp ) && retVal;
						valHvapNBP = ConvEnthDataUsingTempDepData(valHvapNBP,
										mw, hvapObjData,objDataVap);
						valLiqNBP = ConvEnthDataUsingTempDepData( valLiqNBP,
							mw,
							objDataLiq, objDataVap);
						// Vapour at NBP equals liquid plus latent heat at NBP. For example, 2000 +
						// 30000 - 1000 gives 31000, all in the vapour correlation's unit.
						tmpCoeffVap[0] = valLiqNBP + valHvapNBP - valVapNBP;
					}
					retCoeffVap = tmpCoeffVap;
				}
			}
			return retVal;
		}
		
		private double ConvEnthDataFromMTInternalHFUStoCorrUOM(double inpData, double mw,TempDepCompData tempDepCorrData)
		{
			// Internal UOM in Multitrain is HFUS in MOLE Basis and Energy UOM: J/Kmol. The TDM API UOM Service can verify the UOM Index.  
			TempDepCompData tempCorrUOM = new TempDepCompData();
			// The input is taken as HFUS in J/kmol on a mole basis; the value 28018 is the unit
			// index used for it.
			tempCorrUOM.PROPUNIT        = 28018;   // J/kmol as a String of UOM Index 
			tempCorrUOM.MOLEWTBASIS     = 1;		// 1 for MOLE,0 for MASS
			double convData = 0;
			convData = ConvEnthDataUsingTempDepData( inpData, mw, tempCorrUOM, tempDepCorrData);
			return convData;
		}

		/// <summary>
		/// Converts an enthalpy value between the units of two correlations, multiplying or
		/// dividing by molecular weight when one is on a mole basis and the other on a mass basis.
		/// The value 1 means mole basis.
		/// </summary>
		private double ConvEnthDataUsingTempDepData( double inpData,double mw, TempDepCompData inTempDepCorrData, TempDepCompData outTempDepCorrData)
		{
			string tmpStrInUnit  = TdmUtils.getPropertyUnit(   1, inTempDepCorrData.PROPUNIT);
			string tmpStrOutUnit = TdmUtils.getPropertyUnit(   1, outTempDepCorrData.PROPUNIT);
			string property="energy";
			if(outTempDepCorrData.MOLEWTBASIS == inTempDepCorrData.MOLEWTBASIS)
			{
				// MW Basis is same.
				if(outTempDepCorrData.MOLEWTBASIS == 1)
				{
					tmpStrInUnit += "-mole";
					tmpStrOutUnit += "-mole";
					property      = "energy/mole";
				}
			}
			else
			{
				// MW Basis IS DIFFERENT.
				// Check InUnit -- if it is Mole Basis then not to prefix "-Mole" and multiply with 
				// MW to make it ConvData into the UOM unit of property							
				// eg: In: J/kmol, Mw = 18 ; Out: kJ/hr=> InData IS 18*10*18*3600=5.56e5 kJ/hr.
				// Check InUnit -- if it is Mass Basis then prefix "-Mole" and divide with MW to make it ConvData into
				// the UOM unit of property.
				// eg: In data: BTU/lb; mw = 19; OutData: KJ/kmol => InData=BTU/lb*19*1.055e3*19 KJ/Kmol
				if(inTempDepCorrData.MOLEWTBASIS == 1) // Mole to mass
				{
					// Moving from a mole basis to a mass basis multiplies by mw, and the unit
					// strings are left without the "-mole" suffix.
					inpData = inpData*mw;
				}
				else // Mass to mole
				{
					// Moving from a mass basis to a mole basis divides by mw. A zero mw would give
					// infinity or NaN here.
					inpData = inpData/mw;							
					tmpStrInUnit  += "-mole";
					tmpStrOutUnit += "-mole";
					property      = "energy/mole";
				}	
			}
			double retVal = UOMServ._instance.convert(inpData, property, tmpStrInUnit,tmpStrOutUnit);
			return retVal;
		}

        /// <summary>
        /// Bounds are inclusive at both ends of the correlation range. If TC is at or below
        /// corrmaxTemp, the region between the maximum and Tc cannot occur. NaN inputs give
        /// Temp_Undefined.
        /// </summary>
        public e_TempRegion GetTemperatureRegionFlag(double inpTemp, double corrminTemp, double corrmaxTemp, double TC)
        {
            e_TempRegion tempRegionFlag = e_TempRegion.Temp_Undefined;
            if (inpTemp < corrminTemp)
                tempRegionFlag = e_TempRegion.Temp_LT_CorrMinTemp;
            else if (corrminTemp <= inpTemp && inpTemp <= corrmaxTemp)
                tempRegionFlag = e_TempRegion.Temp_Between_CorrMinMaxTemp;
            else if (corrmaxTemp < inpTemp && inpTemp <= TC)
                tempRegionFlag = e_TempRegion.Temp_Between_CorrMaxTempTc;
            else if (TC < inpTemp)
                tempRegionFlag = e_TempRegion.Temp_GT_Tc;
            return tempRegionFlag;
        }

        /// <summary>
        /// The sum is the gradient term returned by the solver. Outside the valid range, a first
        /// evaluation at the range edge is extended linearly using a second evaluation made while
        /// the temp-dependent property flag is set. The flag must be cleared again after each such
        /// call.
        /// </summary>
        public bool GetCorrDataZaldelinExtrplt(e_TempRegion regionFlag, EquationSolver eqnSol,
												   int eqnNo, double inpTemp, out double sumEnthalpy,
												   double[] coeffData, double TC, double PC,   double NBP,
												   double corrminTemp, double corrmaxTemp )
		{
			// An undefined region falls through the switch with a sum of zero and returns false.
			bool dataAvailable = (regionFlag == e_TempRegion.Temp_Undefined) ? false : true;
			sumEnthalpy = 0;
			double[] propValues, gradVal;
			switch(regionFlag)
			{
				case e_TempRegion.Temp_LT_CorrMinTemp:
					// Sim: -(Integral(Cp, Tref, Tmin) + (Tref - T)*dCp/dT at Tmin)
					dataAvailable = eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrminTemp, corrminTemp, 1, coeffData, 
															TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;

					sumEnthalpy = gradVal[0];
					RGDataAccess.getInstance().SetCalcTDepPropFlag(true);
					dataAvailable = dataAvailable && eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrminTemp, corrminTemp , 1, coeffData, 
						TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
					RGDataAccess.getInstance().SetCalcTDepPropFlag(false);
					// Linear extension below the minimum. For example, inpTemp = 250, corrminTemp
					// = 270 and a slope of 80 subtract 1600 from the edge value.
					sumEnthalpy = sumEnthalpy + (inpTemp - corrminTemp)*gradVal[0];
					break;
				case e_TempRegion.Temp_Between_CorrMinMaxTemp:
					// Sim: -Integral(Cp, Tref, T) 
					dataAvailable = eqnSol.executeEquation(eqnNo, out propValues, out gradVal,inpTemp, inpTemp, 1, coeffData, 
															TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
					sumEnthalpy = gradVal[0];
					break;
				case e_TempRegion.Temp_Between_CorrMaxTempTc:
				case e_TempRegion.Temp_GT_Tc:
					/*for other eqns which have non-zero enthalpies  at corrmaxTemp, zaldelin uses 
					  the gradient at corrmaxTemp rather than Tc.
					  sumEnthalpy =-(SUM(Cp[corrmaxTemp, Tc]) + (gradVal at corrmaxTemp)*(TC-Tc)) 
					               - (gradVal at TC)*(T-TC)
					  for hvap where enthalpies at Tc should be zero, zaldelin uses
					  sumEnthalpy =-(SUM(Cp[corrmaxTemp, Tc]) + (gradVal at Tc)*(T-Tc))
					*/
					if(( regionFlag == e_TempRegion.Temp_Between_CorrMaxTempTc || eqnSol.TEMPDEPCORR == 11 )
						 || eqnSol.TEMPDEPCORR == 1)
					{
						dataAvailable = eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrmaxTemp, corrmaxTemp, 1, coeffData, 
							TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
						sumEnthalpy = gradVal[0];
						RGDataAccess.getInstance().SetCalcTDepPropFlag(true);
						dataAvailable = dataAvailable && eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrmaxTemp, corrmaxTemp , 1, coeffData, 
							TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
						RGDataAccess.getInstance().SetCalcTDepPropFlag(false);
						sumEnthalpy = sumEnthalpy + (inpTemp - corrmaxTemp)*gradVal[0];
					}
					else // for hvap enthalpy is zero at Tc and zero above Tc
					{
						// Latent heat is forced to zero at and above Tc.
						if(eqnSol.TEMPDEPCORR == 3) // for HVAP enthalpies should be zero at and beyond Tc.
						{
							sumEnthalpy  = 0;
							dataAvailable = true;
							break;
						}
						dataAvailable = eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrmaxTemp, corrmaxTemp , 1, coeffData, 
								TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
						sumEnthalpy = gradVal[0];

						RGDataAccess.getInstance().SetCalcTDepPropFlag(true);
						dataAvailable = dataAvailable && eqnSol.executeEquation(eqnNo, out propValues, out gradVal,corrmaxTemp, corrmaxTemp , 1, coeffData, 
							TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
						RGDataAccess.getInstance().SetCalcTDepPropFlag(false);
						sumEnthalpy = sumEnthalpy + (TC - corrmaxTemp)*gradVal[0];
						RGDataAccess.getInstance().SetCalcTDepPropFlag(true);
						// The slope for the part above Tc is taken at Tc.
						dataAvailable = dataAvailable && eqnSol.executeEquation(eqnNo, out propValues, out gradVal,TC, TC , 1, coeffData, 
							TC,  NBP,  PC, corrminTemp, corrmaxTemp ) ;
						RGDataAccess.getInstance().SetCalcTDepPropFlag(false);
						sumEnthalpy = sumEnthalpy + (inpTemp - TC)*gradVal[0];
					}
					break;
			}
			return dataAvailable;
		}

        /// <summary>
        /// The databank and component name are fixed defaults. regLibFile stays empty and the
        /// result is false when no library is marked primary.
        /// </summary>
        public bool GetLibraryCompDtlsToUseForHDep(out string regLibFile, out string databank, out string compShortName)
        {
            LibraryNode[] libList = LibraryInfo.GetInstance().GetAllLibraries();
            bool retVal = false;
            regLibFile = "";
            databank = "ZALDELIN";
            compShortName = "Methane";
            foreach (LibraryNode lnode in libList)
            {
                if (lnode.Primary)
                {
                    regLibFile = lnode.LibName;                    
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Performs the same unit and basis conversion as ConvEnthDataUsingTempDepData, but can be
        /// called from outside.
        /// </summary>
        public double ConvEnthData(double inpData, double mw, TempDepCompData inTempDepCorrData, TempDepCompData outTempDepCorrData)
        {
            string tmpStrInUnit = TdmUtils.getPropertyUnit(1, inTempDepCorrData.PROPUNIT);
            string tmpStrOutUnit = TdmUtils.getPropertyUnit(1, outTempDepCorrData.PROPUNIT);
            string property = "energy";
            if (outTempDepCorrData.MOLEWTBASIS == inTempDepCorrData.MOLEWTBASIS)
            {
                // MW Basis is same.
                if (outTempDepCorrData.MOLEWTBASIS == 1)
                {
                    tmpStrInUnit += "-mole";
                    tmpStrOutUnit += "-mole";
                    property = "energy/mole";
                }
            }
            else
            {
                // MW Basis IS DIFFERENT.
                // Check InUnit -- if it is Mole Basis then not to prefix "-Mole" and multiply with 
                // MW to make it ConvData into the UOM unit of property							
                // eg: In: J/kmol, Mw = 18 ; Out: kJ/hr=> InData IS 18*10*18*3600=5.56e5 kJ/hr.
                // Check InUnit -- if it is Mass Basis then prefix "-Mole" and divide with MW to make it ConvData into
                // the UOM unit of property.
                // eg: In data: BTU/lb; mw = 19; OutData: KJ/kmol => InData=BTU/lb*19*1.055e3*19 KJ/Kmol
                if (inTempDepCorrData.MOLEWTBASIS == 1) // Mole to mass
                {
                    inpData = inpData * mw;
                }
                else // Mass to mole
                {
                    inpData = inpData / mw;
                    tmpStrInUnit += "-mole";
                    tmpStrOutUnit += "-mole";
                    property = "energy/mole";
                }
            }
            double retVal = UOMServ._instance.convert(inpData, property, tmpStrInUnit, tmpStrOutUnit);
            return retVal;
        }

	}
}
