using System ;
using System.Collections ;
namespace TDMAccess
{
	/// <summary>
	/// Summary description for LibraryInfo.
	/// </summary>
	/// 

	public class LibraryInfo
	{
		static LibraryInfo _instance ;
		Hashtable libraryNodes ;
		/// <summary>
		/// Default constructor
		/// </summary>
		private LibraryInfo()
		{
			libraryNodes = new Hashtable ();
		}

		/// <summary>
		/// This lazy singleton is not thread-safe. Concurrent first calls can create separate
		/// tables.
		/// </summary>
		public static LibraryInfo GetInstance()
		{
			if (_instance ==null)
				_instance = new LibraryInfo();
			return _instance;
		}
		/// <summary>
		/// Adds the LibraryNode to the libraryNodes Hashtable
		/// if the new library doesnt exist..
		/// returns Success Or FAilure
		/// </summary>
		/// <param name="libraryNode">The Library Info of the Library to be added</param>
		/// <returns>The Result of the Add operation</returns>
		public bool AddLibrary(LibraryNode libraryNode)
		{
			// Adding a duplicate LibName is rejected and leaves the existing node in place. A null
			// LibName makes the Hashtable throw.
			if (libraryNodes == null || libraryNode == null)
				return false ;
			else if (libraryNodes.ContainsKey(libraryNode.LibName))
				return false ;
			else
			{
				libraryNodes.Add(libraryNode.LibName, libraryNode);
				return true ;
			}

		}
		/// <summary>
		/// Adds the LibraryNode to the libraryNodes Hashtable, if the library doesnt
		/// exist already and if overwrite option is true..else dont add
		/// </summary>
		/// <param name="libraryNode">The Library Info of the Library to be added</param>
		/// <param name="overWrite">Option to set to Overwrite if the library with the
		/// same already exists</param>
		/// <returns>The Result of the Add operation</returns>
		public bool AddLibrary(LibraryNode libraryNode, bool overWrite)
		{
			if (libraryNodes == null || libraryNode == null)
				return false ;
			else if (overWrite )
			{
				// Overwrite replaces any node that has the same LibName.
				if (libraryNodes.ContainsKey(libraryNode.LibName))
					libraryNodes.Remove(libraryNode.LibName);
				libraryNodes.Add(libraryNode.LibName, libraryNode);
				return true ;
			}
			else
			{
				if (libraryNodes.ContainsKey(libraryNode.LibName))
					return false ;
				else 
				{
					libraryNodes.Add(libraryNode.LibName, libraryNode);
					return true ;
				}
			}

		}

		/// <summary>
		/// Replaces the contents of the libraryNodes Hashtable
		/// with the given LibraryNode array.
		/// returns Success Or FAilure
		/// </summary>
		/// <param name="libraries">The Library Infos of the Libraries to be added</param>
		/// <returns>The Result of the Add operation</returns>
		public bool AddLibraries(LibraryNode[] libraries)
		{
			if (libraryNodes == null)
				return false ;
			else
			{
				if (libraryNodes == null)
					libraryNodes = new Hashtable();
				else
					libraryNodes.Clear();
				// A null array throws here, after the table has already been cleared. A duplicate
				// name throws partway through and leaves a partial table.
				int numLibs = libraries.Length ;
				LibraryNode libTemp  = null;
				for (int i = 0 ; i < numLibs ;i++)
				{
					 libTemp = (LibraryNode) libraries[i] ;
					 libraryNodes.Add(libTemp.LibName, libTemp);
				}
				return true ;

			}

		}

		/// <summary>
		/// Removes the LibraryNode from the libraryNodes Hashtable
		/// if the library exists.. else will be ignored
		/// </summary>
		/// <param name="libraryName">Name of the library to be removed</param>

		public void RemoveLibrary(string libraryName)
		{
			if (libraryNodes == null || libraryName == null || libraryName.Equals(""))
				return ;
			if (libraryNodes.ContainsKey(libraryName))
				libraryNodes.Remove(libraryName);
		}
		

		/// <summary>
		/// Gets the LibraryNode object corresponding to the libraryName as key
		/// from the libraryNodes Hashtable and returns if the library exists.
		/// </summary>
		/// <param name="libraryName">Name of the library from which 
		/// the corresponding LibraryNode object is to be retreieved</param>
		/// <returns>the LibraryNode instance</returns>
		public LibraryNode GetLibrary(string libraryName)
		{
			if (libraryNodes == null  || libraryName==null || libraryName.Equals(""))
				return null ;
			LibraryNode libNode = null ;
			if (libraryNodes.ContainsKey(libraryName))
				libNode = (LibraryNode) libraryNodes[libraryName];				
			return libNode ;
		}

		
		/// <summary>
		/// Gets All the values of the Library nodes from the libraryNodes Hashtable
		/// And returns if the library exists else null..
		/// Incase of any callers, the calling client should exit with an eroor of Corrupt Config File..
		/// </summary>		
		public LibraryNode[] GetAllLibraries()
		{
			if (libraryNodes == null)
				return null ;

			int count = libraryNodes.Count ;
			int nIndex =0 ;
			LibraryNode[] libNodes = new LibraryNode[count];
			// Hashtable order is unspecified, so the returned order does not follow insertion
			// order.
			foreach (Object libName in libraryNodes.Keys ) 
			{	
				libNodes[nIndex] = (LibraryNode)libraryNodes[libName] ;
				nIndex++ ;				
			}
			return libNodes;
		}

		// Marks the given library as primary and all other libraries as non primary
		public void setAsPrimaryLib(string libraryName )
		{
			ICollection keyCollection = libraryNodes.Keys; 
			int libCount = keyCollection.Count ;
			IEnumerator iEnum = keyCollection.GetEnumerator() ;
			bool setVal = false ;
			// Collect all libraries whose primary flag has to change
			ArrayList nonMatchLibCol = new ArrayList();
			
			while( iEnum.MoveNext())
			{				
				//cannot use the LibName attribute here.. Hence used the boolean val setVal..
				string libName = iEnum.Current.ToString() ;
				LibraryNode libNode = (LibraryNode) libraryNodes[libName];
				
				setVal = false ;
				// To match the libname
				if (libName.Equals(libraryName))
				{
					// Listed when the target library is not primary yet. Other libraries are
					// listed when they are currently primary.
					setVal = !libNode.Primary ;
				}
				else
				{
					setVal = libNode.Primary ;
				}
				if (setVal)
					nonMatchLibCol.Add(libName) ;
			}

			// update the collected libraries
			for (int i=0 ; i < nonMatchLibCol.Count ; i++)
			{
				string libName = (string)nonMatchLibCol[i] ;
				LibraryNode libNode = (LibraryNode) libraryNodes[libName];
				// If libraryName matches no key, every library ends up non-primary. Throws if the
				// table or the name is null.
				libNode.Primary = libraryName.Equals(libName) ;
				libraryNodes[libName]= libNode ;
			}
		}

		/// <summary>
		/// Removes all the library nodes from the libraryNodes Hashtable
		/// if the Hashtable exists.. else will be ignored
		/// </summary>
		public void RemoveAllLibraries()
		{
			if (libraryNodes == null)
				return;

			libraryNodes.Clear();
		}

	}
}
