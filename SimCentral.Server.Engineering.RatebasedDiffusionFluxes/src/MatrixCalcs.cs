using System;
using System.Globalization;

namespace SimCentral.Server.Engineering.RatebasedDiffusionFluxes
{
  /// <summary>
  /// Dense matrix operations over double[,] for the flux calculation. Every result goes into a
  /// destination array that the caller allocates; a destination may also be one of the sources.
  /// </summary>
  public static class MatrixCalcs
  {
    /// <summary>A3 = A1 + A2, element by element over the size of A1.</summary>
    public static void M_Add(double[,] A1, double[,] A2, double[,] A3)
    {
      for (int i = 0; i < A1.GetLength(0); ++i)
      {
        for (int j = 0; j < A1.GetLength(1); ++j)
          A3[i, j] = A1[i, j] + A2[i, j];
      }
    }

    /// <summary>A3 = A1 - A2, element by element over the size of A1.</summary>
    public static void M_Sub(double[,] A1, double[,] A2, double[,] A3)
    {
      for (int i = 0; i < A1.GetLength(0); ++i)
      {
        for (int j = 0; j < A1.GetLength(1); ++j)
          A3[i, j] = A1[i, j] - A2[i, j];
      }
    }

    /// <summary>
    /// A3 = A1 * A2. The inner dimension is the column count of A1, so a longer A2 contributes
    /// only its first rows (the reduced n-1 system times the full difference vector).
    /// </summary>
    public static void M_Multi(double[,] A1, double[,] A2, double[,] A3)
    {
      int rows = A1.GetLength(0);
      int inner = A1.GetLength(1);
      int cols = A2.GetLength(1);
      double[,] result = new double[rows, cols];
      for (int i = 0; i < rows; ++i)
      {
        for (int j = 0; j < cols; ++j)
        {
          double sum = 0.0;
          for (int k = 0; k < inner; ++k)
            sum += A1[i, k] * A2[k, j];
          result[i, j] = sum;
        }
      }
      Array.Copy(result, A3, result.Length);
    }

    /// <summary>Dst = ScalarNumber * Src.</summary>
    public static void M_ScalarProduct(double[,] Src, double ScalarNumber, double[,] Dst)
    {
      for (int i = 0; i < Src.GetLength(0); ++i)
      {
        for (int j = 0; j < Src.GetLength(1); ++j)
          Dst[i, j] = ScalarNumber * Src[i, j];
      }
    }

    /// <summary>
    /// Dst = Src^-1 by Gauss-Jordan elimination with partial pivoting. Src is left unchanged.
    /// A pivot smaller in size than Tol means the matrix is singular, which is reported as an
    /// ArithmeticException.
    /// </summary>
    public static void M_Invert(double[,] Src, double[,] Dst, double Tol)
    {
      int n = Src.GetLength(0);
      double[,] a = (double[,]) Src.Clone();
      double[,] inv = new double[n, n];
      for (int i = 0; i < n; ++i)
        inv[i, i] = 1.0;
      for (int col = 0; col < n; ++col)
      {
        int pivot = col;
        for (int row = col + 1; row < n; ++row)
        {
          if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
            pivot = row;
        }
        if (Math.Abs(a[pivot, col]) < Tol)
          throw new ArithmeticException(string.Format(CultureInfo.InvariantCulture, "Matrix is singular: pivot {0:G4} in column {1} is below the tolerance {2:G4}", a[pivot, col], col + 1, Tol));
        for (int j = 0; j < n; ++j)
        {
          double t = a[col, j];
          a[col, j] = a[pivot, j];
          a[pivot, j] = t;
          t = inv[col, j];
          inv[col, j] = inv[pivot, j];
          inv[pivot, j] = t;
        }
        double p = a[col, col];
        for (int j = 0; j < n; ++j)
        {
          a[col, j] /= p;
          inv[col, j] /= p;
        }
        for (int row = 0; row < n; ++row)
        {
          double f = a[row, col];
          if (row == col || f == 0.0)
            continue;
          for (int j = 0; j < n; ++j)
          {
            a[row, j] -= f * a[col, j];
            inv[row, j] -= f * inv[col, j];
          }
        }
      }
      Array.Copy(inv, Dst, inv.Length);
    }
  }
}
