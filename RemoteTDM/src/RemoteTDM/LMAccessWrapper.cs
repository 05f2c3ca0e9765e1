using System.Collections;
using System.Runtime.InteropServices;

namespace RemoteTDM
{
	/// <summary>
	/// Wraps up unmanaged code into a C# interface so that this can be used by remote apps
	/// </summary>
	public partial class LMAccessWrapper : System.MarshalByRefObject, LMBelbeno, System.IDisposable
	{
		
		/// <summary>
		/// These static pointers are shared by every wrapper in the AppDomain, while MFS belongs to
		/// each instance.
		/// </summary>
		static unsafe MTServer* MTS = null;   //8.0 libs have initial set to null here
		unsafe Modular_Flash.MFServer* MFS;
		static unsafe MTGUI* MTG = null;    //8.0 libs have initial set to null here
		
		static unsafe Modular_Thermo.Factory* mtFactory = null;    //8.0 libs have initial set to null here

		/*
		 * Native LMCPP (library) thermo link library.
		 */
		static unsafe HINSTANCE__* pMTLib = null;    //8.0 libs have initial set to null here
		
		/*
		* Native LMCPP (library) helper functions (Native GUI)
		*/
		static unsafe HINSTANCE__* pMTCppGUI = null;    //8.0 libs have initial set to null here
		
		//8.0: this is a unique tid value to LM Thread group. Primarily maintained for use by RT.
		static uint petroMTtid = 0;
		
		//17.1 TR: variable define to hold open Error string to be delivered
		//with import errors.
		private string strImpErr = null;
		
		private ArrayList regLibFiles;
		
		//Library Instances
		unsafe public LibFile* libFileObj;
		unsafe public LibMaint* libMaintObj;
		
		unsafe public LibMaint* srcLibMaintObj;
		unsafe public ILMBankDef* bankDefTxn;
		unsafe public LibFile* srcLibFileObj;

		unsafe public LibSearch* libSrch;
		
		//File Open Access Errors
		public LibFile.openErrors err;

		//UUID Kludge
		unsafe public _GUID *clsID;
		unsafe public char *lcstr;

		public string filePath;
		public ArrayList databankArrList;	// 09/1/2010 to store databank arraylist

		public int libraryType;				// 09/9/2010 to know the current lib type

		unsafe public LibFile* primaryLibrary;

		/*
		 * Factory method which can create am object of this class.
		 */
		public LMAccessWrapper creatWrapper() {
			LMAccessWrapper anObj = new LMAccessWrapper();
			return(anObj);
		}
		
		/*
		 * Factory method which can create an object of this class.
		 */
		public LMAccessWrapper creatWrapper(string path, string password, int passType, int accessMode)
		{
		    LMAccessWrapper anObj = new LMAccessWrapper(path, password, passType, accessMode);

		    return(anObj);
		}

		/*
		 * Factory method which can create an object of this class / read only version.
		 */
		public LMAccessWrapper creatWrapper(string path, int accessMode)
		{
		    LMAccessWrapper anObj = new LMAccessWrapper(path, accessMode);

		    return(anObj);
		}
		
		/*
		* Constructor: accepts the library path, password, and passtype and accessMode
		*/
		unsafe public LMAccessWrapper(string path, string password, int passType, int accessMode) 
		{
		    libMaintObj = getLibMaintObjectOfSrc(path, password, passType, accessMode, true);
		}

		/*
		 * Constructor
		 */
		public LMAccessWrapper() 
		{
		    strImpErr = null;
		    
		    Module1.InitLMAccess();
		    
		    // Keeps the object alive until InitLMAccess has finished.
		    System.GC.KeepAlive(this);
		}

		//age
		private void age()
		{
		    strImpErr = null;
		}
		
		/*
		* Gets the library type. Currently returns 3 enumerated values indicating
		* unknown, directory and atomic library types. This is needed to set the
		* state of the library.
		*/
		virtual public int getCurrentLibraryType()
		{
		    int type = this.libraryType;
		    
		    return(type);
		}
		
		/// <summary>
		/// U1 marshals the bool as a single byte for native and COM callers, not as a 4-byte BOOL.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		virtual public bool ImportComponentFromXML(string inpPath, string targetLibName,
		                                           string targetDBName, string progID, string pass, int passType)
		{
		    string dBuf = null;
		    bool ret;
		    int flg = -1;
		    
		    dBuf = "";
		    
		    ret = ImportComponentFromXML( inpPath, targetLibName, targetDBName,
		                                 progID, pass, passType, dBuf, flg);
		    
		    return(ret);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		virtual public bool setClassPrimaryLib(string path) 
		{
		    bool retVal = setPrimaryLib(path);

		    return(retVal);
		}
		
		/*
		 * Create Library of type K{Class, Directory}.
		 */
		virtual public int createClassLib(string path, string type) 
		{
		    int flg;
		    
		    flg = createLib(path, type);

		    return(flg);
		}

		/*
		 * Routine for Worker Thread cleanup
		 */
		[return: MarshalAs(UnmanagedType.U1)]
		virtual public bool CleanResources()
		{
			bool changed;

			// Always returns true, whatever ReleaseMT does.
			changed = true;
		    ReleaseMT();
		
		    return(changed);
		}
		
		/*
		 * Get the List of available Banks that can be created 
		 * with this library
		 */
		virtual public ArrayList GetLMBankTypeList() 
		{
		    ArrayList bankTypeList = null;
		    string cbuf = null;
		    int nt = 0;
		    int k;
		    
		    cbuf = null;
		    bankTypeList = new ArrayList();
		    
		    cbuf = null;
		    
		    nt = Module1.GetBankTypeCount();
		    unsafe { sbyte* bankType;
		        int size;

		    //each bank type name occupies 9 bytes
		    if((uint)nt <= 477218588u)
		        size = nt*9;
		    else
		        size = -1;
		        
		    bankType = (sbyte*)Module1.malloc((uint)size);
		                    Module1.GetBankTypeList(nt, bankType);
		    for(k = 0; k < nt; k++) 
		    {
		        // Each name occupies a 9-byte slot, so nt = 3 reads offsets 0, 9 and 18. new
		        // string(sbyte*) reads up to the first zero byte, so each slot needs one.
		        cbuf = new string(bankType + k*9);
		        
		        bankTypeList.Add(cbuf);
		    }
		    
		    
		    // The native buffer can be freed here because the loop has already copied every name
		    // into a managed string.
		    Module1.free((void*)bankType);}
		    
		    // Keeps this wrapper reachable until the native calls above have returned.
		    System.GC.KeepAlive(this);
		    
		    return(bankTypeList);
		}
		
		/*
		 * Get Import error string.
		 */
		virtual public string GetImportError()
		{
			// Null until an import sets it, and reset to null on Dispose.
			return(this.strImpErr);
		}

		virtual public void setRegSysLibFiles(ArrayList regLibFiles)
		{
			// Stores the caller's list itself, so the caller's later changes show through here.
			this.regLibFiles = regLibFiles;
		}
		
		/*
		 * Undef type used by LM thermo.
		 */
		private static double Undef = -1.5e+35;  // 24.0.1 used for logn conversion etc.

		//
		// Protected overridable Dispose method which
		// inherited class can override.
		//
		virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// Only the public Dispose passes true, and it clears the stored import error.
			if (A_0)
			{
				age();
			}
		}
		
		//
		// Publically exposed Dispose function. This is 
		// a non-virtual function and cannot be overrideen.
		//
		public void Dispose()
		{
			Dispose(true);

			//
			// Since Dispose has done it's work
			// there is no need for the system to
			// run Finalize.
			//
			System.GC.SuppressFinalize(this);
		}
	}
}
