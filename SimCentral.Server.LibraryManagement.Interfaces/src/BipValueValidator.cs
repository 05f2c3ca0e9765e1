/*
 * Checks bip values against per-method rules found by reflection, and tells which methods have
 * their ij/ji parameter names swapped when a component pair is given in reverse order.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System;
	using System.Reflection;

	public static class BipValueValidator
	{
		#region [Validation methods]

		#region [WILSON Validation Methods]
		/// <summary>
		/// Convert.ToInt32 rounds to the nearest integer, so 1.4 passes as 1 and 2.6 fails as 3.
		/// </summary>
		private static bool WILSON_SIJ(double doubleValue)
		{
			int intValue = Convert.ToInt32(doubleValue);
			return intValue == 0 || intValue == 1 || intValue == 2;
		}
		#endregion // [WILSON Validation Methods]

		public static bool ValueIsValid(string methodName, string bip, double cellValue)
		{
			// The rule is a private static method named METHOD_BIP in upper case, e.g. "Wilson"
			// with "Sij" finds WILSON_SIJ.
			MethodInfo validationMethod = typeof(BipValueValidator).GetMethod((methodName + "_" + bip).ToUpperInvariant(), BindingFlags.NonPublic | BindingFlags.Static);
			// With no such method every value passes; otherwise the method's bool result decides.
			return (validationMethod == null) || (bool)validationMethod.Invoke(null, new object[] { cellValue });
		}

		#endregion // [Validation methods]

		/// <summary>
		/// True for every method except Henry, SRK, PR, HOCV, VLQMR and VISCQMR, compared ignoring
		/// case.
		/// </summary>
		public static bool RequiresUpdate(string methodName)
		{
			return (!methodName.Equals("Henry", StringComparison.OrdinalIgnoreCase) &&
				!methodName.Equals("SRK", StringComparison.OrdinalIgnoreCase) &&
				!methodName.Equals("PR", StringComparison.OrdinalIgnoreCase) &&
				!methodName.Equals("HOCV", StringComparison.OrdinalIgnoreCase) &&
				!methodName.Equals("VLQMR", StringComparison.OrdinalIgnoreCase) &&
				!methodName.Equals("VISCQMR", StringComparison.OrdinalIgnoreCase));
		}
	}
}
