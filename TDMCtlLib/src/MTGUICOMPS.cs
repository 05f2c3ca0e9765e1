using System;
using System.Collections;

namespace TDMCtlLib
{
	/// <summary>
	/// What the simulator's thermo GUI (MTG) hands TDM when it starts it in a method or local
	/// library context: the libraries, components and binary pairs in use, the context and
	/// whether the bank is a unary one. TDM records the pairs it changes in BINARIES.
	/// </summary>
	public class MTGCompAuditor
	{
		public ArrayList LIBRARIES = new ArrayList();
		public ArrayList BINARIES = new ArrayList();
		public ArrayList MTGUICOMPS = new ArrayList();
		public int CONTEXT;
		public bool UNARY;
	}

	/// <summary>
	/// The auditor as the main form keeps it, with the filters that narrow a bank's component
	/// lists to the components the thermo GUI uses.
	/// </summary>
	public class MTGUICOMPS : MTGCompAuditor
	{
		/// <summary>Where the components come from and go to: user (UR) or existing (ER) libraries.</summary>
		public static class MTG_CONTEXT
		{
			public const int UR_UR = 1;
			public const int UR_ER = 2;
			public const int ER_UR = 3;
		}

		/// <summary>The components of the bank that the thermo GUI uses.</summary>
		public void filterMTGUIComps(string libPath, string bankName, ArrayList names, ArrayList ialias, ArrayList calias,
			ArrayList compType, ArrayList compId, out ArrayList fNames, out ArrayList fIalias, out ArrayList fCalias,
			out ArrayList fCompType, out ArrayList fCompId)
		{
			Filter(c => InMTG(libPath, bankName, c), names, ialias, calias, compType, compId,
				out fNames, out fIalias, out fCalias, out fCompType, out fCompId);
		}

		/// <summary>For a binary bank: the components that are in a pair the thermo GUI uses.</summary>
		public void filetMTGUIBinaries(string libPath, string bankName, ArrayList names, ArrayList ialias, ArrayList calias,
			ArrayList compType, ArrayList compId, out ArrayList fNames, out ArrayList fIalias, out ArrayList fCalias,
			out ArrayList fCompType, out ArrayList fCompId)
		{
			Filter(c => InMTG(null, null, c), names, ialias, calias, compType, compId,
				out fNames, out fIalias, out fCalias, out fCompType, out fCompId);
		}

		private bool InMTG(string libPath, string bankName, string name)
		{
			foreach (object o in MTGUICOMPS)
			{
				MTComponent c = o as MTComponent;
				if (c == null)
				{
					if (string.Equals(Convert.ToString(o), name, StringComparison.OrdinalIgnoreCase))
						return true;
					continue;
				}
				if (string.Equals(c.NAME, name, StringComparison.OrdinalIgnoreCase)
					&& (bankName == null || c.DBANK == null || string.Equals(c.DBANK, bankName, StringComparison.OrdinalIgnoreCase))
					&& (libPath == null || c.LIB == null || string.Equals(System.IO.Path.GetFileName(c.LIB), System.IO.Path.GetFileName(libPath), StringComparison.OrdinalIgnoreCase)))
					return true;
			}
			return false;
		}

		private static void Filter(Func<string, bool> keep, ArrayList names, ArrayList ialias, ArrayList calias,
			ArrayList compType, ArrayList compId, out ArrayList fNames, out ArrayList fIalias, out ArrayList fCalias,
			out ArrayList fCompType, out ArrayList fCompId)
		{
			fNames = new ArrayList(); fIalias = new ArrayList(); fCalias = new ArrayList();
			fCompType = new ArrayList(); fCompId = new ArrayList();
			for (int i = 0; i < names.Count; i++)
			{
				if (!keep(Convert.ToString(names[i])) && !keep(Convert.ToString(ialias[i])))
					continue;
				fNames.Add(names[i]); fIalias.Add(ialias[i]); fCalias.Add(calias[i]);
				fCompType.Add(compType[i]); fCompId.Add(compId[i]);
			}
		}
	}

	/// <summary>A component the thermo GUI uses: its name, databank and library.</summary>
	public class MTComponent
	{
		public MTComponent(string name, string dbank, string lib)
		{
			NAME = name;
			DBANK = dbank;
			LIB = lib;
		}

		public string NAME;
		public string DBANK;
		public string LIB;
	}

	/// <summary>A binary pair that TDM added or changed for the thermo GUI.</summary>
	public class MTCompPair
	{
		public string COMPI, COMPJ, ALIASI, ALAISJ, LIB, DBANK, DBTYPE;
		public int STATUS;
	}
}
