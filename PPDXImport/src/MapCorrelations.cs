using System.Linq;
using TDMAccess;

namespace PPDXImport
{
    partial class ExportComponents
    {
        /// <summary>
        /// Maps PPDX correlations (T in the function's temperature unit, ln the natural logarithm)
        /// onto the library's temperature-dependent equations, numbered as the library's DIPPR
        /// import numbers them (DipprInfo): 1 the polynomial (DIPPR 100), 15 the Watson form (106),
        /// 16 the Rackett form (105), 17 the Aly-Lee enthalpy (107 integrated), 19 (102), 20 the
        /// extended Kirchhoff form (101), 46 (104). A function that reduces to none of them is
        /// reported and skipped.
        /// </summary>
        static class MapCorrelations
        {
            const int EQN_POLYNOMIAL = 1, EQN_WATSON = 15, EQN_RACKETT = 16, EQN_ALYLEE_ENTHALPY = 17, EQN_DIPPR102 = 19, EQN_KIRCHHOFF = 20, EQN_DIPPR104 = 46;
            const double NULL_VALUE = -1.5e+35;

            /// <summary>Y = C1 + C2 T + C3 T^2 + ..., as the polynomial.</summary>
            internal static void MapPolynomialEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_POLYNOMIAL, e_logBasis.NONE, data.coeffs.ToArray());
            }

            /// <summary>The enthalpy of a polynomial heat capacity: 0 + C1 T + C2 T^2/2 + C3 T^3/3 + ...</summary>
            internal static void MapIntegratedPolynomialEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                WriteIntegratedPolynomial(component, bankName, PPDXpropName, propertyInfo, data, data.coeffs.Count);
            }

            /// <summary>ln Y = C1 + C2/(T + C3); the extended Kirchhoff form when C3 is 0.</summary>
            internal static void MapAntoineEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                if (data.Coeff(2) != 0)
                    NotMapped(PPDXpropName, propertyInfo, data, "has a temperature shift C3");
                else
                    Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_KIRCHHOFF, e_logBasis.LN, data.Coeff(0), data.Coeff(1), 0, 0, 0);
            }

            /// <summary>
            /// ln Y = C1 + C2/(T + C3) + C4 T + C5 ln T + C6 T^C7; the extended Kirchhoff form
            /// when C3 is 0 and the C4 and C6 terms make one power of T.
            /// </summary>
            internal static void MapExtAntoineEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                double c4 = data.Coeff(3), c6 = data.Coeff(5), c7 = data.Coeff(6);
                if (data.Coeff(2) != 0 || (c4 != 0 && c6 != 0 && c7 != 1))
                    NotMapped(PPDXpropName, propertyInfo, data, "has a temperature shift C3 or two power terms");
                else
                    Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_KIRCHHOFF, e_logBasis.LN,
                        data.Coeff(0), data.Coeff(1), data.Coeff(4), c4 + c6, c6 == 0 ? 1 : c7);
            }

            /// <summary>
            /// Y = C1 ((1 - T/Tc)/(1 - C2/Tc))^(C3 + C4 (1 - T/Tc)), the value C1 at C2, with the
            /// component's critical temperature Tc; as the Watson form A (1 - Tr)^(B + C Tr).
            /// </summary>
            internal static void MapWatsonEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                FixedPropertyData tcData = component.FindProperty(bankName, "TC");
                double? tc = null, t1;
                if (tcData != null)
                    Uom.Convert(tcData.value, out tc, "Temperature", tcData.uom, tcData.sourceLine);
                Uom.Convert(data.Coeff(1), out t1, "Temperature", data.tempUom, data.tempUomLine);
                if (tc == null || tc <= t1)
                {
                    NotMapped(PPDXpropName, propertyInfo, data, "needs the component's critical temperature TC above C2");
                    return;
                }
                double tau1 = 1 - (double)t1 / (double)tc;
                double a = data.Coeff(0) / System.Math.Pow(tau1, data.Coeff(2) + data.Coeff(3) * tau1);
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_WATSON, e_logBasis.NONE,
                    a, data.Coeff(2) + data.Coeff(3), -data.Coeff(3), 0, 0);
            }

            /// <summary>ln(Y/Pc) = (Tc/T)(C1 t + C2 t^1.5 + C3 t^3 + C4 t^6), t = 1 - T/Tc: no library equation has this form.</summary>
            internal static void MapWagnerEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                NotMapped(PPDXpropName, propertyInfo, data, "has the Wagner form");
            }

            /// <summary>Y = C1 T^0.5/(1 + C2/T), as the DIPPR 102 form A T^B/(1 + C/T + D/T^2).</summary>
            internal static void MapSutherlandEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_DIPPR102, e_logBasis.NONE, data.Coeff(0), 0.5, data.Coeff(1), 0);
            }

            /// <summary>ln Y = C1 + C2/T + C3 ln T, as the extended Kirchhoff form.</summary>
            internal static void MapKirchhoffEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_KIRCHHOFF, e_logBasis.LN, data.Coeff(0), data.Coeff(1), data.Coeff(2), 0, 0);
            }

            /// <summary>ln Y = C1 + C2/T + C3 ln T + C4 T^C5, the extended Kirchhoff form.</summary>
            internal static void MapExtendedKirchhoffEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_KIRCHHOFF, e_logBasis.LN,
                    data.Coeff(0), data.Coeff(1), data.Coeff(2), data.Coeff(3), data.Coeff(4));
            }

            /// <summary>Y = C1/C2^(1 + (1 - T/C3)^C4), the Rackett form; the exponent C4 is Rackett's 2/7 when 0.</summary>
            internal static void MapRackettEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_RACKETT, e_logBasis.NONE,
                    data.Coeff(0), data.Coeff(1), data.Coeff(2), data.Coeff(3) == 0 ? 2.0 / 7 : data.Coeff(3));
            }

            /// <summary>Cp = C1 + C2 T + C3 T^2 + C4 T^3 + C5 T^4 (DIPPR 100), as the polynomial.</summary>
            internal static void MapLiquidHeatCapacity1Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_POLYNOMIAL, e_logBasis.NONE,
                    Enumerable.Range(0, 5).Select(data.Coeff).ToArray());
            }

            /// <summary>
            /// Cp = C1^2/t + C2 - 2 C1 C3 t - C1 C4 t^2 - C3^2 t^3/3 - C3 C4 t^4/2 - C4^2 t^5/5,
            /// t = 1 - T/Tc (DIPPR 114): no library equation has this form.
            /// </summary>
            internal static void MapLiquidHeatCapacity2Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                NotMapped(PPDXpropName, propertyInfo, data, "has the DIPPR 114 form");
            }

            /// <summary>Y = C1 + C2/T + C3/T^3 + C4/T^8 + C5/T^9 (DIPPR 104).</summary>
            internal static void MapDippr4Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_DIPPR104, e_logBasis.NONE,
                    Enumerable.Range(0, 5).Select(data.Coeff).ToArray());
            }

            /// <summary>Y = C1/C2^(1 + (1 - T/C3)^C4) (DIPPR 105), the Rackett form.</summary>
            internal static void MapDippr5Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, propertyInfo.uomClass, EQN_RACKETT, e_logBasis.NONE,
                    Enumerable.Range(0, 4).Select(data.Coeff).ToArray());
            }

            /// <summary>The enthalpy of the CPL1 heat capacity: 0 + C1 T + C2 T^2/2 + ... + C5 T^5/5.</summary>
            internal static void MapIntegratedLiquidHeatCapacity1Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                WriteIntegratedPolynomial(component, bankName, PPDXpropName, propertyInfo, data, 5);
            }

            /// <summary>The enthalpy of the CPL2 (DIPPR 114) heat capacity: no library equation has this form.</summary>
            internal static void MapIntegratedLiquidHeatCapacity2Equation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                NotMapped(PPDXpropName, propertyInfo, data, "integrates to the DIPPR 114 enthalpy");
            }

            /// <summary>
            /// The enthalpy of the Aly-Lee heat capacity Cp = C1 + C2 [(C3/T)/sinh(C3/T)]^2 +
            /// C4 [(C5/T)/cosh(C5/T)]^2, as the Aly-Lee enthalpy 0, C1 ... C5.
            /// </summary>
            internal static void MapIntegratedAlyleeEquation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, "IntegratedCp", EQN_ALYLEE_ENTHALPY, e_logBasis.NONE,
                    new[] { 0.0 }.Concat(Enumerable.Range(0, 5).Select(data.Coeff)).ToArray());
            }

            static void WriteIntegratedPolynomial(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data, int count)
            {
                Write(component, bankName, PPDXpropName, propertyInfo, data, "IntegratedCp", EQN_POLYNOMIAL, e_logBasis.NONE,
                    new[] { 0.0 }.Concat(Enumerable.Range(0, count).Select(i => data.Coeff(i) / (i + 1))).ToArray());
            }

            /// <summary>
            /// Writes the correlation as the property's temperature-dependent data (its correlation
            /// index is the property code), in the function's units; the property unit is looked up
            /// in uomClass, IntegratedCp for an enthalpy integrated from a heat capacity. Bounds stay
            /// in the function's temperature unit, which the data names.
            /// </summary>
            static void Write(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data,
                string uomClass, int eqnNum, e_logBasis logBasis, params double[] coeffs)
            {
                int tempUnit = Uom.GetTempUnitCode(data.tempUom, data.tempUomLine);
                int propUnit = Uom.GetPropUnitCode(uomClass, data.propUom, data.propUomLine, propertyInfo.propName, out Uom.Basis basis);
                if (tempUnit == 0 || propUnit == 0)
                    return;

                TempDepCompData tempDep = new TempDepCompData();
                tempDep.EQNNUM = eqnNum;
                tempDep.TEMPUNIT = tempUnit;
                tempDep.PROPUNIT = propUnit;
                tempDep.LOGBASIS = (long)logBasis;
                tempDep.MOLEWTBASIS = (long)basis;
                tempDep.MINTEMP = data.lowerBound ?? NULL_VALUE;
                tempDep.MAXTEMP = data.upperBound ?? NULL_VALUE;
                tempDep.NUMCOEFFS = coeffs.Length;
                for (int i = 0; i < coeffs.Length; i++)
                    tempDep[i] = coeffs[i];
                Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP,
                    component.SsiAliasNames[0], tempDep, (int)propertyInfo.propCode);

                Utilities.PrintBankData("{0,-22}  {1,-10}  {2,-15}  eqn {3} ({4}, {5}): {6}", Globals.componentHeader, PPDXpropName, propertyInfo.propName,
                    eqnNum, data.propUom, data.tempUom, string.Join(" ", coeffs.Select(c => c.ToString("G6"))));
            }

            static void NotMapped(string PPDXpropName, FixedPropertyInfo propertyInfo, CorrelationData data, string reason)
            {
                Utilities.PrintLine("*** Warning - property {0} ({1}, line {2}) skipped because the {3} function {4}, which no SimCentral correlation takes",
                    PPDXpropName, propertyInfo.propName, data.sourceLine, data.correlation, reason);
            }
        }
    }
}
