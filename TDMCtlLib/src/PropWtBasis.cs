namespace TDMCtlLib
{
	/// <summary>
	/// Selects how a property is weighted when converting basis.
	/// </summary>
	struct PropWtBasis
	{
		 //when true extensive property mode else intensive property mode
		public bool isExtensive;
		//when true property is in Numerator else in denominator and is used layer for WT%
		public bool isInNumerator;
	}
}
