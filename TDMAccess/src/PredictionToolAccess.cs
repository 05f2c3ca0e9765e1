/*
 * Builds temperature-dependent property correlations for one pure component and stores them,
 * through one shared instance. GetTempDepTag reads a line-oriented property file, gathers scalar
 * values such as MW, NBP, TC and PC, turns them into correlation blocks and splices these into a
 * copy of the component text; vapor-pressure tables in that file go through GetVapPressureCorrData
 * for fitting. EvaluatePersistEnthalpyIntegrationConst reads three enthalpy correlations from the
 * component library, iterates an integration constant and writes it back. It leaves its outcome in
 * instance fields, which SaveLiqEnthCorrData and FillDataToEmpty read on later calls. Both
 * regression helpers create a temporary regression case, run it, copy the fitted parameters and
 * delete the case. They depend on the library name, path, data bank and alias set earlier through
 * the write-only properties.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace TDMAccess
{
    /// <summary>
    /// All working state lives in instance fields: the four values set through the properties, the
    /// liquid-enthalpy correlation tDepHLiqData, the result flags and the shared solver es. Because
    /// instance() hands every caller the same object, whatever one call leaves in these fields is
    /// what the next call reads.
    /// </summary>
    public class PredictionToolAccess
    {
        #region Global Data

        /// <summary>
        /// Created lazily by instance() on first use and then kept; the constructor is private, so
        /// this is the only instance.
        /// </summary>
        private static PredictionToolAccess _instance = null;

        /// <summary>
        /// Static, but assigned by the private constructor, so it is set when the single instance
        /// is first built; NewComp and UpdateCOmp forward through it.
        /// </summary>
        private static PredictionToolWrapper predictionWrap = null;

        /// <summary>
        /// Sentinel for a double that carries no value: invalid vapor-pressure readings, unused
        /// grid columns and empty alpha-coefficient slots get it, and the departure enthalpy is
        /// compared against it to detect absence.
        /// </summary>
        private const double NULL_VALUE = -1.5e+35;
        /// <summary>
        /// Integer counterpart of NULL_VALUE, filled into the integer grids handed to the
        /// regression case.
        /// </summary>
        private const int NULL_INT_VALUE = -2111111111;
        /// <summary>
        /// A reading equal to this value in a vapor-pressure table row is treated as missing, the
        /// same as one that does not parse.
        /// </summary>
        private const double MISSING_DATA_VALUE = -9999d;
        /// <summary>
        /// Property id passed to every getPureComponentData and setPureCompData call for the
        /// enthalpy correlations; the PropDependency argument then selects which of those
        /// correlations is meant.
        /// </summary>
        private const int ENTH_PROP_ID = 8;

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the wrapper. Only when install info says the binary path is not looked up from
        /// the registry does it point the wrapper at the resource directory and the binary
        /// directory; otherwise no paths are set here.
        /// </summary>
        private PredictionToolAccess()
        {
            predictionWrap = new PredictionToolWrapper();
            TDMInstallInfo tInstall = TDMInstallInfo.GetInstance();
            if (!tInstall.TDMBINPATH_LOOKUP_FROMREGISTRY)
            {
                predictionWrap.SetResourceDirPath(TDMInstallInfo.GetInstance().PDNTOOLRESDIRPATH);
                predictionWrap.SetOcxDirPath(TDMInstallInfo.GetInstance().TDMBinDir);
            }
        }

        /// <summary>
        /// The first call runs the private constructor; every later call returns that same object.
        /// </summary>
        public static PredictionToolAccess instance()
        {
            if( _instance == null)
            {
                _instance = new PredictionToolAccess();
            }

            return _instance;
        }

        /// <summary>
        /// Passes the output file path and the install's binary directory to the wrapper, which
        /// does the work.
        /// </summary>
        public void NewComp(string strOutCmpFile)
        {
            predictionWrap.NewComp( strOutCmpFile, TDMInstallInfo.GetInstance().TDMBinDir);
        }

        /// <summary>
        /// Same pattern as NewComp, with an input file to update, an output file and the binary
        /// directory.
        /// </summary>
        public void UpdateCOmp(string strInCmpFile,string strOutCmpFile)
        {
            predictionWrap.UpdateComp(strInCmpFile,strOutCmpFile, TDMInstallInfo.GetInstance().TDMBinDir);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only. The regression helpers register the library before a run and unregister it
        /// in finally when this equals LOCALLIBRARY in any letter case, and it forms the library
        /// half of the bank list. ToUpper is called on it directly, so it has to be set before
        /// those helpers run.
        /// </summary>
        public string REGLIBNAME
        {
            set
            {
                strRegLibname = value;     
            }
        }

        /// <summary>
        /// Write-only; the path used when a local library is registered, and the target path in
        /// SaveLiqEnthCorrData and FillDataToEmpty.
        /// </summary>
        public string LIBPATH
        {
            set
            {
                strLibPath = value;
            }
        }

        /// <summary>
        /// Write-only; the bank half of the bank list given to regression cases and the bank that
        /// every setPureCompData call in this class writes to.
        /// </summary>
        public string DATABANK
        {
            set
            {
                strDataBank = value;
            }

        }        

        /// <summary>
        /// Write-only; the alias of the single component added to both kinds of regression case.
        /// </summary>
        public string COMPALIASNAME
        {
            set
            {
                strCompAliasName = value;
            }
        }

        /// <summary>
        /// These four stay null until the matching property is set, and nothing resets them, so on
        /// the singleton they carry over from call to call.
        /// </summary>
        private string strRegLibname;
        private string strLibPath;
        private string strDataBank;
        private string strCompAliasName;
        
        #endregion

        #region Public Methods      

        /// <summary>
        /// This method is analyse xml file obtained from Normal boiling point library and add the necessary
        /// data in masterData. Also if data present in masterData tag then it is over written with new data           
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="masterData"></param>
        /// <param name="modifiedData"></param>
        public void GetTempDepTag(string xmlPath, String masterData, out String modifiedData, out AlphaCompData alphaData)
        {
            // The culture is switched to en-US for the whole method, so double.TryParse reads '.'
            // as the decimal point and ToString writes it the same way into the text. The finally
            // block restores the caller's culture.
            CultureInfo origCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            alphaData = null;
            TextReader tr = null;

            try
            {
                // All edits go to this copy; if anything throws, the catch puts masterData back,
                // so the caller gets either the fully edited text or the original.
                modifiedData = masterData;
                // The reader is closed on the normal path and again in finally, so an exception
                // thrown while reading still releases the file.
                tr = new StreamReader(xmlPath);
                String lineData;
                int startPos, endPos;
                // A property that never appears in the file stays 0. The correlation branches
                // below test Tc and Pc against 0, so a missing TC or PC line decides which
                // correlations are built.
                double pressCrit = 0, tempCrit = 0, nbpTemp = 0, nmpTemp = 0, molWt = 0, acentric = 0, hFormation = 0;
                double tMin = 0, tMax = 0;
                // Each trimmed line is appended with no separator, so the settings block searched
                // later is one string without line breaks, and values from adjacent lines run
                // together.
                string wholeData = "";
                double valData;
                // Set when any line contains <smiles>. Without it no CORRDATA blocks are spliced
                // in, but the settings block and the alpha data are still processed.
                bool isObDef = false;
                while ((lineData = tr.ReadLine()) != null)
                {
                    lineData = lineData.Trim();
                    wholeData += lineData;

                    if (lineData.Contains("<smiles>"))
                        isObDef = true;

                    if (lineData.StartsWith("<property name"))
                    {
                        // Takes the text between the first pair of quotes after value=, e.g.
                        // <property name="TC" value="512.6"/> gives 512.6. A property line without
                        // value= starts the quote search at -1, which throws and sends control to
                        // the catch.
                        startPos = lineData.IndexOf("value=");
                        startPos = lineData.IndexOf("\"", startPos);
                        endPos = lineData.IndexOf("\"", startPos + 1);
                        // The return value is ignored: text that does not parse leaves valData at
                        // 0, so a malformed value acts like a missing property.
                        double.TryParse(lineData.Substring(startPos + 1, endPos - startPos - 1), out valData);
                        // Matching uses the exact opening text, including the quote that closes
                        // the name, so a line for any other property name is parsed and then
                        // dropped.
                        if(lineData.StartsWith("<property name=\"MW\""))
                        {
                            molWt = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"NBP\""))
                        {
                            nbpTemp = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"NMP\""))
                        {
                            nmpTemp = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"ACENTRIC\""))
                        {
                            acentric = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"TC\""))
                        {
                            tempCrit = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"PC\""))
                        {
                            pressCrit = valData;
                        }
                        else if (lineData.StartsWith("<property name=\"HFORMATION\""))
                        {
                            hFormation = valData;
                        }
                    }
                    else if (lineData.StartsWith("<TMIN>") || lineData.StartsWith("<TMAX>"))
                    {
                        // For <TMIN> or <TMAX> the number is expected on the following line.
                        bool isForTmin = lineData.StartsWith("<TMIN>");

                        // This extra ReadLine consumes the value line, so that line is neither
                        // trimmed, appended to wholeData nor checked for tags; if the file ends
                        // here the bound stays 0.
                        lineData = tr.ReadLine();
                        if (lineData != null)
                        {
                            double.TryParse(lineData, out valData);
                            if (isForTmin)
                            {
                                tMin = valData;
                            }
                            else
                            {
                                tMax = valData;
                            }
                        }
                    }
                }

                tr.Close();
                PredictionToolInfo pdnTolInfo = new PredictionToolInfo();
                // The deserialized CORRDATA array fixes which correlations are generated and in
                // what order; each entry supplies the name, equation number, units and optional
                // basis for one block.
                PredictionToolInfo.Deserialize(out pdnTolInfo);
                // One string per CORRDATA entry; a string is spliced in only when its branch below
                // builds a full block.
                String[] strArrData = new String[pdnTolInfo.CORRDATA.Length];
                string strArrEnd = "</correlation>";
                if (isObDef)
                {
                    for (int index = 0; index < pdnTolInfo.CORRDATA.Length; index++)
                    {
                        // Builds the opening tag. For an entry named X with equation 5 it begins
                        // <correlation name="X" equation="5" and then adds the units and
                        // logBasis="LN". The tag is left open so that a branch can add range
                        // attributes and close it.
                        strArrData[index] = "<correlation name=\"";
                        strArrData[index] += pdnTolInfo.CORRDATA[index].NAME + "\" ";
                        strArrData[index] += "equation=\"";
                        strArrData[index] += pdnTolInfo.CORRDATA[index].EQNNO.ToString() + "\" ";
                        strArrData[index] += "tempUnit=\"";
                        strArrData[index] += pdnTolInfo.CORRDATA[index].TEMPUNIT + "\" ";
                        strArrData[index] += "propUnit=\"";
                        strArrData[index] += pdnTolInfo.CORRDATA[index].PROPUNIT + "\" ";
                        strArrData[index] += "logBasis=\"";
                        strArrData[index] += "LN\" ";
                        if (pdnTolInfo.CORRDATA[index].BASIS != null)
                        {
                            strArrData[index] += "moleWtBasis=\"";
                            strArrData[index] += pdnTolInfo.CORRDATA[index].BASIS + "\" ";
                        }
                        // WR DVPTDM00005660
                        int startIndex = -1;
                        // Records whether this entry got a complete block; only the final else
                        // clears it, and then nothing is spliced for that entry.
                        bool isLiqDenAvailable = true;
                        // If Tc or Pc are available calculate liq thermal, latent heat, liq enthalpy; liq den needs both
                        if (pdnTolInfo.CORRDATA[index].NAME.Equals("LiquidDensity") && (tempCrit != 0.0 && pressCrit != 0.0))
                        {
                            // Tc is a factor and Pc a divisor in VOLFR, and VOLFR is then a
                            // divisor itself, so a zero in either would divide by zero; hence both
                            // are required here. The range runs from the melting point to the
                            // normal boiling point.
                            strArrData[index] += "moleWtBasis=\"";
                            strArrData[index] += "WT" + "\" ";
                            strArrData[index] += "tMin=\"";
                            strArrData[index] += nmpTemp.ToString() + "\" ";
                            strArrData[index] += "tMAX=\"";
                            strArrData[index] += nbpTemp.ToString() + "\">\n";

                            // SPR FBPVENU00067851: Converting the CRITDENSITY AND NBP to VOLFR and TEMPCRTICAL_HYPO as per the model implemented for FCC
                            double VOLFR, TEMPCRTICAL_HYPO, VB, PCRIT;
                            // Example: Tc = 500, Pc = 4,157,000 and MW = 100 give 8314 * 500 /
                            // 4,157,000 = 1, and then VOLFR = 100 / 1 = 100.
                            VOLFR = (8314 * tempCrit) / pressCrit;
                            VOLFR = molWt / VOLFR;
                            // Taking the reciprocal twice leaves VB = 0.29056 - 0.08775 *
                            // acentric; for acentric 0.2 that is 0.29056 - 0.01755 = 0.27301.
                            VB = (1 / (0.29056 - 0.08775 * acentric));
                            VB = 1 / VB;
                            // PCRIT carries Tc itself. The four coefficients are written in the
                            // order VOLFR, VB, Tc, 0.285714, and that order must be kept.
                            PCRIT = tempCrit;
                            TEMPCRTICAL_HYPO = 0.285714;               
                            strArrData[index] += VOLFR.ToString() + " " + VB.ToString() + " " + PCRIT.ToString() + " " + TEMPCRTICAL_HYPO.ToString() + "\n";                            
                            strArrData[index] += "</correlation>\n";
                            // Finds an existing LiquidDensity block in the edited text, so that
                            // the splice below replaces it instead of adding a second one; -1
                            // means none is present.
                            startIndex = modifiedData.IndexOf("<correlation name=\"LiquidDensity");
                        }
                        else if (pdnTolInfo.CORRDATA[index].NAME.Equals("LiquidThermal") && (tempCrit != 0.0 || pressCrit != 0.0))
                        {
                            // LiquidThermal, LatentHeat and LiquidEnthalpy need only one of Tc and
                            // Pc to be non-zero. This range also runs from the melting point to
                            // the normal boiling point.
                            strArrData[index] += "tMin=\"";
                            strArrData[index] += nmpTemp.ToString() + "\" ";
                            strArrData[index] += "tMAX=\"";
                            strArrData[index] += nbpTemp.ToString() + "\">\n";

                            // Juvekar equation.
                            double C1, C2, C3, C4;
                            // Example: Tb = 350 and Tc = 500 give 1 - 0.7 = 0.3 and 0.3^0.6666 ≈
                            // 0.448, so factor ≈ 3 + 8.964 = 11.964. With MW = 100 the next line
                            // gives 1.11 / 10 / 11.964 ≈ 0.00928.
                            double factor = (3 + 20 * Math.Pow(1 - nbpTemp / tempCrit , 0.6666));                  
                            double thermalCoeff = 1.11 / Math.Pow(molWt, 0.5) / factor;
                            // Continuing the example, C1 = 3 * 0.00928 ≈ 0.0278 and C2 = 20 *
                            // 0.00928 ≈ 0.186. C3 is Tc, and C4 is a fixed exponent close to the
                            // 0.6666 used in factor.
                            C1 = 3 * thermalCoeff;
                            C2 = 20 * thermalCoeff;
                            C3 = tempCrit;
                            C4 = 0.66667;
                            // WR#: 5019389: FQC Unable to Save constants of Lqiudthermal generated for a pure comp component
                            strArrData[index] += C1.ToString() + " " + C2.ToString() + " " + C3.ToString() + " " + C4.ToString() + "\n";
                            strArrData[index] += "</correlation>\n";
                            startIndex = modifiedData.IndexOf("<correlation name=\"LiquidThermal");
                        }
                        else if (pdnTolInfo.CORRDATA[index].NAME.Equals("LatentHeat") && (tempCrit != 0.0 || pressCrit != 0.0))
                        {
                            // Unlike the other branches, the upper bound here is Tc rather than
                            // the normal boiling point, and the body holds only two values: the
                            // acentric factor, then Tc.
                            strArrData[index] += "tMin=\"";
                            strArrData[index] += nmpTemp.ToString() + "\" ";
                            strArrData[index] += "tMAX=\"";
                            strArrData[index] += tempCrit.ToString() + "\">\n";
                            strArrData[index] += acentric.ToString() + " " + tempCrit.ToString() + "\n";
                            strArrData[index] += "</correlation>\n";
                            startIndex = modifiedData.IndexOf("<correlation name=\"LatentHeat");

                            // WR DVPTDM00005660
                            EquationSolver eSolver = new EquationSolver(false);
                            long tempDepCorr = (long)TDMConstants.TempDepCorrCateg._H_Ideal_real;
                            eSolver.PROPUNIT = (int)(TdmUtils.getPropertyID(tempDepCorr,
                                                            pdnTolInfo.CORRDATA[index].PROPUNIT));
                            eSolver.TEMPDEPCORR = tempDepCorr;

                            switch (pdnTolInfo.CORRDATA[index].TEMPUNIT.ToUpper())
                            {
                                case "K":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.K);
                                    break;
                                case "C":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.C);
                                    break;
                                case "R":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.R);
                                    break;
                                case "F":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.F);
                                    break;
                                default:
                                    eSolver.TEMPUNIT = (int)TempDepCompData.TEMPERATURECODES.K;
                                    break;
                            }

                            double[] actProps = new double[] {acentric, tempCrit};
                        }
                        else if (pdnTolInfo.CORRDATA[index].NAME.Equals("LiquidEnthalpy") && (tempCrit != 0.0 || pressCrit != 0.0))
                        {
                            // The range runs from the melting point to the normal boiling point.
                            // The body has three values, the first taken from actProps[0], which
                            // is 0.
                            strArrData[index] += "tMin=\"";
                            strArrData[index] += nmpTemp.ToString() + "\" ";
                            strArrData[index] += "tMAX=\"";
                            strArrData[index] += nbpTemp.ToString() + "\">\n";
                            
                            EquationSolver eSolver = new EquationSolver(false);
                            long tempDepCorr = (long)TDMConstants.TempDepCorrCateg._LATENT_HEAT;
                            eSolver.PROPUNIT = (int)(TdmUtils.getPropertyID(tempDepCorr,
                                                            pdnTolInfo.CORRDATA[index].PROPUNIT));
                            eSolver.TEMPDEPCORR = tempDepCorr;

                            switch (pdnTolInfo.CORRDATA[index].TEMPUNIT.ToUpper())
                            {
                                case "K":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.K);
                                    break;
                                case "C":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.C);
                                    break;
                                case "R":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.R);
                                    break;
                                case "F":
                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.F);
                                    break;
                                default:
                                    eSolver.TEMPUNIT = (int)TempDepCompData.TEMPERATURECODES.K;
                                    break;
                            }

                            double[] actProps = new double[3] { 0, acentric, tempCrit };

                            // WR# 5023584: FQC - Liquid Enthalpy Corr Of Pure Comp Should Be Generated From PDDS
                            // as Applicable for Mixtures
                            // Set IGCp tool constant as 0 to attain a zero enthalpy at 25 degC
                            strArrData[index] += actProps[0].ToString() + " " + acentric.ToString() + " " + tempCrit.ToString() + "\n";
                            strArrData[index] += "</correlation>\n";
                            startIndex = modifiedData.IndexOf("<correlation name=\"LiquidEnthalpy");
                        }
                        else
                        {
                            isLiqDenAvailable = false;
                            // An entry with any other name, or a gated entry whose Tc/Pc test
                            // failed, gets only an opening tag with the TMIN/TMAX values from the
                            // file. It is then dropped because the flag is cleared.
                            strArrData[index] += "tMin=\"";
                            strArrData[index] += tMin.ToString() + "\" ";
                            strArrData[index] += "tMax=\"";
                            strArrData[index] += tMax.ToString() + "\">\n";
                        }
                        if (isLiqDenAvailable)
                        {
                            // WR#: 5038859: FQC - Regeneration keeps appending data to tempdepdata.xml which can lead to improper data sets getting generated
                            if (startIndex > -1)
                            {
                                // Replacement expects the stored layout of header line,
                                // coefficient line and closing tag. The first newline ends the
                                // header, the second ends the coefficients, and the closing tag is
                                // searched from there. The removal runs through the end of
                                // </correlation>, and the new block, which ends in a newline, goes
                                // in at the same place.
                                int endIndex = modifiedData.IndexOf("\n", startIndex + 1);
                                endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                endIndex = modifiedData.IndexOf(strArrEnd, endIndex + 1);
                                modifiedData = modifiedData.Remove(startIndex, endIndex - startIndex + strArrEnd.Length);
                                modifiedData = modifiedData.Insert(startIndex, strArrData[index]);
                            }
                            else
                            {
                                // With no existing block, the new one goes in one character before
                                // </comp>, that is, ahead of the character before that tag. If
                                // </comp> is absent the index is -2, Insert throws and the catch
                                // returns masterData.
                                modifiedData = modifiedData.Insert(modifiedData.IndexOf("</comp>") - 1, strArrData[index]);
                            }
                        }
                    }
                    // WebRatio 5050201,5050204,5050205: Look for "<!--" for the TD configure inputs
                    startPos = wholeData.IndexOf("<!--");
                    // The first <!-- ... --> in the joined text holds optional settings. When
                    // there is no <!--, the --> search starts at 0, but the check below still
                    // requires both markers.
                    endPos = wholeData.IndexOf("-->", startPos + 1);
                    // The sections are handled in this order. CorrUom therefore sets the units
                    // before Vapor Pressure uses them, and LiqViscJR, which runs after LiqViscCG,
                    // replaces the LiquidViscosity block that LiqViscCG wrote.
                    string[] tempdepcnfigcorrnames = new string[] { "LiqViscCG", "LiqViscJR", "JR", "CorrUom", "Vapor Pressure" };
                    if (startPos > -1 && endPos > -1)
                    {
                        // Skips the four characters of <!-- and keeps only the text between the
                        // markers.
                        string tempdepconfigdata = wholeData.Substring(startPos + 4, endPos - startPos - 4);
                        // Default units for the vapor-pressure correlation; only a CorrUom section
                        // whose first field is VaporPressure changes them.
                        string tempunit = "K", presUnit = "kPa";
                        for (int index = 0; index < tempdepcnfigcorrnames.Length; index++)
                        {
                            // Each setting is an element such as <LiqViscCG>...</LiqViscCG> inside
                            // the comment block; a name whose opening tag is missing is skipped.
                            startPos = tempdepconfigdata.IndexOf("<" + tempdepcnfigcorrnames[index] + ">");
                            if (startPos > -1)
                            {
                                startPos = tempdepconfigdata.IndexOf(">", startPos + 1);
                                // The closing tag is searched from the start of the settings text,
                                // not from the opening tag. A section without a closing tag is
                                // skipped.
                                endPos = tempdepconfigdata.IndexOf("</" + tempdepcnfigcorrnames[index] + ">");
                                if (endPos > -1)
                                {
                                    // Holds the inner text. CorrUom splits it directly; the other
                                    // sections parse from tempdepconfigdata and then reuse this
                                    // variable for the block they build.
                                    string strLiqVisData = tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1);
                                    double temp1 = 0.0, temp2 = 0.0, temp3 = 0.0, temp4 = 0.0;
                                    switch (tempdepcnfigcorrnames[index])
                                    {
                                        case "LiqViscCG":
                                            // Expects inner text like temp1 A temp2 B. For temp1
                                            // -5.2 temp2 800, the first number runs from the space
                                            // after temp1 up to temp2 and gives -5.2 (the trailing
                                            // space is accepted). The second runs from the space
                                            // after temp2 up to the closing tag and gives 800.
                                            // Text that does not parse becomes 0.
                                            startPos = tempdepconfigdata.IndexOf("temp1", startPos + 1);
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("temp2", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1), out temp1);
                                            startPos = endPos;
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("</LiqViscCG>", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1,
                                                                endPos - startPos - 1).Trim(), out temp2);
                                            // Written as a LiquidViscosity correlation, equation
                                            // 20 in K and CP, over the melting point to the normal
                                            // boiling point, with the two parsed values as
                                            // coefficients; this block has no trailing newline.
                                            strLiqVisData = "<correlation name=\"LiquidViscosity\" equation=\"20\" tempUnit=\"K\" propUnit=\"CP\" " +
                                                             "logBasis=\"LN\" tMin=\"" + nmpTemp.ToString() + "\" tMax=\"" + nbpTemp.ToString() + "\">\n" +
                                                             temp1.ToString() + " " + temp2.ToString() + "\n</correlation>";
                                            // The same find-and-replace as for the CORRDATA
                                            // blocks, so a stored LiquidViscosity block is
                                            // replaced, not duplicated. The startIndex declared
                                            // here is in scope for the whole switch, so the later
                                            // sections assign it instead of declaring their own.
                                            int startIndex = modifiedData.IndexOf("<correlation name=\"LiquidViscosity");
                                            if (startIndex > -1)
                                            {
                                                int endIndex = modifiedData.IndexOf("\n", startIndex + 1);
                                                endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                endIndex = modifiedData.IndexOf(strArrEnd, endIndex + 1);
                                                modifiedData = modifiedData.Remove(startIndex, endIndex - startIndex + strArrEnd.Length);
                                                modifiedData = modifiedData.Insert(startIndex, strLiqVisData);
                                            }
                                            else
                                            {
                                                modifiedData = modifiedData.Insert(modifiedData.IndexOf("</comp>") - 1, strLiqVisData);
                                            }
                                            break;
                                        // Parsed and written exactly like LiqViscCG, up to its own
                                        // closing tag. Because it runs second, it overwrites the
                                        // block that LiqViscCG produced.
                                        case "LiqViscJR":
                                            startPos = tempdepconfigdata.IndexOf("temp1", startPos + 1);
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("temp2", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1), out temp1);
                                            startPos = endPos;
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("</LiqViscJR>", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1,
                                                                endPos - startPos - 1).Trim(), out temp2);
                                            strLiqVisData = "<correlation name=\"LiquidViscosity\" equation=\"20\" tempUnit=\"K\" propUnit=\"CP\" " +
                                                             "logBasis=\"LN\" tMin=\"" + nmpTemp.ToString() + "\" tMax=\"" + nbpTemp.ToString() + "\">\n" +
                                                             temp1.ToString() + " " + temp2.ToString() + "\n</correlation>";
                                            // WR#: 5038859: FQC - Regeneration keeps appending data to tempdepdata.xml which can lead to improper data sets getting generated
                                            startIndex = modifiedData.IndexOf("<correlation name=\"LiquidViscosity");
                                            if (startIndex > -1)
                                            {
                                                int endIndex = modifiedData.IndexOf("\n", startIndex + 1);
                                                endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                endIndex = modifiedData.IndexOf(strArrEnd, endIndex + 1);
                                                modifiedData = modifiedData.Remove(startIndex, endIndex - startIndex + strArrEnd.Length);
                                                modifiedData = modifiedData.Insert(startIndex, strLiqVisData);
                                            }
                                            else
                                            {
                                                modifiedData = modifiedData.Insert(modifiedData.IndexOf("</comp>") - 1, strLiqVisData);
                                            }
                                            break;
                                        case "JR":
                                            // JR expects temp1 A temp2 B temp3 C temp4 D. Each
                                            // value runs from the space after its label to the
                                            // next label, and the last one runs to </JR>.
                                            startPos = tempdepconfigdata.IndexOf("temp1", startPos + 1);
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("temp2", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1), out temp1);
                                            startPos = tempdepconfigdata.IndexOf("temp2", startPos + 1);
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("temp3", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1), out temp2);
                                            startPos = tempdepconfigdata.IndexOf("temp3", startPos + 1);
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("temp4", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1), out temp3);
                                            startPos=endPos;
                                            startPos = tempdepconfigdata.IndexOf(" ", startPos + 1);
                                            endPos = tempdepconfigdata.IndexOf("</JR>", startPos + 1);
                                            double.TryParse(tempdepconfigdata.Substring(startPos + 1,
                                                                endPos - startPos - 1).Trim(), out temp4);
                                            EquationSolver eSolver = new EquationSolver(false);
                                            long tempDepCorr = (long)TDMConstants.TempDepCorrCateg._ENTHALPY;
                                            eSolver.PROPUNIT = (int)(TdmUtils.getPropertyID(tempDepCorr,
                                                                            pdnTolInfo.CORRDATA[index].PROPUNIT));
                                            eSolver.TEMPDEPCORR = tempDepCorr;
                                            switch (pdnTolInfo.CORRDATA[index].TEMPUNIT.ToUpper())
                                            {
                                                case "K":
                                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.K);
                                                    break;
                                                case "C":
                                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.C);
                                                    break;
                                                case "R":
                                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.R);
                                                    break;
                                                case "F":
                                                    eSolver.TEMPUNIT = (int)(TempDepCompData.TEMPERATURECODES.F);
                                                    break;
                                                default:
                                                    eSolver.TEMPUNIT = (int)TempDepCompData.TEMPERATURECODES.K;
                                                    break;
                                            }

                                            // The coefficients are 0, temp1, temp2/2, temp3/3 and
                                            // temp4/4; e.g. temp2 = 4, temp3 = 0.03 and temp4 = 8
                                            // give 2, 0.01 and 2.
                                            double[] actProps = new double[5] { 0.0, temp1, temp2 / 2, temp3 / 3, temp4 / 4 };
                                            // Written as an IdealEnthalpy correlation, equation 1
                                            // in K and KJ/Kg on a molar basis, over the normal
                                            // boiling point to Tc. The string repeats the
                                            // divisions rather than reading them from actProps.
                                            strLiqVisData = "<correlation name=\"IdealEnthalpy\" equation=\"1\" tempUnit=\"K\" propUnit=\"KJ/Kg\" logBasis=\"LN\" moleWtBasis=\"M\"" +
                                                            " tMin=\"" + nbpTemp.ToString() + "\" " + "tMax=\"" + tempCrit.ToString() + "\">\n" + actProps[0].ToString() +
                                                            " " + temp1.ToString() + " " + (temp2 / 2).ToString() + " " + (temp3 / 3).ToString() + " " + (temp4 / 4).ToString() +
                                                            "\n" + "</correlation>";
                                            // WR#: 5038859: FQC - Regeneration keeps appending data to tempdepdata.xml which can lead to improper data sets getting generated
                                            startIndex = modifiedData.IndexOf("<correlation name=\"IdealEnthalpy");
                                            if (startIndex > -1)
                                            {
                                                // Here the removal runs up to the third newline,
                                                // covering header, coefficients and closing tag, and
                                                // leaves that newline in place. The new block has no
                                                // trailing newline, so the line count stays the
                                                // same.
                                                int endIndex = modifiedData.IndexOf("\n", startIndex + 1);
                                                endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                modifiedData = modifiedData.Remove(startIndex, endIndex - startIndex);
                                                modifiedData = modifiedData.Insert(startIndex, strLiqVisData);
                                            }
                                            else
                                            {
                                                modifiedData = modifiedData.Insert(modifiedData.IndexOf("</comp>") - 1, strLiqVisData);
                                            }
                                            break;
                                        case "Vapor Pressure":
                                            // The range bounds, the melting point and Tc, are
                                            // converted from K into the unit that CorrUom set, K
                                            // by default.
                                            double tMinDummy = UOMServ._instance.convert(nmpTemp, "temp", "K", tempunit);
                                            double tMaxDummy = UOMServ._instance.convert(tempCrit, "temp", "K", tempunit);
                                            // The substring is the section's inner text: rows
                                            // separated by commas, with temperature and pressure
                                            // in each row separated by a tab. The out flag reports
                                            // whether usable coefficients came back.
                                            double[] retVapPressArr = GetVapPressureCorrData(tempdepconfigdata.Substring(startPos + 1, endPos - startPos - 1),
                                                tempunit, presUnit, out bool isVapPresAvailable);
                                            // A VaporPressure block, equation 20 with three
                                            // coefficients, is written or replaced only when the
                                            // fit produced coefficients; otherwise the text stays
                                            // as it was.
                                            if (isVapPresAvailable)
                                            {
                                                strLiqVisData = "<correlation name=\"VaporPressure\" equation=\"20\" tempUnit=\"" + tempunit + "\" " +
                                                             "propUnit=\"" + presUnit + "\" logBasis=\"LN\" moleWtBasis=\"M\" tMin=\"" + tMinDummy.ToString() + "\" tMax=\"" + tMaxDummy.ToString() + "\">\n" +
                                                             retVapPressArr[0].ToString() + " " + retVapPressArr[1].ToString() + " " + retVapPressArr[2].ToString() + "\n</correlation>";
                                                startIndex = modifiedData.IndexOf("<correlation name=\"VaporPressure");
                                                if (startIndex > -1)
                                                {
                                                    // Replaced the same way as IdealEnthalpy above,
                                                    // keeping the newline after the old block.
                                                    int endIndex = modifiedData.IndexOf("\n", startIndex + 1);
                                                    endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                    endIndex = modifiedData.IndexOf("\n", endIndex + 1);
                                                    modifiedData = modifiedData.Remove(startIndex, endIndex - startIndex);
                                                    modifiedData = modifiedData.Insert(startIndex, strLiqVisData);
                                                }
                                                else
                                                {
                                                    modifiedData = modifiedData.Insert(modifiedData.IndexOf("</comp>") - 1, strLiqVisData);
                                                }
                                            }
                                            break;
                                        case "CorrUom":
                                            // The inner text must be exactly three tab-separated
                                            // fields: correlation name, temperature unit and
                                            // pressure unit. For example, VaporPressure, C and psi
                                            // sets C and psia. Any other field count or name
                                            // leaves the defaults.
                                            string[] tempCorrUomPresData = strLiqVisData.Split('\t');
                                            if (tempCorrUomPresData != null && tempCorrUomPresData.Length == 3)
                                            {
                                                if (tempCorrUomPresData[0].Equals("VaporPressure"))
                                                {
                                                    tempunit = tempCorrUomPresData[1];
                                                    presUnit = tempCorrUomPresData[2];
                                                    // psi is rewritten as psia and mmHg as mm Hg; any
                                                    // other pressure unit is kept as given.
                                                    switch (presUnit)
                                                    {
                                                        case "psi":
                                                            presUnit = "psia";
                                                            break;
                                                        case "mmHg":
                                                            presUnit = "mm Hg";
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                    }


                }
                // Alpha data is built from the acentric factor whenever the file was read without
                // error, even with no <smiles>. If anything above throws, alphaData stays null.
                alphaData = GetAlphaData(acentric);
            }
            catch (Exception)
            {
                // IR FE-DVPFE00003479
                modifiedData = masterData;
            }
            finally
            {
                // Runs on every exit, including after the catch has reset modifiedData to
                // masterData.
                if (tr != null)
                    tr.Close();
                Thread.CurrentThread.CurrentCulture = origCulture;
            }
        }

        /// <summary>
        /// This method gives vapor Pressure correlation data
        /// </summary>
        /// <returns></returns>
        public double[] GetVapPressureCorrData(string VapPresTblData, string strVPTempUnit, string strVPPropUnit, out bool isVapPresDataApplicable)
        {
            FileAccess tdmFileInfo = new FileAccess();
            // Three slots for the fitted parameters. They stay 0 if no fit runs, so a blank table
            // returns zeros with the flag set to false.
            double[] retDoubleArr = new double[3];
            // Rows are separated by commas. String.Split always returns at least one element, so
            // an empty string arrives as one blank row.
            string[] vpTblDataArr = VapPresTblData.Split(',');
            TdmUtils tdmUtils = new TdmUtils();
            // Starts true and is cleared only for a blank table or in the catch; a table whose
            // rows are all invalid still leaves it true.
            isVapPresDataApplicable = true;
            // 0 means no regression case exists yet, which is how DeleteTemporaryCase knows to
            // skip deletion.
            int caseId = 0;
            try
            {
                // WR#:5039805: FCC: Removed feature toggle
                if (vpTblDataArr != null && vpTblDataArr.Length > 0)
                {
                    int dataCnt = vpTblDataArr.Length;
                    if (vpTblDataArr.Length == 1)
                    {
                        if(vpTblDataArr[0].Trim().Length == 0)
                        {
                            dataCnt = 0;
                            isVapPresDataApplicable = false;
                        }
                    }
                    if (dataCnt > 0)
                    {
                        string[] vpDataArr;
                        int numCols = 2;
                        // TPROP holds the measured pairs, temperature in column 0 and pressure in
                        // column 1. The other arrays are the remaining grid columns and get only
                        // null sentinels.
                        double[,] TPROP = new double[dataCnt, numCols];
                        double[,] PPROP = new double[dataCnt, numCols];
                        int[,] iCorrPDataArr = new int[dataCnt, numCols];
                        double[] DewPData = new double[dataCnt];
                        int[] iDataPtArr = new int[dataCnt];
                        bool isTempValid, isPresValid;
                        double tdmTemp, tdmPres;
                        // With the enthalpy-reference option on, pressures are converted to kPa
                        // and the regression-case path is used; with it off, the fit is done
                        // locally by linear regression.
                        bool isFeatureAvail = tdmFileInfo.getInstance().IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.ENTHALPYREFERENCE);

                        for (int row = 0; row < dataCnt; row++)
                        {
                            // Each row needs a tab between temperature and pressure. A row without
                            // one has no element 1, so the access throws and the catch clears the
                            // flag.
                            vpDataArr = vpTblDataArr[row].Split('\t');
                            if (vpDataArr != null)
                            {
                                isTempValid = double.TryParse(vpDataArr[0], out tdmTemp);
                                // A reading that does not parse or equals MISSING_DATA_VALUE is
                                // stored as NULL_VALUE rather than dropped, so the grid still has
                                // dataCnt rows.
                                isTempValid = isTempValid && (tdmTemp != MISSING_DATA_VALUE);
                                isPresValid = double.TryParse(vpDataArr[1], out tdmPres);
                                isPresValid = isPresValid && (tdmPres != MISSING_DATA_VALUE);
                                TPROP[row, 0] = isTempValid ? tdmTemp : NULL_VALUE;
                                // WR#: 5044245 : Convert units only if the feature option is enabled
                                if (isPresValid && isFeatureAvail)
                                {
                                    // Converted from the caller's pressure unit to kPa, only for
                                    // valid readings and only on the regression-case path.
                                    tdmPres = UOMServ._instance.convert(tdmPres, "pres", strVPPropUnit, "kPa");
                                }
                                TPROP[row, 1] = isPresValid ? tdmPres : NULL_VALUE;
                                PPROP[row, 0] = NULL_VALUE;
                                iCorrPDataArr[row, 0] = NULL_INT_VALUE;
                                PPROP[row, 1] = NULL_VALUE;
                                iCorrPDataArr[row, 1] = NULL_INT_VALUE;
                                DewPData[row] = NULL_VALUE;
                                iDataPtArr[row] = NULL_INT_VALUE;
                            }
                        }
                        // WR#: 5044245 : Default Perform linear regression if feature is not available
                        if (!isFeatureAvail)
                        {
                            // Only rows with both values present and positive are packed at the
                            // front of xArr and yArr. Example: rows 300/10, 350/-9999 and 400/100
                            // keep (300,10) and (400,100), so dataPointsUsed is 2 and the tail of
                            // each array stays 0.
                            double[] xArr = new double[dataCnt];
                            double[] yArr = new double[dataCnt];

                            bool isNullData, isPositiveData;
                            int dataPointsUsed = 0;
                            for (int idx = 0; idx < dataCnt; idx++)
                            {
                                isNullData = TPROP[idx, 0] == NULL_VALUE || TPROP[idx, 1] == NULL_VALUE;
                                isPositiveData = TPROP[idx, 0] > 0 && TPROP[idx, 1] > 0;
                                if (!isNullData && isPositiveData)
                                {
                                    xArr[dataPointsUsed] = TPROP[idx, 0];
                                    yArr[dataPointsUsed++] = TPROP[idx, 1];
                                }
                            }
                            // The solver is given the count of packed points with the full-length
                            // arrays. It is called in the order Initialize, Execute, GetResults,
                            // and its result is returned at once, though the finally block still
                            // runs.
                            LinearRegressionSolver_AntoineEqn_3Param linearRegressionSolver = 
                                                new LinearRegressionSolver_AntoineEqn_3Param(dataPointsUsed, xArr, yArr);
                            linearRegressionSolver.Initialize();
                            linearRegressionSolver.Execute();
                            retDoubleArr = linearRegressionSolver.GetResults();
                            return retDoubleArr;
                        }
                        try
                        {
                            // Both library handles held by LMDataAccess are released before the
                            // regression access reconnects. A failure here is shown to the user
                            // and does not stop the method.
                            if (LMDataAccess.instance() != null)
                            {
                                LMDataAccess.instance().releaseMasterLib();
                                LMDataAccess.instance().releaseLib();
                            }
                        }
                        catch (Exception pex)
                        {
                            MessageBox.Show(pex.StackTrace);
                        }
                        RGDataAccess.getInstance().ReconnectLib();
                        // A library named LOCALLIBRARY in any letter case is registered from
                        // strLibPath for this case and unregistered again in finally.
                        if (strRegLibname.ToUpper().Equals("LOCALLIBRARY"))
                            tdmUtils.RegisterLibrary(strLibPath, strRegLibname);
                        RGDataAccess rgAccess = RGDataAccess.getInstance();
                        LibraryInfo libraryInfo = LibraryInfo.GetInstance();
                        LibraryNode[] allNodes = libraryInfo.GetAllLibraries();
                        LibraryNode tempLibNode;
                        int numLibs = allNodes.Length;
                        bool isPrimLibOpened = false;
                        // Opens only the first native library marked Primary; the flag stops any
                        // later primary, and other libraries are skipped. The directory is the
                        // path up to its last backslash, so a path without one throws into the
                        // catch.
                        for (int index = 0; index < numLibs; index++)
                        {
                            tempLibNode = allNodes[index];
                            if ((LibraryNode.TYPE)tempLibNode.Type == LibraryNode.TYPE.LIB_NATIVE)
                            {
                                if (!isPrimLibOpened)
                                {
                                    string strPath = tempLibNode.Path;
                                    string strPathTemp = strPath.Substring(0, strPath.LastIndexOf("\\"));
                                    if (tempLibNode.Primary)
                                    {
                                        rgAccess.OpenLibrary(tempLibNode.LibName, strPathTemp);
                                        isPrimLibOpened = true;
                                    }
                                }
                            }
                        }
                        int[] caseIds;
                        string[] caseNames;
                        rgAccess.getAllCaseIdName(out caseIds, out caseNames);
                        string caseName = "PropPred_tmp";
                        string strCaseName = caseName;
                        string strDataSet = "dataset";
                        string strCalcOption = "calcopt";
                        string strCalcScen = "scenario";
                        int tempCnt = 0;
                        // Picks a case name not yet in use: PropPred_tmp, then PropPred_tmp1,
                        // PropPred_tmp2 and so on. With PropPred_tmp and PropPred_tmp1 present,
                        // the first pass moves to PropPred_tmp1, the second to PropPred_tmp2, and
                        // the third finds no match and stops.
                        if (caseIds != null && caseIds.Length > 0)
                        {
                            bool isCaseFound = false; ;
                            while (!isCaseFound)
                            {
                                isCaseFound = true;
                                foreach (string cName in caseNames)
                                {
                                    if (caseName.Equals(cName))
                                    {
                                        isCaseFound = false;
                                        tempCnt++;
                                        caseName = strCaseName + tempCnt.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                        // Once addNewCase returns a positive id, any later exception lets the
                        // catch delete this case.
                        caseId = rgAccess.addNewCase(caseName);
                        ArrayList compList = new ArrayList();
                        compList.Add(strCompAliasName);
                        // The component is drawn from the bank written as library:bank; e.g.
                        // REGLIBNAME MyLib and DATABANK PURE give MyLib:PURE.
                        rgAccess.SetBankList(caseId, (int)TDMConstants.LibBankType._PURECOMP, new string[] { strRegLibname + ":" + strDataBank });
                        rgAccess.addComponents(caseId, compList);
                        int dataSet = rgAccess.AddNewDataSet(caseId, strDataSet);
                        rgAccess.addDataSetComponents(caseId, dataSet, compList);
                        // The dataset carries normal-boiling and vapor-pressure dependencies and
                        // is set up as temperature-dependent property data in mixed mode.
                        short[] correlations = new short[] { (short)TDMConstants.PropDependency.NormalBoiling,
                                                            (short)TDMConstants.TempDepData.VAP_PRESS};
                        int dataSetType = RGUtil.getInstance().getDataTypeEnum("TDepProp");
                        rgAccess.setDataSetUpInfo(caseId, dataSet, dataSetType, (int)TDMConstants.DATA_MODE._MIXED, null, null, correlations);
                        string[] strArr = new string[] { strVPTempUnit, strVPPropUnit };
                        // All dataCnt rows go in, including rows holding NULL_VALUE, and the
                        // columns are labelled with the caller's temperature and pressure units.
                        rgAccess.SetDataGridDataArr(caseId, dataSet, dataCnt, TPROP, PPROP, iCorrPDataArr,
                                                                                strArr, DewPData, iDataPtArr);
                        // SPR: FEDVPFE00003456 : Set calculation option
                        int calcOption = rgAccess.addCalcOption(caseId, strCalcOption);
                        // Regression settings are passed as given: one iteration, print level 50,
                        // nitr 6 and tolerance 0.01.
                        int max_number_iteration = 1;
                        int print_level = 50;
                        int nitr = 6;
                        double ftol = 1.0e-2;
                        // WR#: 5034833: FCC: No property param details found after multiple invokation of the PR Tool API
                        rgAccess.SetBasicDetails(caseId, calcOption, (short)TDMConstants.BasisDG.MOLE,
                                                        max_number_iteration, print_level, nitr, ftol);
                        // Vapor pressure is fitted with equation 20 in the caller's units. The
                        // calc option and the dataset are then linked through a scenario.
                        rgAccess.SetCorrelation(caseId, calcOption, (int)TDMConstants.TempDepData.VAP_PRESS, 20, 
                                                    1, strVPTempUnit, strVPPropUnit);
                        ArrayList basicDetails = rgAccess.GetBasicDetails(caseId, calcOption);
                        // SPR: FEDVPFE00003456 : Create scenario
                        int calcScen = rgAccess.addNewCalcScen(caseId, strCalcScen);
                        rgAccess.SetCalcOptions(caseId, strCalcScen, calcOption);
                        rgAccess.addDataSetScen(caseId, strCalcScen, dataSet);

                        // GetParamsAttrs
                        ArrayList paramAttrs = new ArrayList();
                        RGScenarioParam rgParam;
                        // Declares three parameters, C1 to C3, for the scenario, matching the
                        // three slots of retDoubleArr.
                        for (int m = 0; m < 3; m++)
                        {
                            rgParam = new RGScenarioParam();
                            rgParam.ParamNm = "C" + (m + 1).ToString();
                            paramAttrs.Add(rgParam);
                        }
                        rgAccess.SetParamsAttrs(caseId, calcScen, paramAttrs);
                        paramAttrs = rgAccess.GetParamsAttrs(caseId, calcScen);
                        // The text output of the run is not read; the fitted values come back
                        // through the scenario parameters.
                        rgAccess.RunRegress( caseId, calcScen, out string results);

                        ArrayList rgAttrs1 = rgAccess.GetParamsAttrs( caseId, calcScen);
  
                        // Copies the parameter values in order into retDoubleArr; a fourth
                        // parameter would overrun the array and end up in the catch.
                        for (int k = 0; k < rgAttrs1.Count; k++)
                        {
                            RGScenarioParam rgParam1 = (RGScenarioParam)rgAttrs1[k];
                            retDoubleArr[k] = rgParam1.ParamValue;
                        }
                        
                        // The temporary case is deleted here on success. If anything before this
                        // throws, the catch below deletes it.
                        rgAccess.delCase(caseId);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure clears the flag, so GetTempDepTag writes no VaporPressure block, and
                // the temporary case is deleted if one was created. retDoubleArr may then hold
                // zeros or partly copied values.
                isVapPresDataApplicable = false;
                System.Console.WriteLine(e.StackTrace);
                DeleteTemporaryCase(caseId);
            }
            finally
            {
                // Runs on every path, including the blank-table path and the early return after
                // the local fit, so a local library is unregistered and the regression access
                // disconnected even when no reconnect happened above.
                if( strRegLibname.ToUpper().Equals("LOCALLIBRARY"))
                    tdmUtils.UnregisterLibrary(strLibPath, strRegLibname);
                RGDataAccess.getInstance().DisconnectLib();
            }
            return retDoubleArr;
        }

        /// <summary>
        /// Builds alpha data with one computed coefficient, m, from the acentric factor, stored in
        /// row 0, column 0. Every other coefficient slot and every deviation slot holds NULL_VALUE.
        /// </summary>
        public AlphaCompData GetAlphaData(double omega)
        {
            AlphaCompData alphaData = new AlphaCompData();
            alphaData.FORM = new long[] { 1, 0, 0 };
            alphaData.EOS = new long[] { 1, 2, 3 };
            // Example: omega = 0.2 gives 0.48508 + 0.310342 - 0.006245 ≈ 0.78918.
            double m = 0.48508 + 1.55171 * omega - 0.15613 * omega * omega;
            alphaData.COEFF = new double[,] { { m, NULL_VALUE, NULL_VALUE },
                                    { NULL_VALUE, NULL_VALUE, NULL_VALUE},
                                        {NULL_VALUE, NULL_VALUE, NULL_VALUE}};
            alphaData.DEVIATION = new double[] { NULL_VALUE, NULL_VALUE, NULL_VALUE };
            return alphaData;
        }


        /// <summary>
        /// This method evaluates the integration constant and the correlations for liquid enthalpy, vapour
        /// enthalpy and latent heat correlations of temperature
        /// </summary>
        /// <param name="cmpInfo">Contains the component information for the given component name
        /// and library information</param>
        /// <returns>true if successfull</returns>
        public bool EvaluatePersistEnthalpyIntegrationConst(componentInfoCollection cmpInfo, LibraryNode libraryNode)
        {
            // Stays true unless the three enthalpy correlations are not all present. An exception
            // is only written to the console and this value is still returned, so true alone does
            // not prove that the constant was stored; converged and isIntegConstantZero tell more.
            bool retVal = true;
            string dataBankName = cmpInfo.strDbankName;
            string strCompAliasName = cmpInfo.compInfo[0].aliasName[0];
            string libPath = cmpInfo.strLibLocation;
            FileAccess tDMFileInfo = new FileAccess();
            double stdHf = 0.0;
            LMDataAccess lmDataAccess = LMDataAccess._instance;
            TDMEnthalpyCalcUtil tdmEnthalpyUtil = new TDMEnthalpyCalcUtil();
            try
            {
                /* From PD Tool 1.0 patched code */
                double molWt, nmpTemp;
                double lqFx;
                double hliqIntgConst = 0.0, hliqCalc = 0.0, hcpCalc = 0.0;
                // The flags are reset first, so FillDataToEmpty sees only this run's outcome. An
                // exception before the availability check leaves availability false, and
                // FillDataToEmpty will then blank the correlations.
                isEnthalpyLiqVap_LatHeatAvailable = false;
                isIntegConstantZero = false;
                converged = false;

                // The property array used below is taken from GetAllPropertyData straight after
                // this call.
                lmDataAccess.getPureComponentData(dataBankName, "PURECOMP", 0, strCompAliasName, out object stdHfObj);
                double[] allPureCompData = lmDataAccess.GetAllPropertyData();
                // Array positions used: 0 molecular weight, 1 Tc, 2 Pc, 7 melting point and 8
                // normal boiling point; position 5 is passed on as it is.
                double nbpTemp = allPureCompData[8];
                molWt = allPureCompData[0];
                double critTemp = allPureCompData[1];
                double critPress = allPureCompData[2];
                nmpTemp = allPureCompData[7];
                // Six inputs for the departure-enthalpy call, in the order Tb, Tm, Tc, Pc, element
                // 5, molecular weight.
                double[] arrtDelIntp = new double[6]
                {
                    nbpTemp, nmpTemp, critTemp, critPress, allPureCompData[5], allPureCompData[0]
                };
                string ifPackageName, ifDllName, strCorrName;
                tdmEnthalpyUtil.GetLibraryCompDtlsToUseForHDep(out ifPackageName, out ifDllName, out strCorrName);
                // stdHf is the departure enthalpy returned for the package and correlation that
                // the enthalpy utility names. NULL_VALUE means there is none, and it is replaced
                // by 0 below.
                stdHf = RGDataAccess.getInstance().getDepartureEnthalpyData(ifPackageName, strCorrName, ifPackageName + ":" + ifDllName, arrtDelIntp);

                // WR DVPTDM00005660
                // Get Enthalpy Vapor Data
                lmDataAccess.getPureComponentData(dataBankName, "PURECOMP", ENTH_PROP_ID,
                                (int)TDMConstants.PropDependency.Critical, strCompAliasName, out object ov);

                // Three enthalpy correlations are read, selected by PropDependency Critical, Zero
                // and NormalBoiling. Their coefficient copies decide availability, and the objects
                // are kept because their units and ranges feed the solver and the conversions.
                TempDepCompData vapEnthData = (TempDepCompData)ov;
                double[] vapEnthCorrData = GetCoeffDataFromTempData(vapEnthData);

                lmDataAccess.getPureComponentData(dataBankName, "PURECOMP", ENTH_PROP_ID,
                            (int)TDMConstants.PropDependency.Zero, strCompAliasName, out object oz);

                TempDepCompData intVapEnthData = (TempDepCompData)oz;
                double[] intVapEnthCorrData = GetCoeffDataFromTempData(intVapEnthData);

                // WR DVPTDM00005660 : Get Enthalpy Liquid Data
                lmDataAccess.getPureComponentData(dataBankName, "PURECOMP", ENTH_PROP_ID,
                               (int)TDMConstants.PropDependency.NormalBoiling, strCompAliasName, out object ol);

                // The NormalBoiling correlation goes into the field, so SaveLiqEnthCorrData and
                // ConvertLiqEnthalpyCorrData later work on this same object.
                tDepHLiqData = (TempDepCompData)ol;
                double[] liqEnthCorrData = GetCoeffDataFromTempData(tDepHLiqData);

                //WR#5051558:Check if any data available for enthalpy liquid,vapour and latheat
                isEnthalpyLiqVap_LatHeatAvailable = vapEnthCorrData.Length != 0 && intVapEnthCorrData.Length != 0 && liqEnthCorrData.Length != 0;

                // If any of the three has no equation or no coefficients, returns false with
                // converged still false, which makes FillDataToEmpty blank the stored
                // correlations.
                if (!isEnthalpyLiqVap_LatHeatAvailable)
                {
                    retVal = false;
                    return retVal;
                }
                
                int outerLoopIter = 0, outerLoopIterMax = 100;
                // A present stdHf is taken as J per mole on a molecular-weight basis, as the
                // temporary descriptor states, and converted into the units of the liquid
                // correlation.
                if (stdHf != NULL_VALUE)
                {
                    TempDepCompData tempDepCompData = new TempDepCompData();
                    tempDepCompData.MOLEWTBASIS = (long)TDMConstants.BasisDG.MOLE_WEIGHT;
                    tempDepCompData.PROPUNIT = (long)TDMConstants.EnthPropCategories._J_PER_MOLE;
                    stdHf = tdmEnthalpyUtil.ConvEnthData(stdHf, molWt, tempDepCompData, tDepHLiqData);
                }
                else
                {
                    stdHf = 0.0;
                }
                double tRef, tempLoopVal;
                // Tells the shared solver which component, data bank and library the evaluations
                // refer to.
                es.isCurrentLMDataAccess = cmpInfo != null;
                if (es.isCurrentLMDataAccess)
                {
                    es.aliasName = cmpInfo.compInfo[0].aliasName[0];
                    es.dataBankName = cmpInfo.strDbankName;
                    es.libPath = cmpInfo.strLibLocation;
                }
                double minTemp, maxTemp;
                // Sets es up for the Critical correlation and gets its valid range; that range
                // decides which temperature region Tb falls in for the extrapolating evaluation.
                SetUpEqnSolverData((long)TDMConstants.TempDepCorrCateg._H_Ideal_real, out minTemp, out maxTemp, vapEnthData);
                e_TempRegion tempRegion = tdmEnthalpyUtil.GetTemperatureRegionFlag(nbpTemp, minTemp, maxTemp, critTemp);
                // hcpCalc is the Critical correlation evaluated at Tb and converted into the
                // liquid correlation's units. It is computed once, stays fixed through the loop,
                // and remains 0 if the evaluation fails.
                if (tdmEnthalpyUtil.GetCorrDataZaldelinExtrplt(tempRegion, es, (int)vapEnthData.EQNNUM, nbpTemp, out tempLoopVal, vapEnthCorrData, critTemp,
                    critPress, nbpTemp, minTemp, maxTemp))
                {
                    hcpCalc = tempLoopVal;
                    hcpCalc = tdmEnthalpyUtil.ConvEnthData(hcpCalc, molWt, vapEnthData, tDepHLiqData);
                }

                /* Begin calculating integration constant:
                 * 1. Calculate LqEnth at 0 degrees K and convert into PTool (J per gm U) units
                 * 2. Calculate LqEnth at TBub
                 * 3. Calc IGCpEnth at TBub and convert to J/gm Unit (Use 0 degrees K integration constant???)
                 * 4. Get Latent Heat of Vap at TBub
                 * 5. Integration constant = 2 + 5 - 3 - 4*/
                tRef = 273.15;
                // The region for the 273.15 K reference is judged against the Critical
                // correlation's range and computed once, before the loop.
                e_TempRegion refTempRegion = tdmEnthalpyUtil.GetTemperatureRegionFlag(tRef, minTemp, maxTemp, critTemp);
                // At most 100 passes. Each pass recomputes the Zero-dependency constant and writes
                // it to the library, and the loop stops once the relative change drops below
                // 0.001.
                while (!converged && outerLoopIter < outerLoopIterMax)
                {
                    // The previous constant, the first coefficient of the Zero correlation, kept
                    // for the convergence test.
                    lqFx = intVapEnthData[0];

                    SetUpEqnSolverData((long)TDMConstants.TempDepCorrCateg._LATENT_HEAT, out minTemp, out maxTemp, tDepHLiqData);
                    // The first liquid coefficient is zeroed before the evaluation at 273.15 K, so
                    // that evaluation runs with 0 in that slot.
                    liqEnthCorrData[0] = 0;
                    if (tdmEnthalpyUtil.GetCorrDataZaldelinExtrplt(refTempRegion, es, (int)tDepHLiqData.EQNNUM, tRef, out tempLoopVal, liqEnthCorrData, critTemp, critPress, nbpTemp, minTemp,
                                                                maxTemp))
                    {

                        // The value at 273.15 K is negated, divided by gasConstant and stored as
                        // the first coefficient; e.g. a value of 831.4471 gives -100. If the
                        // evaluation fails, the coefficient stays 0.
                        liqEnthCorrData[0] = -tempLoopVal;

                        double gasConstant = 8.314471;
                        liqEnthCorrData[0] = liqEnthCorrData[0] / gasConstant;
                    }

                    /* Calc Hliq at Tb */
                    if (tdmEnthalpyUtil.GetCorrDataZaldelinExtrplt(tempRegion, es, (int)tDepHLiqData.EQNNUM, nbpTemp, out tempLoopVal, liqEnthCorrData, critTemp, critPress, nbpTemp, minTemp,
                                                                                maxTemp))
                    {
                        // The liquid correlation is then evaluated at Tb with the new first
                        // coefficient; es still holds the liquid setup from the call above.
                        hliqCalc = tempLoopVal;
                    }

                    /*Calc IGCpEnth(saturated vapor enthalpy) at TBub*/
                    SetUpEqnSolverData((long)TDMConstants.TempDepCorrCateg._ENTHALPY, out minTemp, out maxTemp, intVapEnthData);
                    // es is reconfigured for the Zero correlation before evaluating it at Tb. The
                    // coefficients come from intVapEnthCorrData, the copy taken before the loop,
                    // not from the value stored in intVapEnthData[0] on the previous pass.
                    if (tdmEnthalpyUtil.GetCorrDataZaldelinExtrplt(tempRegion, es, (int)intVapEnthData.EQNNUM, nbpTemp, out tempLoopVal, intVapEnthCorrData, critTemp, critPress, 
                        nbpTemp, minTemp, maxTemp))
                    {
                        hliqIntgConst = tempLoopVal;
                        hliqIntgConst = tdmEnthalpyUtil.ConvEnthData(hliqIntgConst, molWt, intVapEnthData, tDepHLiqData);
                    }

                    // Example: hliqCalc 40, hcpCalc 10, hliqIntgConst 5 and stdHf 15 give 40 + 10
                    // - 5 - 15 = 30.
                    double spLatHeat = hliqCalc + hcpCalc - hliqIntgConst - stdHf;

                    // The result is stored in the Zero correlation object and written to the
                    // library on every pass, not only after convergence.
                    intVapEnthData[0] = spLatHeat;
                    /* Persist in Component Pooling Enthalpy Value */
                    lmDataAccess.setPureCompData(libPath, strDataBank, "PURECOMP", ENTH_PROP_ID, strCompAliasName,
                        intVapEnthData, (int)TDMConstants.PropDependency.Zero);
                    // Relative change against the old value, or against the new one when the old
                    // is 0; both at 0 counts as converged. Example: old 1000 and new 1000.5 give
                    // 0.0005, which is below 0.001.
                    if (lqFx != 0.0)
                        converged = System.Math.Abs((intVapEnthData[0] - lqFx) / lqFx) < 0.001;
                    else if (intVapEnthData[0] != 0.0)
                        converged = System.Math.Abs((intVapEnthData[0] - lqFx) / intVapEnthData[0]) < 0.001;
                    else
                        converged = true;
                    outerLoopIter++;
                }

                // WebRatio WB5059511 : Fill the macleod 5 param corr in some cases if newton iterations did not happen
                isIntegConstantZero = liqEnthCorrData[0] == 0.0 && intVapEnthData[0] == 0.0;

                // WR DVPTDM00005660 : if converged save liquid enthalpy correlation
                if (converged)
                {
                    // Only on convergence does the liquid correlation get its new first
                    // coefficient and go back to the library under NormalBoiling. Without
                    // convergence the library keeps the earlier liquid correlation, although the
                    // Zero correlation was already written in the loop. After the loop,
                    // isIntegConstantZero is set when both constants are still 0.
                    tDepHLiqData[0] = liqEnthCorrData[0];
                    // WR DVPTDM00005660 : Replace the existing correlation
                    lmDataAccess.setPureCompData(libPath, strDataBank, "PURECOMP", ENTH_PROP_ID, strCompAliasName, tDepHLiqData, (int)TDMConstants.PropDependency.NormalBoiling);

                    /* WR#: 5025187: FQC Integration Constant and Reference Enthalpy Scheme for the Pure Component
                     * should be equal as it would be for Mixtures as well. Hence using the same feature check logic here
                     * If ReferenceEnthalpy is set to UserEnthalpy2 or UDB, then PD tool version < 1.1 should continue
                     * Else do the below changes to convert the generated LiqEnthalpy Corr from selected unit into
                     * the component library unit
                     */
                    if (tDMFileInfo.getInstance().IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.ENTHALPYREFERENCE))
                    {
                        bool isSuccess = true;
                        string strHLTempUnit = "K", strHLPropUnit = "kJ/kg-mol";
                        // isSuccess is passed by value, so a failure inside the conversion is read
                        // from isLiqEnthConverted. The zeros a failed regression returns are not
                        // copied below.
                        liqEnthCorrData = ConvertLiqEnthalpyCorrData(libraryNode, nmpTemp, nbpTemp, strHLTempUnit, strHLPropUnit, isSuccess);

                        // Copies the five fitted coefficients into tDepHLiqData only if the fit
                        // succeeded. The copy stays in memory until SaveLiqEnthCorrData writes it.
                        for (int index = 0; isLiqEnthConverted && index < 5; index++)
                        {
                            tDepHLiqData[index] = liqEnthCorrData[index];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported only on the console; retVal is returned as it stands.
                System.Console.WriteLine(e.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Writes tDepHLiqData, as left by EvaluatePersistEnthalpyIntegrationConst and perhaps
        /// ConvertLiqEnthalpyCorrData, into the NormalBoiling enthalpy slot under LIBPATH and
        /// DATABANK. Only the alias comes from cmpInfo, and tDepHLiqData must already have been set
        /// by an evaluation.
        /// </summary>
        public void SaveLiqEnthCorrData(componentInfoCollection cmpInfo)
        {
            LMDataAccess lmDataAccess = LMDataAccess._instance;
            string strCompAliasName = cmpInfo.compInfo[0].aliasName[0];
            lmDataAccess.setPureCompData(strLibPath, strDataBank, "PURECOMP", ENTH_PROP_ID,
                                            strCompAliasName, tDepHLiqData, (int)TDMConstants.PropDependency.NormalBoiling);
        }

        /// <summary>
        /// Fill dummy data to empty correlation in case of failure
        /// </summary>
        public void FillDataToEmpty(componentInfoCollection cmpInfo)
        {
            // Blanks both the Zero and the NormalBoiling enthalpy correlations when the last
            // evaluation lacked input data, left both constants at 0 or did not converge. Before
            // any evaluation the availability flag is false, so a call then always blanks them.
            LMDataAccess lmDataAccess = LMDataAccess._instance;
            string strCompAliasName = cmpInfo.compInfo[0].aliasName[0];

            // WR#5028069:Fill enthalpy shceme data when it is not available
            if (!isEnthalpyLiqVap_LatHeatAvailable || isIntegConstantZero || !converged)
            {
                // The blank correlation has equation 0 and no coefficients, so
                // GetCoeffDataFromTempData returns an empty array for it on a later run.
                TempDepCompData tData = new TempDepCompData();
                tData.EQNNUM = 0;
                tData.MAXTEMP = 0;
                tData.MINTEMP = 0;
                tData.NUMCOEFFS = 0;
                tData.PROPUNIT = 0;
                tData.TEMPUNIT = (int)TempDepCompData.TEMPERATURECODES.K;
                lmDataAccess.setPureCompData(strLibPath, strDataBank, "PURECOMP", ENTH_PROP_ID, 
                                                strCompAliasName, tData, (int)TDMConstants.PropDependency.Zero);
                lmDataAccess.setPureCompData(strLibPath, strDataBank, "PURECOMP", ENTH_PROP_ID, 
                                                strCompAliasName, tData, (int)TDMConstants.PropDependency.NormalBoiling);
            }
        }

        /// <summary>
        /// Regresses a 5-parameter liquid enthalpy correlation (equation 1) over tm to tb through a
        /// temporary regression case. It also rewrites the range, coefficient count, equation and
        /// log basis of tDepHLiqData, but not its coefficients. Returns five zeros on failure and
        /// then clears isLiqEnthConverted; the bool parameter is by value and does not report back.
        /// </summary>
        public double[] ConvertLiqEnthalpyCorrData(LibraryNode libraryNode, double tm,
                double tb, string strHLTempUnit, string strHLPropUnit, bool isLiqEnthDataApplicable)
        {
            double[] liqEnthCorrData = new double[5];
            // Set true up front and cleared only by the catch;
            // EvaluatePersistEnthalpyIntegrationConst checks it after the call to decide whether
            // to copy the coefficients.
            isLiqEnthConverted = true;
            TdmUtils tdmUtils = new TdmUtils();
            LMDataAccess lmDataAccess = LMDataAccess._instance;
            double[] allPureCompData = lmDataAccess.GetAllPropertyData();
            int caseId = 0;
            try
            {
                // CommitTempLibFileChanges runs before both libraries are released, while
                // LMDataAccess still holds them.
                if (lmDataAccess != null)
                {
                    // WR#: 5029724 : Save all the data before the switching the client
                    tdmUtils.CommitTempLibFileChanges(libraryNode, lmDataAccess);
                    if (lmDataAccess != null)
                    {
                        lmDataAccess.releaseLib();
                        lmDataAccess.releaseMasterLib();
                    }
                }

                // WR DVPTDM00005660 : instead of gmf use tool to get the liq enthalpy corr with 5 cp param
                try
                {
                    // A second release through instance(), in the opposite order. A failure here
                    // is shown to the user and the method carries on.
                    if (LMDataAccess.instance() != null)
                    {
                        LMDataAccess.instance().releaseMasterLib();
                        LMDataAccess.instance().releaseLib();
                    }
                }
                catch (Exception pex)
                {
                    MessageBox.Show(pex.StackTrace);
                }
                // From here the setup mirrors GetVapPressureCorrData: reconnect, register a local
                // library, open the first primary native library and create a uniquely named
                // temporary case.
                RGDataAccess.getInstance().ReconnectLib();
                if (strRegLibname.ToUpper().Equals("LOCALLIBRARY"))
                    tdmUtils.RegisterLibrary(strLibPath, strRegLibname);
                RGDataAccess rgAccess = RGDataAccess.getInstance();
                LibraryInfo libraryInfo = LibraryInfo.GetInstance();
                LibraryNode[] allNodes = libraryInfo.GetAllLibraries();
                LibraryNode tempLibNode;
                int numLibs = allNodes.Length;
                bool isPrimLibOpened = false;
                for (int index = 0; index < numLibs; index++)
                {
                    tempLibNode = allNodes[index];
                    if ((LibraryNode.TYPE)tempLibNode.Type == LibraryNode.TYPE.LIB_NATIVE)
                    {
                        if (!isPrimLibOpened)
                        {
                            string strPath = tempLibNode.Path;
                            string strPathTemp = strPath.Substring(0, strPath.LastIndexOf("\\"));
                            if (tempLibNode.Primary)
                            {
                                rgAccess.OpenLibrary(tempLibNode.LibName, strPathTemp);
                                isPrimLibOpened = true;
                            }
                        }
                    }
                }
                int[] caseIds;
                string[] caseNames;
                rgAccess.getAllCaseIdName(out caseIds, out caseNames);
                string caseName = "PropPred_tmp";
                string strCaseName = caseName;
                string strDataSet = "dataset";
                string strCalcOption = "calcopt";
                string strCalcScen = "scenario";
                int tempCnt = 0;
                if (caseIds != null && caseIds.Length > 0)
                {
                    bool isCaseFound = false; ;
                    while (!isCaseFound)
                    {
                        isCaseFound = true;
                        foreach (string cName in caseNames)
                        {
                            if (caseName.Equals(cName))
                            {
                                isCaseFound = false;
                                tempCnt++;
                                caseName = strCaseName + tempCnt.ToString();
                                break;
                            }
                        }
                    }
                }
                caseId = rgAccess.addNewCase(caseName);
                ArrayList compList = new ArrayList();
                compList.Add(strCompAliasName);
                rgAccess.SetBankList(caseId, (int)TDMConstants.LibBankType._PURECOMP, new string[] { strRegLibname + ":" + strDataBank });
                rgAccess.addComponents(caseId, compList);
                int dataSet = rgAccess.AddNewDataSet(caseId, strDataSet);
                rgAccess.addDataSetComponents(caseId, dataSet, compList);
                // The dataset carries normal-boiling and latent-heat dependencies. Unlike the
                // vapor-pressure case, its rows are generated from a column description rather
                // than supplied.
                short[] correlations = new short[] { (short)TDMConstants.PropDependency.NormalBoiling,
                                                    (short)TDMConstants.TempDepData._LATENT_HEAT };
                int dataSetType = RGUtil.getInstance().getDataTypeEnum("TDepProp");
                rgAccess.setDataSetUpInfo(caseId, dataSet, dataSetType, (int)TDMConstants.DATA_MODE._MIXED, null, null, correlations);
                // Two grid columns: Vary, marked fixed with the integer setting 200 and reference
                // values tm and tb, and Output. GenerateData then builds the rows from this
                // description.
                bool[] isFixedPt = { true, false };
                int[] intFixedData = { 200, 0 };
                string[] sCols = { "Vary", "Output" };
                bool[] isCalcData = new bool[]
                {
                    false,false
                };
                double[] colVals = new double[2];
                double[] refVals = new double[] { tm, 0.0 };
                double[] refDpVals = new double[] { tb, 0.0 };
                string[] colUnits = { "K", "kJ/kg-mole" };

                // Now update data grid with data
                bool reCalc = false;
                rgAccess.UpdateDataGridColInfoArr(caseId, dataSet, sCols, isFixedPt, refVals, refDpVals, isCalcData, colVals, intFixedData, colUnits);
                rgAccess.GenerateData(caseId, dataSet, reCalc);
                int calcOption = rgAccess.addCalcOption(caseId, strCalcOption);
                // Settings passed as given: iteration limit -1, print level 50, nitr 6 and
                // tolerance 0.01. The correlation is equation 1 in the caller's units, which
                // EvaluatePersistEnthalpyIntegrationConst supplies as K and kJ/kg-mol.
                int max_number_iteration = -1;
                int print_level = 50;
                int nitr = 6;
                double ftol = 1.0e-2;                
                rgAccess.SetBasicDetails(caseId, calcOption, (short)TDMConstants.BasisDG.MOLE, max_number_iteration, print_level, nitr, ftol);
                rgAccess.SetCorrelation(caseId, calcOption, (int)TDMConstants.TempDepData._LATENT_HEAT, 1, -1,
                                            strHLTempUnit, strHLPropUnit);
                ArrayList basicDetails = rgAccess.GetBasicDetails(caseId, calcOption);
                int calcScen = rgAccess.addNewCalcScen(caseId, strCalcScen);
                rgAccess.SetCalcOptions(caseId, strCalcScen, calcOption);
                rgAccess.addDataSetScen(caseId, strCalcScen, dataSet);

                // GetParamsAttrs
                ArrayList paramAttrs = new ArrayList();
                RGScenarioParam rgParam;
                // Five parameters, C1 to C5, matching the five slots of liqEnthCorrData.
                for (int m = 0; m < 5; m++)
                {
                    rgParam = new RGScenarioParam();
                    rgParam.ParamNm = "C" + (m + 1).ToString();
                    paramAttrs.Add(rgParam);
                }
                rgAccess.SetParamsAttrs(caseId, calcScen, paramAttrs);
                paramAttrs = rgAccess.GetParamsAttrs(caseId, calcScen);

                rgAccess.RunRegress(caseId, calcScen, out string results);
                // Once the run returns, and before the parameters are read, tDepHLiqData is set to
                // equation 1 with five coefficients over tm to tb and no log basis.
                tDepHLiqData.EQNNUM = 1;
                tDepHLiqData.MINTEMP = tm;
                tDepHLiqData.MAXTEMP = tb;
                tDepHLiqData.NUMCOEFFS = 5;

                // WR: 5034149: Always create liq enthalpy with NONE logbasis. Log basis will be set based on unit selection from UI
                tDepHLiqData.LOGBASIS = (long)TDMConstants.LogBasis.NONE;
                ArrayList rgAttrs = rgAccess.GetParamsAttrs(caseId, calcScen);
                for (int k = 0; k < rgAttrs.Count; k++)
                {
                    RGScenarioParam rgParam1 = (RGScenarioParam)rgAttrs[k];
                    // Values are copied in order; more than five would overrun the array and end
                    // up in the catch.
                    liqEnthCorrData[k] = rgParam1.ParamValue;
                }
                // Deleted here on success; after an exception the catch below deletes it.
                rgAccess.delCase(caseId);
            }
            catch (Exception e)
            {
                // Leaves five zeros or a partial copy, and isLiqEnthConverted false tells the
                // caller not to use them. The temporary case is deleted if one was created.
                isLiqEnthDataApplicable = false;
                isLiqEnthConverted = false;
                System.Console.WriteLine(e.StackTrace);
                DeleteTemporaryCase(caseId);
            }
            finally
            {
                // Always unregisters a local library and disconnects the regression access,
                // whether or not the fit ran.
                if (strRegLibname.ToUpper().Equals("LOCALLIBRARY"))
                    tdmUtils.UnregisterLibrary(strLibPath, strRegLibname);
                RGDataAccess.getInstance().DisconnectLib();
            }

            return liqEnthCorrData;
        }

        /// <summary>
        /// Liquid-enthalpy correlation of the component evaluated last; null until
        /// EvaluatePersistEnthalpyIntegrationConst has read one.
        /// </summary>
        private TempDepCompData tDepHLiqData;
        /// <summary>
        /// Outcome of the last ConvertLiqEnthalpyCorrData call.
        /// </summary>
        private bool isLiqEnthConverted = false;

        /// <summary>
        /// Deletes the temporary regression case left by a failed step, if one was made.
        /// </summary>
        private static void DeleteTemporaryCase(int caseId)
        {
            // caseId is still 0 when the failure came before addNewCase, and then there is nothing
            // to delete. A failed delete is only logged, so the caller's catch completes and its
            // finally still runs.
            if (caseId <= 0)
                return;
            try
            {
                RGDataAccess.getInstance().delCase(caseId);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// This method gets the coefficient corrleations from TempDepCompData object
        /// </summary>
        /// <param name="tDepData">contains coefficient corrleations and related information</param>
        /// <returns>corrleation coefficients</returns>
        private double[] GetCoeffDataFromTempData(TempDepCompData tDepData)
        {
            // Returns a new array, so changing the result leaves the correlation object alone. An
            // entry with equation 0 or no coefficients yields an empty array, which callers read
            // as no data. Example: NUMCOEFFS 3 copies elements 0, 1 and 2.
            double[] coeffValues = new double[0];
            if (tDepData.EQNNUM > 0 && tDepData.NUMCOEFFS > 0)
            {
                coeffValues = new double[tDepData.NUMCOEFFS];
                for (int i = 0; i < tDepData.NUMCOEFFS; i++)
                {
                    coeffValues[i] = tDepData[i];
                }
            }

            return coeffValues;
        }

        /// <summary>
        /// This method sets the data in Equation Solver from TempDepCompData object
        /// </summary>
        /// <param name="tempDepCorr">temperature dependency type</param>
        /// <param name="tMin">minimum temperature</param>
        /// <param name="tMax">maximum temperature</param>
        /// <param name="tDepData">contains coefficient corrleations</param>
        private void SetUpEqnSolverData(long tempDepCorr, out double tMin, out double tMax, TempDepCompData tDepData)
        {
            // es is one shared solver, so each call overwrites the previous unit and category
            // settings; it has to run just before the matching correlation is evaluated. The
            // stored range comes back through tMin and tMax.
            es.PROPUNIT = (int)tDepData.PROPUNIT;
            es.TEMPDEPCORR = tempDepCorr;
            es.TEMPUNIT = (int)tDepData.TEMPUNIT;
            tMin = tDepData.MINTEMP;
            tMax = tDepData.MAXTEMP;
        }

        /// <summary>
        /// Outcome flags of the last EvaluatePersistEnthalpyIntegrationConst run, read by
        /// FillDataToEmpty; all three start false.
        /// </summary>
        private bool isEnthalpyLiqVap_LatHeatAvailable = false;
        private bool isIntegConstantZero = false;
        private bool converged = false;
        /// <summary>
        /// One solver shared by SetUpEqnSolverData and every evaluation in
        /// EvaluatePersistEnthalpyIntegrationConst.
        /// </summary>
        private EquationSolver es = new EquationSolver(false);

        #endregion
    }
}
