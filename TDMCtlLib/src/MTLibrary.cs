namespace TDMCtlLib
{
	/// <summary>What happened to a library or pair during the session: 1 added, 3 removed.</summary>
	public enum libStatus
	{
		ADDED = 1,
		REMOVED = 3
	}

	/// <summary>A library the session added or removed, as the thermo GUI's auditor records it.</summary>
	public class MTLibrary
	{
		public MTLibrary(string libName, int status)
		{
			LIBNAME = libName;
			STATUS = status;
		}

		public string LIBNAME;
		public int STATUS;
	}
}
