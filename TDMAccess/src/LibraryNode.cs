using System;
using System.Windows.Forms;
       

namespace TDMAccess
{
	/// <summary>
	/// Summary description for LibraryNode.
	/// </summary>
	public class LibraryNode
	{
		#region Enums
		public enum WINSECURITY
		{
			READONLY = 0, WRITE = 1
		}

		public enum USERACCESS
		{
			PW_NONE = 0, PW_WRITE = 1, PW_ALL = 2
		}

		/// <summary>
		/// The numeric codes drive GetImageIndex. The three system variants share the trailing
		/// digits "11".
		/// </summary>
		public enum TYPE
		{ 
			//Library Type
			LIB_SYSTEM = 11, LIB_NATIVE=111, LIB_OTHER=211, 
			//Library Type Corporate and User
			LIB_CORPORATE = 12,  LIB_USER=13,
			//Library Type Group Files
			LIB_GROUP = 313
		}

		//Tree Node Images
		public enum IMAGES { PURE_COMP=0, LOCKED=1 };

		/// <summary>Modes a library is opened in (LMDataAccess.OPENMODE).</summary>
		public const int READ_ONLY = 0, READ_WRITE = 1;
		#endregion
		private String path;
		private bool isPrimary;
		private String libName;
		private String password;
		private int type;
		private bool isSystemOrCorpLib;
		private int winSecurity;
		private int userAccess;
		private int image;
		private bool locked;

		//Added for LibMgr
		private bool isDipprFile = false;
		private bool isLocal=false;
		private bool isReadOnly = false;
		public static LibraryNode CurrentLibNode;
		public LibraryNode()
		{
		}

		public bool IsDipprFile
		{
			get { return this.isDipprFile; }
			set { this.isDipprFile = value; }
		}


		public String Path
		{
			get { return this.path; }
			set { this.path = value; }
		}

		public bool Primary
		{
			get { return this.isPrimary; }
			set { this.isPrimary = value; }
		}

		public String LibName
		{
			get { return this.libName; }
			set { this.libName = value; }
		}

		public String Password
		{
			get { return this.password; }
			set { this.password= value; }
		}


		public int Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public bool IsSystemOrCorpLib
		{
			get { return this.isSystemOrCorpLib; }
			set { this.isSystemOrCorpLib = value; }
		}

		
		public int WinSecurity
		{
			get{return this.winSecurity;}
			set{this.winSecurity=value;}
		}

		public int UserAccess
		{
			get{return this.userAccess;}
			set{this.userAccess=value;}
		}

		public int Image
		{
			get{return this.image;}
			set{this.image=value;}
		}


		public bool Locked
		{
			get{return this.locked;}
			set{this.locked = value;}
		}

		//01
		public bool Local
		{
			get{ return this.isLocal;}
			set{this.isLocal = value; }
		}
		//11

		//Handled on Differential Basis for Every Library
		// Implement forthe Lib Types ONLY for which RestrictBy UserProfile is True
		// and Allow User Mode to be ON
		public bool ReadOnly
		{
			get{return this.isReadOnly;} 
			set{this.isReadOnly = value;}
		}

		#region Method To EXCUTE METHOD BASED ON A TreeView Node
		///<summary>
		/// Populates the Tree View Node from a Library Node Object
		/// Also sets the NODE TAG as a reference to store the complete
		/// path of the library
		///</summary>
		public TreeNode getTreeNode()
		{
			// The selected image comes from the image field, but the image indices are replaced
			// below.
			TreeNode node= new TreeNode(this.libName,0,this.image) ;
			node.Tag = this.path;			

			// Set Image index for libs according to lib type.. instead of set as 0 for all libs
			node.ImageIndex = GetImageIndex(this.Type);
			// Fix for #3270 - start
			if (Locked) node.SelectedImageIndex = 1;
			else node.SelectedImageIndex = node.ImageIndex;
			// Fix for #3270 - end
			return node ;
		}

		#region IMAGE INDEXING
		public static int GetImageIndex(int  libType)
		{
			// Unknown types keep image 0, the pure-component icon.
			int imageIndex = 0; //Defaults to Pure Comp Icon...

			switch (libType)
			{
				case (int)LibraryNode.TYPE.LIB_SYSTEM:
					imageIndex =5;
					break;
				case (int)LibraryNode.TYPE.LIB_NATIVE:
					imageIndex =6;
					break;
				case (int)LibraryNode.TYPE.LIB_CORPORATE:
					imageIndex =7;
					break;
				case (int)LibraryNode.TYPE.LIB_USER:
					imageIndex =8;
					break;
				case (int)LibraryNode.TYPE.LIB_GROUP:
					imageIndex =9;
					break;
				case (int)LibraryNode.TYPE.LIB_OTHER:
					imageIndex =10;
					break;
			}
			return imageIndex;
		}
		#endregion
		#endregion
	}
}
