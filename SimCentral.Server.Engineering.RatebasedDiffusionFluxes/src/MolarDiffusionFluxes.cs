/*
 * Computes multicomponent molar diffusion fluxes between a bulk and an interface composition for
 * one stage, and can write a text report of every intermediate result. CalcFluxes builds binary
 * diffusion coefficients from a vapor or a liquid correlation and converts them to binary mass
 * transfer coefficients. It then assembles a reduced (n-1)×(n-1) system matrix that uses the last
 * component as reference, inverts it, and optionally applies a high-flux correction built from a
 * truncated matrix exponential. The flux vector is that matrix times the bulk-minus-interface
 * composition difference. Results return through the ref parameters; when the report flag is set,
 * all intermediates go to GenerateReport, which writes one file per phase.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimCentral.Server.Engineering.RatebasedDiffusionFluxes
{
  /// <summary>
  /// Stateless: both methods are static and the class holds no fields.
  /// </summary>
  public class MolarDiffusionFluxes
  {
    /// <summary>
    /// Parameter names follow the report's labels. CalcFluxes passes the composition difference
    /// column as Mtx_dZ and its liquid infinite-dilution matrix as Dinf_mn. km holds J/dz for the
    /// first n-1 components only.
    /// </summary>
    private static void GenerateReport(double Stage, bool PhaseVapor, bool PhaseLiquid, double FlagHighFluxCorrection, int nr_comp, string[] LIBIDNames, double P, double T, double[] Z0, double[] ZI, double[] MWi, double[] lci, double[] NBPi, double[] muLi, double v, double[] J, double[] km, double[,] Mtx_dZ, double[,] Dinf_mn, double[,] D_mn, double[,] Mtx_k, double[,] Mtx_R, double[,] Mtx_K0, double[,] Mtx_K, double[,] Mtx_PHI, double[,] Mtx_Xi, string reportPath)
    {
      string sPhase = "Vapor";
      string sPhi = "V";
      // If neither phase flag is true, the labels stay "Vapor" and the file is written as the
      // vapor report.
      if (PhaseLiquid)
      {
        sPhase = "Liquid";
        sPhi = "L";
      }
      StringBuilder stringBuilder = new StringBuilder(1024);
      string str1 = "";
      string str2 = "";
      string[] strArray = new string[11];
      string str3 = "-------------------------------------------------------------------------------------";
      stringBuilder.AppendLine(str3);
      // Stage is rounded to a whole number, and the timestamp is only the local time of day.
      stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Stage {0} Diffusion Flux Report - " + sPhase + " Phase - {1}", Stage.ToString("0", CultureInfo.InvariantCulture), DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)));
      stringBuilder.AppendLine(str3);
      stringBuilder.Append("P  = ");
      stringBuilder.Append(P.ToString("0.000", CultureInfo.InvariantCulture));
      stringBuilder.AppendLine(" kPa");
      stringBuilder.Append('T');
      stringBuilder.Append(sPhi);
      stringBuilder.Append(" = ");
      stringBuilder.Append(T.ToString("0.000", CultureInfo.InvariantCulture));
      stringBuilder.AppendLine(" K");
      stringBuilder.AppendLine(str3);
      // str4 heads the full n×n tables with one 12-wide column per component name. str5 heads the
      // reduced tables with numbers 1..n-1, since the last component is the reference; for n=3 it
      // has columns "1" and "2".
      string str4 = str1 + " ".PadRight(12, ' ');
      string str5 = str2 + " ".PadRight(12, ' ');
      for (int index = 0; index <= nr_comp - 1; ++index)
      {
        str4 += LIBIDNames[index].PadRight(12, ' ');
        if (index < nr_comp - 1)
          str5 += string.Format(CultureInfo.InvariantCulture, "{0}", index + 1).PadRight(12, ' ');
      }
      strArray[0] = "Pure Component Data";
      stringBuilder.AppendLine(strArray[0]);
      stringBuilder.AppendLine(str3);
      for (int index1 = 0; index1 <= nr_comp - 1; ++index1)
      {
        string str6 = string.Format(CultureInfo.InvariantCulture, "{0}", index1 + 1).PadLeft(2, ' ');
        stringBuilder.Append(LIBIDNames[index1].PadRight(10, ' '));
        stringBuilder.Append("z0[");
        stringBuilder.Append(str6);
        stringBuilder.Append("] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", Z0[index1]).PadRight(10, ' '));
        stringBuilder.Append(" zI[");
        stringBuilder.Append(str6);
        stringBuilder.Append("] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", ZI[index1]).PadRight(10, ' '));
        stringBuilder.Append(" MW[");
        stringBuilder.Append(str6);
        stringBuilder.Append("] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", MWi[index1]).PadRight(10, ' '));
        stringBuilder.Append("kg/kmol" + "  NBP[" + str6 + "] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", NBPi[index1]).PadRight(10, ' '));
        stringBuilder.Append("K" + "  Lci[" + str6 + "] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", lci[index1]).PadRight(10, ' '));
        stringBuilder.Append("A" + "  muL[" + str6 + "] = ");
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", muLi[index1]).PadRight(10, ' '));
        stringBuilder.AppendLine("cP");
      }
      strArray[1] = "Binary Infinite Diffusion Coefficients Dinf[,] in [m2/s]";
      strArray[2] = "Binary Finite Diffusion Coefficients D[,] in [m2/s]";
      strArray[3] = "Binary Mass Transfer Coefficients k[,] in [m/s]";
      // The infinite-dilution table (index 1) exists only for the liquid correlation, so vapor
      // starts at index 2. When neither flag is set, all three tables print.
      int num1 = 1;
      if (PhaseVapor)
        num1 = 2;
      for (int index2 = num1; index2 <= 3; ++index2)
      {
        stringBuilder.AppendLine(str3);
        stringBuilder.AppendLine(strArray[index2]);
        stringBuilder.AppendLine(str3);
        stringBuilder.AppendLine(str4);
        for (int index3 = 0; index3 < nr_comp; ++index3)
        {
          stringBuilder.Append(LIBIDNames[index3].PadRight(12, ' '));
          for (int index4 = 0; index4 < nr_comp; ++index4)
          {
            double num2;
            switch (index2)
            {
              case 1:
                num2 = Dinf_mn[index3, index4];
                break;
              case 2:
                num2 = D_mn[index3, index4];
                break;
              case 3:
                num2 = Mtx_k[index3, index4];
                break;
              default:
                num2 = 0.0;
                break;
            }
            stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", num2).PadRight(12, ' '));
          }
          stringBuilder.AppendLine();
        }
      }
      strArray[4] = "System Matrix of Inverted Mass Transfer Coefficients R[,] in [s/m]";
      stringBuilder.AppendLine(str3);
      stringBuilder.AppendLine(strArray[4]);
      stringBuilder.AppendLine(str3);
      stringBuilder.AppendLine(str5);
      for (int index5 = 0; index5 < nr_comp - 1; ++index5)
      {
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0}", index5 + 1).PadRight(12, ' '));
        for (int index6 = 0; index6 < nr_comp - 1; ++index6)
        {
          double num3 = Mtx_R[index5, index6];
          stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", num3).PadRight(12, ' '));
        }
        stringBuilder.AppendLine();
      }
      // In low-flux mode the single K table reads Mtx_K0, because CalcFluxes copies the final K
      // into that array before calling.
      if (FlagHighFluxCorrection < 1.0)
      {
        strArray[5] = "System Matrix of Mass Transfer Coefficients K[,] in [m/s], K = 1 / R";
        stringBuilder.AppendLine(str3);
        stringBuilder.AppendLine(strArray[5]);
        stringBuilder.AppendLine(str3);
        stringBuilder.AppendLine(str5);
        for (int index7 = 0; index7 < nr_comp - 1; ++index7)
        {
          stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0}", index7 + 1).PadRight(12, ' '));
          for (int index8 = 0; index8 < nr_comp - 1; ++index8)
          {
            double num2 = Mtx_K0[index7, index8];
            stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", num2).PadRight(12, ' '));
          }
          stringBuilder.AppendLine();
        }
      }
      else
      {
        // High-flux mode prints Phi, Xi, K0 and the corrected K in that order, all as reduced
        // matrices.
        strArray[5] = "System Matrix of Mass Transfer Rate Factors Phi[,] in [-]";
        strArray[6] = "System Matrix of High Flux Correction Factors Xi[,] in [-], Xi = Phi / (exp(Phi) - I)";
        strArray[7] = "System Matrix of Low Flux Mass Transfer Coefficients K0[,] in [m/s], K0 = 1 / R";
        strArray[8] = "System Matrix of High Flux Mass Transfer Coefficients K[,] in [m/s], K = Xi * K0";
        for (int index9 = 5; index9 <= 8; ++index9)
        {
          stringBuilder.AppendLine(str3);
          stringBuilder.AppendLine(strArray[index9]);
          stringBuilder.AppendLine(str3);
          stringBuilder.AppendLine(str5);
          for (int index10 = 0; index10 < nr_comp - 1; ++index10)
          {
            stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0}", index10 + 1).PadRight(12, ' '));
            for (int index11 = 0; index11 < nr_comp - 1; ++index11)
            {
              double num2;
              switch (index9)
              {
                case 5:
                  num2 = Mtx_PHI[index10, index11];
                  break;
                case 6:
                  num2 = Mtx_Xi[index10, index11];
                  break;
                case 7:
                  num2 = Mtx_K0[index10, index11];
                  break;
                case 8:
                  num2 = Mtx_K[index10, index11];
                  break;
                default:
                  num2 = 0.0;
                  break;
              }
              stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", num2).PadRight(12, ' '));
            }
            stringBuilder.AppendLine();
          }
        }
      }
      strArray[9] = "Molar Diffusion Fluxes J[] in [kmol/m2-s], J[] = K[,] * dz[]";
      strArray[10] = "Backcalculated effective keff[] in [m/s], J[] = keff[] * dz[]";
      for (int index = 9; index <= 10; ++index)
      {
        stringBuilder.AppendLine(str3);
        stringBuilder.AppendLine(strArray[index]);
        stringBuilder.AppendLine(str3);
        // a is reset for each pass; both passes sum J/v over the first n-1 components, which the
        // last component's line needs.
        double a = 0.0;
        for (int index12 = 0; index12 < nr_comp - 1; ++index12)
        {
          switch (index)
          {
            case 9:
              stringBuilder.Append(LIBIDNames[index12].PadRight(12, ' '));
              StringUtilities.Append(stringBuilder, CultureInfo.InvariantCulture, string.Format("J[{0}] = ", index12 + 1));
              // The printed flux is J divided by v, while the J returned by CalcFluxes is not
              // divided.
              stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", J[index12] / v));
              break;
            case 10:
              stringBuilder.Append(LIBIDNames[index12].PadRight(12, ' '));
              StringUtilities.Append(stringBuilder, CultureInfo.InvariantCulture, string.Format("keff[{0}] = ", index12 + 1));
              stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", km[index12]));
              break;
          }
          stringBuilder.AppendLine();
          a += J[index12] / v;
        }
        switch (index)
        {
          case 9:
            // The last component's flux is printed as the negative sum of the others, so the
            // printed fluxes add to zero. For example, J/v values of 0.2 and -0.5 give 0.3 for the
            // third component.
            stringBuilder.Append(LIBIDNames[nr_comp - 1].PadRight(12, ' '));
            StringUtilities.Append(stringBuilder, CultureInfo.InvariantCulture, string.Format("J[{0}] = ", nr_comp));
            stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0:G4}", -a));
            // continue skips the keff line below; only case 10 breaks out of the switch and
            // reaches it.
            continue;
          case 10:
            break;
          default:
            continue;
        }
        stringBuilder.Append(LIBIDNames[nr_comp - 1].PadRight(12, ' '));
        StringUtilities.Append(stringBuilder, CultureInfo.InvariantCulture, string.Format("keff[{0}] = ", nr_comp));
        // -a·v is the negative sum of the raw J values; dividing it by the last component's z0−zI
        // keeps the same keff = J/dz rule used for the other components.
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0:G4}", -a * v / Mtx_dZ[nr_comp - 1, 0]));
        stringBuilder.AppendLine();
      }
      // The file name depends only on the phase, so each call replaces the previous report for
      // that phase, whichever stage wrote it.
      string path = Path.Combine(reportPath, PhaseLiquid ? "FluxesLiquid.txt" : "FluxesVapor.txt");
      try
      {
        File.WriteAllText(path, stringBuilder.ToString());
      }
      catch (Exception ex)
      {
        // A write failure is logged and swallowed, so the computed results already returned
        // through CalcFluxes stay valid.
        LogUtilities.LogError(ex, "Exception was raised while generating Ratebase FluxReport");
      }
    }

    /// <summary>
    /// Array arguments need at least nr_comp entries, K at least (n-1)×(n-1) and J at least n-1;
    /// J[nr_comp-1] is never written. FlagPhase below 1.1 selects vapor and 1.1 to 2.1 selects
    /// liquid; any other value runs neither correlation. FlagHighFluxCorrection ≥ 1 enables the
    /// correction, and FlagReport &gt; 0.99 writes the report.
    /// </summary>
    public static void CalcFluxes(double FlagReport, double Stage, double FlagPhase, int nr_comp, string[] LIBIDNames, double P, double T, double[] Z0, double[] ZI, double[] MWi, double[] lci, double[] NBPi, double[] muLi, double CoefD1, double CoefD2, double CoefD3, double CoefD4, double CoefD5, double CoefD6, double CoefD7, double CoefD8, double CoefMTC1, double CoefMTC2, double v, double[] Ni, double FlagHighFluxCorrection, double[] EF, double[] ERamp, ref double[,] K, ref double Davg, ref double Kavg, ref double[] J, string reportPath)
    {
      bool flag1 = FlagPhase < 1.1;
      bool flag2 = FlagPhase > 1.1 && FlagPhase < 2.1;
      bool flag3 = FlagReport > 0.99;
      // Here Mtx_dZ holds the liquid infinite-dilution coefficients, not composition differences.
      // numArray1 holds binary mass transfer coefficients and numArray2 holds binary diffusion
      // coefficients; their diagonals stay zero.
      double[,] Mtx_dZ = new double[nr_comp, nr_comp];
      double[,] numArray1 = new double[nr_comp, nr_comp];
      double[,] numArray2 = new double[nr_comp, nr_comp];
      // A1 (bulk Z0) and A2 (interface ZI) are n×1 columns for the matrix helpers. A1 also
      // supplies the mole fractions for the liquid interpolation and the system matrix.
      double[,] A1 = new double[nr_comp, 1];
      double[,] A2 = new double[nr_comp, 1];
      for (int index1 = 0; index1 <= nr_comp - 1; ++index1)
      {
        A1[index1, 0] = Z0[index1];
        A2[index1, 0] = ZI[index1];
      }
      if (FlagPhase < 1.1)
      {
        double num1 = 1.06036;
        double num2 = 0.1561;
        double num3 = 0.193;
        double num4 = 0.47635;
        double num5 = 1.03587;
        double num6 = 1.52996;
        double num7 = 1.76474;
        double num8 = 3.89411;
        for (int index2 = 0; index2 <= nr_comp - 1; ++index2)
        {
          for (int index3 = 0; index3 <= nr_comp - 1; ++index3)
          {
            if (index2 != index3)
            {
              double num9 = 1.0;
              // CoefD4 only switches this temperature-dependent correction on; otherwise the
              // divisor num9 stays 1.
              if (CoefD4 > 0.0)
              {
                double num10 = 1.15 * NBPi[index2];
                double num11 = 1.15 * NBPi[index3];
                double num12 = Math.Pow(num10 * num11, 0.5);
                // Reduced temperature is T over the geometric mean of 1.15×NBP. For NBPs of 300 K
                // and 400 K that mean is √(345·460) ≈ 398.4 K, so T = 398.4 K gives 1.
                double num13 = 1.0 / num12 * T;
                num9 = num1 / Math.Pow(num13, num2) + num3 / Math.Exp(num4 * num13) + num5 / Math.Exp(num6 * num13) + num7 / Math.Exp(num8 * num13);
              }
              // num14 = 2/(1/Mi + 1/Mj); for molar masses 18 and 46 this is 2/(0.0556+0.0217) ≈
              // 25.9.
              double num14 = 2.0 / (1.0 / MWi[index2] + 1.0 / MWi[index3]);
              double num15 = Math.Pow(num14, 0.5);
              double num16 = CoefD3 * lci[index2] + CoefD3 * lci[index3];
              // The factor 0.0001 scales the result to the m²/s shown in the report. Every term is
              // symmetric in the two components, so D[i,j] equals D[j,i].
              numArray2[index2, index3] = 0.0001 * (CoefD1 + CoefD2 / num15) * Math.Pow(T, CoefD5) / (P / 100.0 * num15 * Math.Pow(num16, 2.0) * num9);
            }
            else
              numArray2[index2, index2] = 0.0;
          }
        }
      }
      if (FlagPhase > 1.1 && FlagPhase < 2.1)
      {
        for (int index4 = 0; index4 <= nr_comp - 1; ++index4)
        {
          // num1 is the cube of the row component's lci; it sets the viscosity exponent and the
          // volume term below.
          double num1 = lci[index4] * lci[index4] * lci[index4];
          for (int index5 = 0; index5 <= nr_comp - 1; ++index5)
          {
            double num2 = 1.0;
            if (index4 != index5)
            {
              // Each window matches a narrow MW and NBP range of the column component. The MW
              // ranges do not overlap, so at most one factor replaces the default 1.
              bool flag6 = MWi[index5] > 18.00627236 && MWi[index5] < 18.02428764 && (NBPi[index5] > 372.963425 && NBPi[index5] < 373.336575);
              bool flag4 = MWi[index5] > 32.02613892 && MWi[index5] < 32.05818108 && (NBPi[index5] > 337.681075 && NBPi[index5] < 338.018925);
              bool flag5 = MWi[index5] > 46.04600548 && MWi[index5] < 46.09207452 && (NBPi[index5] > 351.26428 && NBPi[index5] < 351.61572);
              if (flag6)
                num2 = 2.26;
              if (flag4)
                num2 = 1.9;
              if (flag5)
                num2 = 1.5;
              double num3 = CoefD7 / num1 + CoefD8;
              // The row component contributes only its cubed lci. Temperature, the factor-scaled
              // molar mass and the viscosity (scaled by 1000) come from the column component, so
              // the matrix is not symmetric.
              double num4 = CoefD1 * Math.Pow(T, CoefD3) * Math.Pow(num2 * MWi[index5], CoefD2) * Math.Pow(1000.0 * muLi[index5], num3) * (Math.Pow(num1, CoefD5) + CoefD6);
              Mtx_dZ[index4, index5] = num4 * 0.0001;
            }
            else
              Mtx_dZ[index4, index4] = 0.0;
          }
        }
        // Each binary D is a composition-weighted geometric blend of the two infinite-dilution
        // values using bulk fractions. Equal fractions give exponents ½ and ½ (the geometric
        // mean); x_i = 1 and x_j = 0 give exponents 0 and 1, so D[i,j] = Dinf[j,i].
        for (int index6 = 0; index6 < nr_comp; ++index6)
        {
          for (int index7 = 0; index7 < nr_comp; ++index7)
          {
            if (index6 != index7)
              numArray2[index6, index7] = Math.Pow(Mtx_dZ[index6, index7], (1.0 + A1[index7, 0] - A1[index6, 0]) / 2.0) * Math.Pow(Mtx_dZ[index7, index6], (1.0 + A1[index6, 0] - A1[index7, 0]) / 2.0);
          }
        }
      }
      for (int index8 = 0; index8 < nr_comp; ++index8)
      {
        for (int index9 = 0; index9 < nr_comp; ++index9)
        {
          // ERamp blends the correlation with a bare EF: ERamp = 1 gives CoefMTC1·D^CoefMTC2·EF_i,
          // and ERamp = 0 gives k = EF_i. Both factors use the row index only.
          if (index8 != index9)
            numArray1[index8, index9] = CoefMTC1 * Math.Pow(numArray2[index8, index9], CoefMTC2) * EF[index8] * ERamp[index8] + EF[index8] * (1.0 - ERamp[index8]);
        }
      }
      double[,] A3_1 = new double[nr_comp, 1];
      // A2_1 becomes R, A1_2 Phi, Dst1 the low-flux K0 (high-flux mode), A1_1 the final K, A3_1
      // the composition difference and A3_2 the fluxes.
      double[,] Dst1 = new double[nr_comp - 1, nr_comp - 1];
      double[,] A1_1 = new double[nr_comp - 1, nr_comp - 1];
      double[,] A2_1 = new double[nr_comp - 1, nr_comp - 1];
      double[,] A3_2 = new double[nr_comp - 1, 1];
      double[,] A1_2 = new double[nr_comp - 1, nr_comp - 1];
      // Diagonal entries use the last component as reference: R_ii = z_i/k_in + Σ_{j≠i} z_j/k_ij.
      // The inner sum includes j = n-1, so the reference appears twice.
      for (int index10 = 0; index10 < nr_comp - 1; ++index10)
      {
        double num1 = 0.0;
        double num2 = 0.0;
        for (int index11 = 0; index11 < nr_comp; ++index11)
        {
          if (index10 != index11)
          {
            num1 += A1[index11, 0] / numArray1[index10, index11];
            // Phi has the same structure as R, with Ni·v taking the place of the mole fraction.
            num2 += Ni[index11] * v / numArray1[index10, index11];
          }
        }
        A2_1[index10, index10] = A1[index10, 0] / numArray1[index10, nr_comp - 1] + num1;
        A1_2[index10, index10] = Ni[index10] * v / numArray1[index10, nr_comp - 1] + num2;
      }
      for (int index12 = 0; index12 < nr_comp - 1; ++index12)
      {
        for (int index13 = 0; index13 < nr_comp - 1; ++index13)
        {
          if (index12 != index13)
          {
            // Off-diagonal R_ij = -z_i(1/k_ij − 1/k_in), and Phi likewise uses N_i; both vanish
            // when k_ij equals the reference coefficient k_in.
            A2_1[index12, index13] = -A1[index12, 0] * (1.0 / numArray1[index12, index13] - 1.0 / numArray1[index12, nr_comp - 1]);
            A1_2[index12, index13] = -Ni[index12] * (v / numArray1[index12, index13] - v / numArray1[index12, nr_comp - 1]);
          }
        }
      }
      // Low-flux mode writes R⁻¹ straight into the final K. High-flux mode keeps it in Dst1 as K0
      // for the correction below.
      if (FlagHighFluxCorrection < 1.0)
        MatrixCalcs.M_Invert(A2_1, A1_1, 1E-06);
      else
        MatrixCalcs.M_Invert(A2_1, Dst1, 1E-06);
      double[,] numArray3 = new double[nr_comp - 1, nr_comp - 1];
      if (FlagHighFluxCorrection >= 1.0)
      {
        double[,] A3_3 = new double[nr_comp - 1, nr_comp - 1];
        for (int index14 = 1; index14 <= nr_comp - 1; ++index14)
        {
          for (int index15 = 1; index15 <= nr_comp - 1; ++index15)
            A3_3[index14 - 1, index15 - 1] = 0.0;
          A3_3[index14 - 1, index14 - 1] = 1.0;
        }
        double[,] Src1 = new double[nr_comp - 1, nr_comp - 1];
        double[,] A3_4 = new double[nr_comp - 1, nr_comp - 1];
        double[,] A2_2 = new double[nr_comp - 1, nr_comp - 1];
        double[,] A3_5 = new double[nr_comp - 1, nr_comp - 1];
        double[,] Src2_1 = new double[nr_comp - 1, nr_comp - 1];
        MatrixCalcs.M_Multi(A1_2, A3_3, Src2_1);
        double ScalarNumber1 = 1.0;
        // Scaling by 1.0 serves as a copy; Src1 now holds I + Phi.
        MatrixCalcs.M_ScalarProduct(Src2_1, ScalarNumber1, A3_5);
        MatrixCalcs.M_Add(A3_3, A3_5, Src1);
        double[,] Src2_2 = new double[nr_comp - 1, nr_comp - 1];
        // Powers 2 through 6 are added with 1/k! weights, giving exp(Phi) truncated after Phi⁶/6!.
        // For index16 = 4 the inner loop gives 1/2/3/4 = 1/24.
        for (int index16 = 2; index16 <= 6; ++index16)
        {
          // Src2_1 is copied into Src2_2 first, so the next power is multiplied from a separate
          // source rather than its own destination.
          MatrixCalcs.M_ScalarProduct(Src2_1, 1.0, Src2_2);
          MatrixCalcs.M_Multi(Src2_2, A1_2, Src2_1);
          ScalarNumber1 = 1.0;
          for (int index17 = 2; index17 <= index16; ++index17)
            ScalarNumber1 /= index17;
          MatrixCalcs.M_ScalarProduct(Src2_1, ScalarNumber1, A3_5);
          MatrixCalcs.M_Add(Src1, A3_5, Src1);
        }
        // Xi = Phi·(exp(Phi) − I)⁻¹, inverted with a tighter tolerance than R.
        MatrixCalcs.M_Sub(Src1, A3_3, A3_4);
        MatrixCalcs.M_Invert(A3_4, A2_2, 1E-12);
        MatrixCalcs.M_Multi(A1_2, A2_2, numArray3);
        // The corrected K is formed as K0 times Xi, in that order.
        MatrixCalcs.M_Multi(Dst1, numArray3, A1_1);
      }
      // The driving force is bulk minus interface for all n components.
      MatrixCalcs.M_Sub(A1, A2, A3_1);
      MatrixCalcs.M_Multi(A1_1, A3_1, A3_2);
      double num17 = 0.0;
      double num18 = 0.0;
      // The averages cover only the n(n-1) off-diagonal entries; for n = 3 the divisor is 6.
      for (int index18 = 0; index18 < nr_comp; ++index18)
      {
        for (int index19 = 0; index19 < nr_comp; ++index19)
        {
          if (index18 != index19)
          {
            num17 += numArray1[index18, index19];
            num18 += numArray2[index18, index19];
          }
        }
      }
      Davg = num18 / (nr_comp * nr_comp - nr_comp);
      Kavg = num17 / (nr_comp * nr_comp - nr_comp);
      for (int index20 = 0; index20 < nr_comp - 1; ++index20)
      {
        for (int index21 = 0; index21 < nr_comp - 1; ++index21)
          K[index20, index21] = A1_1[index20, index21];
      }
      // keff_i = J_i/dz_i, so a zero difference yields infinity or NaN. The last entry stays 0,
      // and the report recomputes it from the flux balance.
      double[] numArray4 = new double[nr_comp];
      for (int index22 = 0; index22 < nr_comp - 1; ++index22)
      {
        J[index22] = A3_2[index22, 0];
        numArray4[index22] = J[index22] / A3_1[index22, 0];
      }
      if (!flag3)
        return;
      // In low-flux mode Dst1 was never filled, so K is copied there for the report's K table,
      // which reads that argument.
      if (FlagHighFluxCorrection < 1.0)
      {
        for (int index23 = 0; index23 < nr_comp - 1; ++index23)
        {
          for (int index24 = 0; index24 < nr_comp - 1; ++index24)
            Dst1[index23, index24] = A1_1[index23, index24];
        }
      }
      // By position, A3_1 becomes the report's Mtx_dZ, Mtx_dZ its Dinf_mn, A2_1 its R, Dst1 its
      // K0, A1_1 its K, A1_2 its Phi and numArray3 its Xi.
      GenerateReport(Stage, flag1, flag2, FlagHighFluxCorrection, nr_comp, LIBIDNames, P, T, Z0, ZI, MWi, lci, NBPi, muLi, v, J, numArray4, A3_1, Mtx_dZ, numArray2, numArray1, A2_1, Dst1, A1_1, A1_2, numArray3, reportPath);
    }
  }
}
