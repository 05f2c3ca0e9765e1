/*
 * Gathers tabular correlation data for components from the input's PURE-COMP-DATA section. Scan
 * passes the nested section of each FUNCTION statement to GetCorrelationData, which reads keyword
 * statements through GetCorrelationParameter and bounds through ConvertBound. Complete tabular
 * entries for components already in Globals.componentList are stored on that component, and their
 * set IDs and recognized property keys go to the global lists. Unrecognized keys are collected and
 * reported once at the end.
 */
using System.Collections.Generic;

namespace PPDXImport
{
    internal class ScanCorrelations
    {
        internal static void Scan()
        {
            // A sorted set reports each unrecognized key once, in sorted order, however many
            // components use it.
            var unrecognizedCorrelations = new SortedSet<string>();
            Utilities.PrintLine("\t  Correlation Data:");
            var sectionCorrelData = InputFile.FindSection("PURE-COMP-DATA");
            if (sectionCorrelData != null)
            {
                // FindStatements returns null rather than an empty list when there is no FUNCTION
                // statement, hence the check.
                var stmtCorrelData = sectionCorrelData.FindStatements("FUNCTION");
                if (stmtCorrelData != null)
                {
                    foreach (Statement s in stmtCorrelData)
                    {
                        GetCorrelationData(s.GetSection(), unrecognizedCorrelations);
                    }
                }
            }
            Utilities.PrintUnrecognizedWarning(unrecognizedCorrelations, "the following correlated property is not recognized by the PPDX import utility",
                                                                         "the following correlated properties are not recognized by the PPDX import utility");
        }

        private static void GetCorrelationData(Section section, SortedSet<string> unrecognizedCorrelations)
        {
            // isOk is only ever cleared by GetCorrelationParameter, so after the six calls below
            // it is false if any one of them failed.
            bool isOk = true;
            List<double> coeffs = new List<double>();

            string component    = GetCorrelationParameter(section, "COMPONENT", 1, ref isOk).Text;
            // PROPERTY and UNIT must each have exactly three tokens: the keyword, then either the
            // property name and transform, or the property unit and temperature unit.
            string property     = GetCorrelationParameter(section, "PROPERTY", 1, 3, ref isOk).Text;
            string transform    = GetCorrelationParameter(section, "PROPERTY", 2, 3, ref isOk).Text;
            string correlation  = GetCorrelationParameter(section, "NAME", 1, ref isOk).Text;
            Token token;
            token               = GetCorrelationParameter(section, "UNIT", 1, 3, ref isOk);
            string propUom      = token.Text;
            int    propUomLine  = token.Line;
            token               = GetCorrelationParameter(section, "UNIT", 2, 3, ref isOk);
            string tempUom      = token.Text;
            int    tempUomLine  = token.Line;
            if (!isOk)
            {
                return;  //ignore incomplete correlation data
            }

            if (transform != "T")
            {
                return; //ignore non-tabular correlations
            }

            // Token 5 of the FUNCTION statement is the set ID, which is BASE when that token is
            // absent or $.
            string setID         = section.FirstStatement().GetTokenValue(5, "BASE");
            setID                = Utilities.FixSetID(setID);

            string phase        = GetCorrelationParameter(section, "PHASE", 1, ref isOk).Text;
            Token  lower        = GetCorrelationParameter(section, "LOWER-BOUND", 1, ref isOk);
            Token  upper        = GetCorrelationParameter(section, "UPPER-BOUND", 1, ref isOk);
            double? lowerBound  = ConvertBound(lower, tempUom, tempUomLine);
            double? upperBound  = ConvertBound(upper, tempUom, tempUomLine);

            Statement stmtCoeffs = section.FindStatement("COEFFICIENTS");
            if (stmtCoeffs == null)
            {
                return;
            }

            // Coefficients start after the keyword. A $ or a token that converts to no value is
            // stored as 0.0, so the list keeps one entry per token.
            for (int i = 1; i < stmtCoeffs.Tokens.Count; i++) 
            {
                coeffs.Add(stmtCoeffs.GetTokenValue(i, 0.0));
            }

            property = Utilities.UpcaseString(property);
            correlation = Utilities.UpcaseString(correlation);
            phase = Utilities.UpcaseString(phase);
            tempUom = Utilities.UpcaseString(tempUom);
            propUom = Utilities.UpcaseString(propUom);

            // Correlations for components not already listed are dropped without a message.
            if (Globals.componentList.ContainsKey(component))
            {
                CorrelationData cData = new CorrelationData();
                cData.sourceLine = section.FirstStatement().Line;
                cData.property = property;
                // For SFTN the phase is cleared, so an entry with phase L gets the key SFTN rather
                // than SFTN-L.
                if (property.ToUpper() == "SFTN")
                {
                    phase = "";
                }
                cData.phase = phase;
                cData.setID = setID;
                cData.correlation = correlation;
                cData.propUom = propUom;
                cData.propUomLine = propUomLine;
                cData.tempUom = tempUom;
                cData.tempUomLine = tempUomLine;
                cData.lowerBound = lowerBound;
                cData.upperBound = upperBound;
                cData.coeffs = coeffs;
                // The key is the property alone for a blank phase and property-phase otherwise;
                // for example, X with phase V gives X-V.
                string uniqueProp = string.IsNullOrWhiteSpace(phase) ? property: property + "-" + phase;
                if (CorrelationInfo.validProps.ContainsKey(uniqueProp))
                {
                    Globals.componentPropertyList.Add(uniqueProp);
                }
                else
                {
                    unrecognizedCorrelations.Add(uniqueProp);
                }

                // The entry is stored and its set ID recorded even when its key is unrecognized.
                Globals.componentBankList.Add(setID);
                Globals.componentList[component].CorrelatedProps.Add(cData);
            }
        }

        private static Token GetCorrelationParameter(Section section, string keyword, int token, ref bool status)
        {
            return GetCorrelationParameter(section, keyword, token, 0, ref status);
        }

        private static Token GetCorrelationParameter(Section section, string keyword, int token, int size, ref bool status)
        {
            var stmt = section.FindStatement(keyword);
            if (stmt == null)
            {
                status = false;
                return new Token("", 0, 0);
            }

            if ((size > 0) && (stmt.Tokens.Count != size))
            {
                status = false;
                return new Token("", 0, 0);
            }

            if (stmt.GetTokenValue(token, "") == "")
            {
                status = false;
                return new Token("", 0, 0);
            }

            return stmt.Tokens[token];
        }

        /// <summary>
        /// Returns null for blank bound text, which includes the empty token given for a missing
        /// statement.
        /// </summary>
        private static double? ConvertBound(Token lower, string tempUom, int tempUomLine)
        {
            double? convertedValue = null;
            if (!string.IsNullOrWhiteSpace(lower.Text))
            {
                double? value = Utilities.ConvertToDouble(lower);
                Uom.Convert(value, out convertedValue, "Temperature", tempUom, tempUomLine);
                convertedValue = value;
            }
            return convertedValue;
        }
    }
}
