namespace TDMCtlLib
{
	/// <summary>Where the editor runs: on its own, or for the simulator's thermo GUI (MTG), whose
	/// pair changes are audited.</summary>
	public enum XXDisplayContext { TDM = 0, MTG = 3, MTGAddUser = 4 }

	/// <summary>Formats of a binary bank: the original parameter set or the extended one.</summary>
	public enum XXBinaryFormat { Original = 0, Extended = 1 }

	/// <summary>Library types as LibraryNode.Type holds them.</summary>
	public enum TDMType { NDB = TDMAccess.LibraryNode.TYPE.LIB_NATIVE, USER = TDMAccess.LibraryNode.TYPE.LIB_USER }

	/// <summary>Access a library is opened with, as LibraryNode.UserAccess holds it.</summary>
	public enum XXUserAccess_LIB { ACCESS_READ = TDMAccess.LibraryNode.USERACCESS.PW_NONE }

	/// <summary>
	/// What a unit picker's UnitChanged reports (lVal): the values shown were converted to the
	/// new unit, or the new unit was chosen for the values as they stand (DISPUNIT_CHANGED).
	/// </summary>
	public enum ePropDisplayUnit { DISPUNIT_CONVERTED = 1, DISPUNIT_CHANGED = 2 }
}
