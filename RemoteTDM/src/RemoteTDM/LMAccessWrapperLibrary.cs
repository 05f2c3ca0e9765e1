/*
 * Implements the library-maintenance operations of LMAccessWrapper over LibraryStore objects. It
 * hands callers pointer types that really carry GCHandle values: Hold wraps a store, Held turns a
 * pointer back into it, and Release frees the handle. The current library (libMaintObj), the
 * primary library and a source library are held this way in fields. Most calls find their target
 * through Library: the current store when the path names it or is empty, else a store newly opened
 * by LibraryStore.Open. Reads return ArrayLists built with LINQ over banks and components; writes
 * go through SetData or setBinaryData, and features the store lacks throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using LMLibrary;
using static LMLibrary.LibraryStore;

namespace RemoteTDM
{
	/// <summary>
	/// The LMBelbeno members over the library store (stubs/LMLibrary), which stands in for the
	/// native LM library. A LibMaint or LibFile pointer is a handle to an open library of the
	/// store; closeFiles releases it. A component is named by its alias, and a bank type by its
	/// progID (PURECOMP when none is given). A component's data sits under the store's keys, as
	/// TDMAccess's LMDataAccess keeps it, so both read the same libraries.
	/// </summary>
	public partial class LMAccessWrapper
	{
		/// <summary>
		/// Default bank type whenever a progID is null or empty, and the fixed type for XML export
		/// and CMP files.
		/// </summary>
		private const string PURECOMP = "PURECOMP";
		/// <summary>
		/// Prefix of every NotSupportedException message below; each caller appends what is
		/// missing.
		/// </summary>
		private const string NOT_IN_STORE = "The library store does not hold ";

		/// <summary>
		/// Element symbols; IsValidFormula checks each symbol of a formula against this list.
		/// </summary>
		private static readonly string[] elements = ("H He Li Be B C N O F Ne Na Mg Al Si P S Cl Ar K Ca Sc Ti V Cr Mn Fe Co Ni Cu Zn " +
			"Ga Ge As Se Br Kr Rb Sr Y Zr Nb Mo Tc Ru Rh Pd Ag Cd In Sn Sb Te I Xe Cs Ba La Ce Pr Nd Pm Sm Eu Gd Tb Dy Ho Er Tm " +
			"Yb Lu Hf Ta W Re Os Ir Pt Au Hg Tl Pb Bi Po At Rn Fr Ra Ac Th Pa U Np Pu Am Cm Bk Cf Es Fm Md No Lr").Split(' ');

		/// <summary>The password the current library was opened with.</summary>
		private string openPassword = "";

		/*
		 * Constructor: read only version, no password.
		 */
		unsafe public LMAccessWrapper(string path, int accessMode)
		{
			// The mode is passed through unchanged, and getLibMaintObjectOfSrc opens for writing
			// on any nonzero value, so read-only holds only for accessMode 0. Because isGlobal is
			// true, the empty password becomes openPassword.
			libMaintObj = getLibMaintObjectOfSrc(path, "", 0, accessMode, true);
		}

		#region Handles and helpers

		private static unsafe LibMaint* Hold(LibraryStore lib)
		{
			// GCHandle.Alloc keeps the store reachable behind an IntPtr, which is cast to the
			// pointer type only to carry it and is never dereferenced. Each Hold needs one
			// Release, or the store stays reachable for the life of the process.
			return (LibMaint*)GCHandle.ToIntPtr(GCHandle.Alloc(lib));
		}

		private static unsafe LibraryStore Held(void* handle)
		{
			// Turns a null handle, such as one cleared by closeFiles, into an LMException rather
			// than a handle error.
			if (handle == null)
				throw new LMException("No library is open.");
			// The cast throws InvalidCastException if the handle's target is not a LibraryStore.
			return (LibraryStore)GCHandle.FromIntPtr((IntPtr)handle).Target;
		}

		private static unsafe void Release(void* handle)
		{
			// Null handles are skipped, so releasing a field that is already cleared does nothing.
			if (handle != null)
				GCHandle.FromIntPtr((IntPtr)handle).Free();
		}

		/// <summary>The current library.</summary>
		private unsafe LibraryStore Lib
		{
			// Every call through Lib throws LMException when no current library is open.
			get { return Held(libMaintObj); }
		}

		private static bool SamePath(string a, string b)
		{
			// Full paths are compared ignoring case, so relative and absolute forms of one file
			// match; e.g. lib.lb1, resolved from the folder C:\data, equals C:\DATA\LIB.LB1.
			return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
		}

		private unsafe bool IsCurrent(string path)
		{
			// A null or empty path means the current library; otherwise the path must name the
			// file the current store was opened from.
			return libMaintObj != null && (string.IsNullOrEmpty(path) || SamePath(Lib.FilePath, path));
		}

		/// <summary>
		/// The current library when it is this file (or no file is named), else the file opened
		/// with the password given, or the current library's.
		/// </summary>
		private LibraryStore Library(string path, bool forWriting, string password = null)
		{
			// A path naming the current file reuses that store, so writes land in the object other
			// calls already see. Any other path opens a new store that no handle holds, and a
			// password given here replaces the current one for that open.
			return IsCurrent(path) ? Lib : LibraryStore.Open(path, password ?? openPassword, forWriting);
		}

		private static string BankType(string progID)
		{
			// E.g. null or an empty string gives PURECOMP; any other text is used unchanged.
			return string.IsNullOrEmpty(progID) ? PURECOMP : progID;
		}

		/// <summary>Every component of a library with its bank, in the banks of one type or of all types.</summary>
		private static IEnumerable<KeyValuePair<string, Component>> Components(LibraryStore lib, string dbType)
		{
			// A null dbType walks every bank type the library lists; otherwise only that type.
			// Each component comes paired with its bank name, and banks and components are read
			// only as the result is enumerated.
			IEnumerable<string> types = dbType == null ? lib.GetLMBankTypeList().Cast<string>() : new[] { dbType };
			return types.SelectMany(t => lib.getDatabanks(t).Cast<string>()
				.SelectMany(b => lib.getComponents(t, b).Select(c => new KeyValuePair<string, Component>(b, c))));
		}

		private static string AliasOf(LibraryStore lib, string dbType, string dbName, int compId)
		{
			// Ids are matched within one bank only; the first component with the id wins.
			Component comp = lib.getComponents(dbType, dbName).FirstOrDefault(c => c.Id == compId);
			if (comp == null)
				throw new LMException("The bank " + dbName + " has no component with id " + compId + ".");
			return comp.Alias;
		}

		private static ArrayList Values(double[] values)
		{
			// A missing array gives an empty list rather than null.
			return values == null ? new ArrayList() : new ArrayList(values);
		}

		private static double Parse(string text)
		{
			// Null or empty text stands for a value not set and becomes Undef; other text is
			// parsed with the invariant culture, so a dot is the decimal separator whatever the
			// machine's locale.
			return string.IsNullOrEmpty(text) ? Undef : double.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>Copies a component and its data into a bank of another (or the same) library.</summary>
		private static bool CopyComponent(LibraryStore src, string dbType, string srcBank, string srcAlias, LibraryStore dst, string dstBank, string dstAlias)
		{
			Component comp = src.getComponent(dbType, srcBank, srcAlias);
			// A missing source component gives false, and nothing is written.
			if (comp == null)
				return false;
			// The target component is created only when absent, taking the source's name, CAS
			// number, id and formula under the new alias; an existing target keeps its own
			// identity and only receives the data.
			if (dst.getComponent(dbType, dstBank, dstAlias) == null
				&& !dst.addUserComponent(dstBank, dbType, dstAlias, comp.Name, comp.CasNo, comp.Id, comp.Formula))
				return false;
			foreach (DataItem item in comp.Data)
				dst.SetData(dbType, dstBank, dstAlias, item.Key, item.Values);
			return true;
		}

		/// <summary>Writes the flagged rows of data (first column) as the elements of the array under key.</summary>
		private bool UpdateRows(string path, string dbName, string dbType, string compName, string key, bool[] boolUpdate, string[,] data)
		{
			LibraryStore lib = Library(path, true);
			// A missing array starts empty. It grows to the row count, with the new slots set to
			// Undef, so unflagged rows beyond the old length read as not set. E.g. an old length
			// of 2 and 4 rows flagged F,T,F,T give [old0, row1, Undef, row3].
			double[] values = lib.GetData(dbType, dbName, compName, key) ?? new double[0];
			int old = values.Length;
			Array.Resize(ref values, Math.Max(old, data.GetLength(0)));
			for (int i = old; i < values.Length; i++)
				values[i] = Undef;
			// boolUpdate needs at least as many entries as data has rows, or indexing throws.
			for (int i = 0; i < data.GetLength(0); i++)
				if (boolUpdate[i])
					values[i] = Parse(data[i, 0]);
			// The whole array is written back, old values of unflagged rows included.
			lib.SetData(dbType, dbName, compName, key, values);
			return true;
		}

		#endregion

		#region Opening and closing

		/*
		 * Opens a library; isGlobal makes it this wrapper's current library.
		 */
		unsafe public LibMaint* getLibMaintObjectOfSrc(string path, string password, int passType,
		                                               int accessMode, [MarshalAs(UnmanagedType.U1)] bool isGlobal)
		{
			LibraryStore lib;
			try
			{
				// Any nonzero accessMode opens for writing. A failed open sets err before
				// rethrowing, so callers that catch can still read the reason; exceptions other
				// than LMException leave err as it was.
				lib = LibraryStore.Open(path, password, accessMode != 0);
				err = LibFile.openErrors.NO_ERROR;
			}
			catch (LMException)
			{
				err = LibFile.openErrors.OPEN_FAILED;
				throw;
			}
			// Only a global open updates the path, type and password fields; a non-global one just
			// returns a handle, which the caller frees through closeFiles.
			if (isGlobal)
			{
				filePath = path;
				libraryType = lib.LibraryType;
				openPassword = password;
			}
			// Every call returns a new handle over a new store; nothing is cached.
			return Hold(lib);
		}

		private unsafe bool setPrimaryLib(string path)
		{
			try
			{
				// The primary library is always opened read-only with an empty password. The old
				// handle is released only after the new open succeeds, so a failed open leaves the
				// previous primary library in place.
				LibraryStore lib = LibraryStore.Open(path, "", false);
				Release(primaryLibrary);
				primaryLibrary = (LibFile*)Hold(lib);
				return true;
			}
			catch (LMException)
			{
				return false;
			}
		}

		/// <summary>Writes an empty library; returns 0, or 1 when the file can't be written.</summary>
		private int createLib(string path, string type)
		{
			try
			{
				// Only I/O and access-rights failures become 1; any other exception propagates to
				// the caller.
				LibraryStore.Create(path);
				return 0;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return 1;
			}
		}

		/// <summary>The thermo servers (MTS, MFS, MTG) are native and never loaded here: nothing to release.</summary>
		private void ReleaseMT()
		{
		}

		unsafe public void closeFiles(LibMaint* libMaintObj, LibFile* libFileObj)
		{
			// Frees both handles, then clears a field only when it holds the same pointer, so
			// closing a library opened with isGlobal false leaves the current one in place. The
			// pointers passed in are dead after this call and must not be used or freed again.
			Release(libMaintObj);
			Release(libFileObj);
			if (libMaintObj == this.libMaintObj)
				this.libMaintObj = null;
			if (libFileObj == primaryLibrary)
				primaryLibrary = null;
		}

		unsafe public void closeFiles()
		{
			// Closes the current and primary pair first, and that call clears libMaintObj and
			// primaryLibrary itself; the source pair's fields are cleared here.
			closeFiles(libMaintObj, primaryLibrary);
			closeFiles(srcLibMaintObj, libFileObj);
			srcLibMaintObj = null;
			libFileObj = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setPassword(string password, int passType)
		{
			// openPassword changes only on success, so later opens of other files through Library
			// use the new password.
			bool set = Lib.setPassword(password, passType);
			if (set)
				openPassword = password;
			return set;
		}

		/// <summary>The protection level, and the password the library was opened with.</summary>
		public ArrayList getLibAccProtectionPwdDtls()
		{
			// Callers read by position: index 0 holds the level, index 1 the password.
			return new ArrayList { Lib.ProtectionLevel, openPassword };
		}

		#endregion

		#region Banks and components

		unsafe public ArrayList getDatabanks(LibMaint* tmpLibMaintObj, string dbType)
		{
			// Reads through any handle, not only the current library; a null handle throws
			// LMException.
			return Held(tmpLibMaintObj).getDatabanks(dbType);
		}

		public ArrayList getDatabanks(string dbType)
		{
			// Kept in databankArrList as well as returned, so that field holds the last list asked
			// for.
			databankArrList = Lib.getDatabanks(dbType);
			return databankArrList;
		}

		public ArrayList getPureCompDataBanksInPrimaryLib(string path, string dbType)
		{
			// An empty path reads the current library, like every lookup through Library.
			return Library(path, false).getDatabanks(dbType);
		}

		public short getBankFormat(string dbType, string dbName)
		{
			return Lib.getBankFormat(dbType, dbName);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddBank(string type, string name, short bankFormat)
		{
			return Lib.AddBank(type, name, bankFormat);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool DeleteBank(string type, string name)
		{
			return Lib.DeleteBank(type, name);
		}

		/// <summary>Attribute name to its type code and longest length, over the banks of the type.</summary>
		public Hashtable getBankTypeInfo(string dbType, string progID)
		{
			short keyCount;
			Hashtable info = new Hashtable();
			// Each entry maps an attribute key to {type code, length of the values array the store
			// returns for it}; a later attribute with the same key replaces an earlier one.
			foreach (DataItem attr in Lib.getBankTypeInfo(dbType, out keyCount))
				info[attr.Key] = new short[] { attr.Type, (short)attr.Values.Length };
			return info;
		}

		/// <summary>The aliases of a bank's components.</summary>
		public ArrayList getComponents(string dbType, string dbName, string progID, string pureID)
		{
			// The aliases keep the store's order and are copied into a new array.
			return new ArrayList(Lib.getComponents(dbType, dbName).Select(c => c.Alias).ToArray());
		}

		public ArrayList getComponents(string dbType, string dbName, string primaryFile,
		                               string progID, string pureID)
		{
			return new ArrayList(Library(primaryFile, false).getComponents(dbType, dbName).Select(c => c.Alias).ToArray());
		}

		public ArrayList getAllPureCompsFromPrimaryLib(string primaryFile, string pureID)
		{
			// Lists aliases from every bank of the pureID type in the primary file, with PURECOMP
			// used when pureID is empty.
			return getAllPureCompsInLib(primaryFile, true, BankType(pureID), pureID);
		}

		public ArrayList getAllPureCompsInLib(string libLocation, [MarshalAs(UnmanagedType.U1)] bool isPrimaryFile,
		                                      string dbType, string progID)
		{
			// A null dbType lists components of every bank type; an alias held in several banks
			// appears once per bank.
			return new ArrayList(Components(Library(libLocation, false), dbType).Select(c => c.Value.Alias).ToArray());
		}

		unsafe public ArrayList getAllPureCompIdList(LibMaint* tmpLibMaintObj, string dbType, string dbName)
		{
			// The ids are boxed as ints in the list.
			return new ArrayList(Held(tmpLibMaintObj).getComponents(dbType, dbName).Select(c => c.Id).ToArray());
		}

		/// <summary>Full name and alias of the component with this id.</summary>
		public ArrayList getCompName(string primaryFile, string compID)
		{
			// compID must be a decimal integer, or int.Parse throws FormatException. All bank
			// types are searched and the first match wins; no match gives an empty list.
			int id = int.Parse(compID, CultureInfo.InvariantCulture);
			Component comp = Components(Library(primaryFile, false), null).Select(c => c.Value).FirstOrDefault(c => c.Id == id);
			return comp == null ? new ArrayList() : new ArrayList { comp.Name, comp.Alias };
		}

		public int getCompID(string primaryFile, string name)
		{
			return Library(primaryFile, false).getCompID(name);
		}

		/// <summary>One more than the highest component id of the library.</summary>
		public int assignCompID()
		{
			// Ids are taken over all banks and types, and DefaultIfEmpty makes an empty library
			// give 1. E.g. ids 3, 7 and 12 give 13; gaps below the highest id are not reused.
			return Components(Lib, null).Select(c => c.Value.Id).DefaultIfEmpty(0).Max() + 1;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isComponentInLocalLib(int libId)
		{
			return Components(Lib, null).Any(c => c.Value.Id == libId);
		}

		/// <summary>The aliases in the bank of the components with these ids; they are added to compNameInLocalLib too.</summary>
		public ArrayList getComponentsFromLocalLib(string dbName, ArrayList compIdList,
		                                           ArrayList compNameInLocalLib, string pureID)
		{
			// ArrayList.Contains compares with Equals, so compIdList must hold boxed ints: a long
			// or string id never matches.
			ArrayList found = new ArrayList(Lib.getComponents(BankType(pureID), dbName)
				.Where(c => compIdList.Contains(c.Id)).Select(c => c.Alias).ToArray());
			// Found aliases are appended to the caller's list, which may already hold entries; a
			// null list skips this step.
			if (compNameInLocalLib != null)
				compNameInLocalLib.AddRange(found);
			return found;
		}

		public ArrayList getCompsFromSystemLib(string primaryFile, ArrayList compIdList, string pureID)
		{
			return new ArrayList(Components(Library(primaryFile, false), BankType(pureID))
				.Where(c => compIdList.Contains(c.Value.Id)).Select(c => c.Value.Alias).ToArray());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool addUserComponent(string targetLibName, string targetDBName, string DBType,
		                             string compName, string aliasName, int casNum,
		                             int idNum, string formulaName, string progID)
		{
			// The store takes its arguments in a different order: bank, type, alias, then full
			// name.
			return Library(targetLibName, true).addUserComponent(targetDBName, DBType, aliasName, compName, casNum, idNum, formulaName);
		}

		/// <summary>Copies a component with its data from a bank of the primary library.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool addComponent(string primaryLib, string sourceDBName, string targetLibName,
		                         string dBankName, string DBType, string compName, string progID,
		                         string pass, int passType)
		{
			// The primary library is opened anew, read-only and with no password; the target uses
			// pass, or the current password when pass is null. The alias is kept unchanged in the
			// target bank.
			return CopyComponent(LibraryStore.Open(primaryLib, "", false), DBType, sourceDBName, compName,
				Library(targetLibName, true, pass), dBankName, compName);
		}

		/// <summary>Adds the components with no data to a bank, those it lacks.</summary>
		public void createEmptyObject(string path, string dbName, string dbType, string[] compName)
		{
			// Each new component takes its id from the library's getCompID for the name, the alias
			// doubles as full name, and the CAS number is 0; components already in the bank are
			// left as they are.
			LibraryStore lib = Library(path, true);
			foreach (string name in compName)
				if (lib.getComponent(dbType, dbName, name) == null)
					lib.addUserComponent(dbName, dbType, name, name, 0, lib.getCompID(name), "");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Delete(string type, string name, string compKey)
		{
			return Lib.Delete(type, name, compKey);
		}

		public int getCompPhaseInfo(string dbankName, string dbType, string aliasName, string progID)
		{
			return Lib.getCompPhaseInfo(dbankName, dbType, aliasName);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setCompPhaseInfo(string dbankName, string dbType, string aliasName,
		                             string progID, int phaseId)
		{
			return Lib.setCompPhaseInfo(dbankName, dbType, aliasName, phaseId);
		}

		/// <summary>
		/// Copies the components' data from a bank of the library at path (or of this library when
		/// sameLib) into a bank of this library, under the target names: pure-component data with
		/// the component, and binary entries keyed only by the components.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool pushDataFromSourceIntoTarget(string path, string password, int passType,
		                                         int accessMode, string[] srcComps,
		                                         string[] targetComps, string srcBankName,
		                                         string banktype, string targetBankName,
		                                         [MarshalAs(UnmanagedType.U1)] bool sameLib)
		{
			// With sameLib set, path and password play no part and the current library is the
			// source; otherwise the source is opened read-only.
			LibraryStore src = sameLib ? Lib : Library(path, false, password);
			bool copied = true;
			// srcComps and targetComps pair by index, so targetComps must be at least as long. An
			// empty source bank skips every copy but still leaves the result true.
			for (int i = 0; i < srcComps.Length; i++)
				if (src.getComponents(banktype, srcBankName).Count > 0)
					copied &= CopyComponent(src, banktype, srcBankName, srcComps[i], Lib, targetBankName, targetComps[i]);

			short keyCount;
			List<DataItem> attrs = src.getBankTypeInfo(banktype, out keyCount);
			// A binary entry is copied only when every one of its key components is in srcComps
			// (matched ignoring case), and its keys are renamed by position. E.g. srcComps {A,B}
			// and targetComps {X,Y}: entry (B,A) becomes (Y,X), while entry (A,C) is skipped.
			foreach (string[] keys in src.getBinaryComponents(banktype, srcBankName))
			{
				int[] at = keys.Select(k => Array.FindIndex(srcComps, c => string.Equals(c, k, StringComparison.OrdinalIgnoreCase))).ToArray();
				if (at.Contains(-1))
					continue;
				string[] targetKeys = at.Select(k => targetComps[k]).ToArray();
				foreach (DataItem attr in attrs)
				{
					double[] values = src.getBinaryData(banktype, srcBankName, keys, attr.Key);
					// Each element is written on its own with its position and the total length,
					// with Undef as the empty value; a missing attribute array writes nothing.
					for (int j = 0; values != null && j < values.Length; j++)
						Lib.setBinaryData(banktype, targetBankName, targetKeys, attr.Key, attr.Type, j, values.Length, values[j], Undef);
				}
			}
			// Reflects only the component copies; the binary copy does not change it.
			return copied;
		}

		#endregion

		#region Pure component data

		/// <summary>The component's fixed-property array.</summary>
		public ArrayList getComponentData(string dbName, string compName, string progID)
		{
			// The fixed properties are one flat array under FIXED_KEY; a component without them
			// gives an empty list.
			return Values(Lib.GetData(BankType(progID), dbName, compName, FIXED_KEY));
		}

		public ArrayList getComponentData(string dbName, int compId, string progID)
		{
			// The id overloads resolve the alias in the same bank first, and an unknown id throws
			// LMException from AliasOf.
			return getComponentData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID);
		}

		/// <summary>Full name, alias, id, formula, CAS number and phase of the component.</summary>
		public ArrayList getBasicCompData(string dbName, string compName, string progID)
		{
			Component comp = Lib.getComponent(BankType(progID), dbName, compName);
			if (comp == null)
				throw new LMException("The bank " + dbName + " has no component " + compName + ".");
			// Callers read by position, so the order name, alias, id, formula, CAS number, phase
			// must stay.
			return new ArrayList { comp.Name, comp.Alias, comp.Id, comp.Formula, comp.CasNo, comp.Phase };
		}

		public ArrayList getBasicCompData(string dbName, int compId, string progID)
		{
			return getBasicCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID);
		}

		public ArrayList getTempDepCompData(string dbName, string compName, string progID, int corrIndx)
		{
			// Each correlation has its own key: the index is appended to TEMPDEP_KEY as text.
			return Values(Lib.GetData(BankType(progID), dbName, compName, TEMPDEP_KEY + corrIndx));
		}

		public ArrayList getTempDepCompData(string dbName, int compId, string progID, int CorrIndx)
		{
			return getTempDepCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID, CorrIndx);
		}

		/// <summary>The component's UNIFAC group rows.</summary>
		public ArrayList getUnifacCompData(string dbName, string compName, string progID)
		{
			double[] stored = Lib.GetData(BankType(progID), dbName, compName, UNIFAC_KEY);
			ArrayList rows = new ArrayList();
			// Stored as one flat array: element 0 is the row width, then the rows follow back to
			// back. E.g. [3, a,b,c, d,e,f] gives rows [a,b,c] and [d,e,f]; a shorter tail comes
			// back as a shorter last row.
			for (int i = 1; stored != null && i < stored.Length; i += (int)stored[0])
				rows.Add(stored.Skip(i).Take((int)stored[0]).ToArray());
			return rows;
		}

		public ArrayList getUnifacCompData(string dbName, int compId, string progID)
		{
			return getUnifacCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID);
		}

		public ArrayList getAlphaCompData(string dbName, string compName, string progID)
		{
			return Values(Lib.GetData(BankType(progID), dbName, compName, ALPHA_KEY));
		}

		public ArrayList getAlphaCompData(string dbName, int compId, string progID)
		{
			return getAlphaCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID);
		}

		public ArrayList getCostaldCompData(string dbName, string compName, string progID)
		{
			return Values(Lib.GetData(BankType(progID), dbName, compName, COSTALD_KEY));
		}

		public ArrayList getCostaldCompData(string dbName, int compId, string progID)
		{
			return getCostaldCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID);
		}

		public ArrayList getRackettCompData(string dbName, string compName, string progID, string pureID)
		{
			return Values(Lib.GetData(BankType(progID), dbName, compName, RACKETT_KEY));
		}

		public ArrayList getRackettCompData(string dbName, int compId, string progID, string pureID)
		{
			return getRackettCompData(dbName, AliasOf(Lib, BankType(progID), dbName, compId), progID, pureID);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setComponentData(string path, string dbName, string dbType, string compName,
		                             double[] data, string progID)
		{
			// The whole fixed array is replaced with data in the library path picks.
			Library(path, true).SetData(dbType, dbName, compName, FIXED_KEY, data);
			return true;
		}

		/// <summary>Sets fixed properties from the first strCount rows of data, each a property index and its value.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool setComponentData(string path, string dbName, string dbType, string compName,
		                             string strCount, string[,] data, string progID)
		{
			LibraryStore lib = Library(path, true);
			double[] values = lib.GetData(dbType, dbName, compName, FIXED_KEY) ?? new double[0];
			// strCount is parsed on every pass. Each row's first column is a property index, and
			// the array grows with Undef up to it. E.g. an array of length 3 and index 5 make
			// slots 3 and 4 Undef and slot 5 the parsed value.
			for (int i = 0; i < int.Parse(strCount, CultureInfo.InvariantCulture); i++)
			{
				int index = int.Parse(data[i, 0], CultureInfo.InvariantCulture);
				int old = values.Length;
				if (index >= old)
				{
					Array.Resize(ref values, index + 1);
					for (int k = old; k < values.Length; k++)
						values[k] = Undef;
				}
				values[index] = Parse(data[i, 1]);
			}
			lib.SetData(dbType, dbName, compName, FIXED_KEY, values);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setCostaldData(string path, string dbName, string dbType, string compName,
		                           bool[] boolUpdate, string[,] data)
		{
			// Costald, Rackett and Alpha data all update flagged rows through UpdateRows under
			// their own keys.
			return UpdateRows(path, dbName, dbType, compName, COSTALD_KEY, boolUpdate, data);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setRackettData(string path, string dbName, string dbType, string compName,
		                           bool[] boolUpdate, string[,] data)
		{
			return UpdateRows(path, dbName, dbType, compName, RACKETT_KEY, boolUpdate, data);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setAlphaData(string path, string dbName, string dbType, string compName,
		                         bool[] boolUpdate, string[,] data, string[] propertyName,
		                         string progID)
		{
			return UpdateRows(path, dbName, dbType, compName, ALPHA_KEY, boolUpdate, data);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool setTempDepData(string path, string dbName, string dbType, string compName,
		                           string[] data, string progID, int corrIndx)
		{
			// Every entry of data is parsed, with an empty one giving Undef, and the correlation's
			// array is replaced.
			Library(path, true).SetData(dbType, dbName, compName, TEMPDEP_KEY + corrIndx, data.Select(Parse).ToArray());
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool clearTempDepData(string path, string dbName, string dbType,
		                             string compName, string progID, int corrIndx)
		{
			// Passes null as the array to clear this correlation's data.
			Library(path, true).SetData(dbType, dbName, compName, TEMPDEP_KEY + corrIndx, null);
			return true;
		}

		/// <summary>Keeps the first grpCount rows of data, after the row width.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool setUnifacCompData(string path, string dbName, string dbType, string compName,
		                              string grpCount, string[,] data, string progID)
		{
			// The row width is data's column count, and grpCount rows are kept, so data needs at
			// least that many rows. The width is stored first, which getUnifacCompData uses to
			// split the rows again.
			int rows = int.Parse(grpCount, CultureInfo.InvariantCulture), width = data.GetLength(1);
			List<double> values = new List<double> { width };
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < width; j++)
					values.Add(Parse(data[i, j]));
			Library(path, true).SetData(dbType, dbName, compName, UNIFAC_KEY, values.ToArray());
			return true;
		}

		/// <summary>Adds the data the component lacks from the same component of the primary library.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool fillComponentData(string path, string dbName, string dbType,
		                                     string compName, string progID)
		{
			// A primary library must have been set by setPrimaryLib; without one nothing is
			// filled.
			if (primaryLibrary == null)
				return false;
			// Only PURECOMP banks of the primary library are searched, and the first alias match,
			// ignoring case, wins.
			Component source = Components(Held(primaryLibrary), PURECOMP).Select(c => c.Value)
				.FirstOrDefault(c => string.Equals(c.Alias, compName, StringComparison.OrdinalIgnoreCase));
			if (source == null)
				return false;
			LibraryStore lib = Library(path, true);
			// Only keys the target lacks are written; data already there is not overwritten.
			foreach (DataItem item in source.Data)
				if (lib.GetData(dbType, dbName, compName, item.Key) == null)
					lib.SetData(dbType, dbName, compName, item.Key, item.Values);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsValidFormula(string formula)
		{
			// Each match is a symbol (a capital letter, then an optional lowercase one) with an
			// optional count. Joined, the matches must give back the whole formula, so stray
			// characters fail, and each symbol must be in elements. E.g. H2O passes, Xx2 fails on
			// its symbol, and H2-O fails on the dash; null or empty fails.
			MatchCollection parts = Regex.Matches(formula ?? "", @"([A-Z][a-z]?)(\d*)");
			return parts.Count > 0 && string.Concat(parts.Cast<Match>().Select(m => m.Value)) == formula
				&& parts.Cast<Match>().All(m => elements.Contains(m.Groups[1].Value));
		}

		#endregion

		#region Binary data

		public ArrayList getBinaryComponents(string dbType, string dbName, string primaryFile,
		                                     string progID, string pureID)
		{
			// Reads the current library's binary entries of the bank.
			return Lib.getBinaryComponents(dbType, dbName);
		}

		/// <summary>
		/// The attribute arrays of the entry keyed by the first compSize components, integer
		/// attributes (type 0) as int[]; elements not set hold Undef.
		/// </summary>
		public ArrayList getBinaryData(string dbType, string dbName, string[] attrName,
		                               short[] attrType, short[] length, short[] keyLength,
		                               string compRef, string[] compName, int compSize)
		{
			ArrayList record = new ArrayList();
			// Only the first compSize names form the key, e.g. compSize 2 of {A,B,C} uses (A,B).
			string[] keys = compName.Take(compSize).ToArray();
			for (int i = 0; i < attrName.Length; i++)
			{
				// A missing attribute gives length[i] Undef values, so every attribute keeps its
				// slot; type 0 values are truncated to int, and the others stay double.
				double[] values = Lib.getBinaryData(dbType, dbName, keys, attrName[i]) ?? Enumerable.Repeat(Undef, length[i]).ToArray();
				record.Add(attrType[i] == 0 ? (object)values.Select(v => (int)v).ToArray() : values);
			}
			return record;
		}

		public void setBinaryData(string path, string dbName, string dbType,
		                          short[] keyLength, string[] compName, string attrName,
		                          int pos, int length, int d)
		{
			// The int overload passes type code 0 and the double overload passes 1, so the store
			// records how the value was written.
			Library(path, true).setBinaryData(dbType, dbName, compName, attrName, 0, pos, length, d, Undef);
		}

		public void setBinaryData(string path, string dbName, string dbType,
		                          short[] keyLength, string[] compName, string attrName,
		                          int pos, int length, double d)
		{
			Library(path, true).setBinaryData(dbType, dbName, compName, attrName, 1, pos, length, d, Undef);
		}

		public void setBinaryData(string path, string dbName, string dbType,
		                          short[] keyLength, string[] compName, string attrName, double d)
		{
			// The single-value forms write position 0 of a one-element array; overload resolution
			// picks the double or int version from the type of d.
			setBinaryData(path, dbName, dbType, keyLength, compName, attrName, 0, 1, d);
		}

		public void setBinaryData(string path, string dbName, string dbType,
		                          short[] keyLength, string[] compName, string attrName, int d)
		{
			setBinaryData(path, dbName, dbType, keyLength, compName, attrName, 0, 1, d);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool DeleteBinary(string type, string name, string[] compKey)
		{
			return Lib.DeleteBinary(type, name, compKey);
		}

		#endregion

		#region XML, CMP files and CAS numbers

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExportComponentToXML(string dbName, string compName, string outPath,
		                                 [MarshalAs(UnmanagedType.U1)] bool log)
		{
			// Always exports from the PURECOMP bank type.
			return Lib.ExportComponentToXML(PURECOMP, dbName, compName, outPath);
		}

		/// <summary>
		/// Adds an exported component to a bank of the target library; a CmpId gives it that id and
		/// a phaseId of 0 or more sets its phase. GetImportError tells why an import failed.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ImportComponentFromXML(string inpPath, string targetLibName, string targetDBName,
		                                   string progID, string pass, int passType, string CmpId,
		                                   int phaseId)
		{
			LibraryStore lib = Library(targetLibName, true, pass);
			// The import error is read whatever the outcome, so strImpErr is replaced on every
			// call.
			bool imported = lib.ImportComponentFromXML(inpPath, targetDBName, BankType(progID));
			strImpErr = lib.GetImportError();
			if (!imported)
				return false;
			// The imported component is taken to be the last one in the bank.
			Component comp = lib.getComponents(BankType(progID), targetDBName).Last();
			if (!string.IsNullOrEmpty(CmpId))
				comp.Id = int.Parse(CmpId, CultureInfo.InvariantCulture);
			// setCompPhaseInfo writes the library, the id set above with it.
			lib.setCompPhaseInfo(targetDBName, BankType(progID), comp.Alias, phaseId >= 0 ? phaseId : comp.Phase);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool CreateCMPFile(string libraryFilePath, string password,
		                          [MarshalAs(UnmanagedType.U1)] bool isPrimaryLibrary, string Dbname, string cmpFilePath)
		{
			// Opened read-only with the given password, or with the current one when it is null.
			return Library(libraryFilePath, false, password).CreateCMPFile(PURECOMP, Dbname, cmpFilePath);
		}

		public string GetAliasNameFromCMP(string cmpFilePath, string filterField,
		                                  ArrayList filterValueList)
		{
			// Static: reads the CMP file directly without opening any library.
			return LibraryStore.GetAliasNameFromCMP(cmpFilePath, filterField, filterValueList);
		}

		/// <summary>Id and alias (object[]) of each component with the CAS number.</summary>
		public ArrayList GetCompIdAliasFromCasn(string casNumber)
		{
			return Lib.GetCompIdAliasFromCasn(casNumber);
		}

		#endregion

		#region Native LM and thermo features the library store does not have

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool setLibBankKeyData(string dbName, int[] compId, ILMBankDef* defPC)
		{
			// This and every member below throws on each call, so callers must catch
			// NotSupportedException or avoid these features.
			throw new NotSupportedException(NOT_IN_STORE + "native bank definitions.");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool setLibBankKeyData(string dbName, string[] compName, ILMBankDef* defPC)
		{
			throw new NotSupportedException(NOT_IN_STORE + "native bank definitions.");
		}

		/// <summary>Nothing hands out a native bank definition here, so there is none to release.</summary>
		unsafe public void cleanUpResources(ILMBankDef* defPC)
		{
		}

		unsafe public Key* getKey(string[] comp, [MarshalAs(UnmanagedType.U1)] bool isAlias)
		{
			throw new NotSupportedException(NOT_IN_STORE + "native bank keys.");
		}

		public ArrayList getPropNameUoms(string strDbankType)
		{
			throw new NotSupportedException(NOT_IN_STORE + "property units.");
		}

		public string getSmilesData(string dbankName, string compName, string progID)
		{
			throw new NotSupportedException(NOT_IN_STORE + "SMILES strings.");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddStructBankLink(string type, string gipBankname, string structBankNameLink)
		{
			throw new NotSupportedException(NOT_IN_STORE + "structure bank links.");
		}

		public string GetStructBankLink(string type, string gipBankname)
		{
			throw new NotSupportedException(NOT_IN_STORE + "structure bank links.");
		}

		public ArrayList getUnifGIPGroupijDetails(string dbType, string dbName)
		{
			throw new NotSupportedException(NOT_IN_STORE + "UNIFAC group tables.");
		}

		public ArrayList getUnifSubGroupDetails(string dbType, string dbName)
		{
			throw new NotSupportedException(NOT_IN_STORE + "UNIFAC group tables.");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExportBankToXML(string dbType, string dbName, string outPath,
		                            [MarshalAs(UnmanagedType.U1)] bool log, [MarshalAs(UnmanagedType.U1)] bool isSplit)
		{
			throw new NotSupportedException(NOT_IN_STORE + "bank exports; it exports components.");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExportLibraryToXML(string outPath, [MarshalAs(UnmanagedType.U1)] bool log)
		{
			throw new NotSupportedException(NOT_IN_STORE + "library exports; it exports components.");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ImportDBankFromXML(string inpPath, string targetLibName, string progID,
		                               string pass, int passType)
		{
			throw new NotSupportedException(NOT_IN_STORE + "bank imports; it imports components.");
		}

		public void CreateSupportFiles()
		{
			throw new NotSupportedException(NOT_IN_STORE + "native support files.");
		}

		public string CallMTGUIPetroTab(string primFileRegName)
		{
			throw new NotSupportedException(NOT_IN_STORE + "petroleum components (native thermo GUI).");
		}

		public ArrayList GetPetroCompNameNBP()
		{
			throw new NotSupportedException(NOT_IN_STORE + "petroleum components (native thermo GUI).");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SavePetroDataIntoDB(string userLibPath, string password, string databank,
		                                string primLibPath, ArrayList petroNameList,
		                                ArrayList aliasNameList, ArrayList compNameList)
		{
			throw new NotSupportedException(NOT_IN_STORE + "petroleum components (native thermo GUI).");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ReleasePetroCase()
		{
			throw new NotSupportedException(NOT_IN_STORE + "petroleum components (native thermo GUI).");
		}

		#endregion
	}
}
