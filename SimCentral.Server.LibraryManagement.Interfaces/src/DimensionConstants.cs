/*
 * Name suffixes for the component sets; ComponentSets gathers all five for iteration, listing Ions
 * before Henry.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	public static class DimensionConstants
	{
		public const string CompListString = ".CompList";

		public const string SolidCompListString = ".Solids";

		public const string HenryCompListString = ".Henry";

		public const string IonCompListString = ".Ions";

		public const string SolventCompListString = ".Solvents";

		public static readonly string[] ComponentSets = { CompListString, SolidCompListString, IonCompListString, HenryCompListString, SolventCompListString };
	}
}
