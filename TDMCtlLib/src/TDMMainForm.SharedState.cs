using System;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// The state the other parts of TDMMainForm share and the host sets: the library node, the
	/// bank (LISTTAG) and bank type (PURECOMPTAG) shown, the write access, the component lists
	/// read from the library and the grid and edit handlers in use.
	/// </summary>
	public partial class TDMMainForm
	{
		enum LISTVIEWSELECTIONCOLUMNS { FULLNAME_COL = 0, LIBID_COL = 1, FORMULA_COL = 2 }

		private LibraryNode libraryNode;

		/// <summary>
		/// The library shown. It is also the current library node others look up, the library
		/// the data validation compares with and the library file edited (actualFileLocation).
		/// </summary>
		public LibraryNode LIBRARYNODE
		{
			get { return libraryNode; }
			set
			{
				libraryNode = value;
				LibraryNode.CurrentLibNode = value;
				dataValidn.CurrentNodeData = value;
				actualFileLocation = value == null ? null : value.Path;
			}
		}

		/// <summary>The databank shown (the component list's tag).</summary>
		public object LISTTAG
		{
			get { return listView1.Tag; }
			set { listView1.Tag = value; }
		}

		/// <summary>The type of the databank shown (the data tabs' tag), e.g. PURECOMP; the grids'
		/// copy and paste is told it.</summary>
		public object PURECOMPTAG
		{
			get { return pureCompTab.Tag; }
			set
			{
				pureCompTab.Tag = value;
				kijTab.Tag = value;
				eventUtil.strDbType = Convert.ToString(value);
			}
		}

		private object writeAccess;

		/// <summary>1 when the library may be written, else 0; the grids' copy and paste is told it.</summary>
		public object WRITEACCESSTAG
		{
			get { return writeAccess; }
			set
			{
				writeAccess = value;
				eventUtil.WRITEACCESSTAG = Convert.ToString(value);
			}
		}

		/// <summary>The kind of tree node selected in the host; 2 is a databank.</summary>
		public int SELECTEDNODETYPE
		{
			get { return selectedNodeType; }
			set { selectedNodeType = value; }
		}

		public string CURRENTTAB
		{
			get { return currentTab; }
		}

		public string PRIMARYFILE
		{
			get { return primaryFile; }
			set { primaryFile = value; }
		}

		public bool DATAMODIFIED
		{
			get { return dataModified; }
			set { dataModified = value; }
		}

		public event DataModifiedHandler DataModified;

		private MTGUICOMPS mtgCompAuditor;

		public MTGUICOMPS MTGUICOMPS
		{
			get { return mtgCompAuditor; }
		}

		private int selectedNodeType = 2;
		private int context;
		private ArrayList hc;
		private ArrayList NULLDATALIST;
		private ArrayList checkedComps, componentCheckedType, systemIdChecked;
		private ArrayList componentType, systemCompId, componentTypeFam, systemCompIdFam;
		private ArrayList namesList, aliasList, formulaList, masterNamesList, masterAliasList, masterFrmulaList;
		private ArrayList userPropList;
		private Hashtable userPropTable;
		private string[] compNames, alias, formula, compNamesFam, aliasFam, formulaFam;
		private bool[] boolTempError;
		private int indexBreak, row, col;
		private object lastSender, lastSenderTDep;
		private CMPServ serv;
		private C1FlexGridEventsUtil eventUtil;
		private C1FlexGrid gridx;
		private RowColEventHandler c1AfterEdit_TDMMain, c1AfterEdit_TableInput, c1AfterEdit_QuickAddbinary;
		private C1Float[] tempDepCoeffs;
		private Label[] tDepLabels;
		private UnifacGroupObj[] uObj;
		private EnableThemingInScope themingScope;
		private ContextMenu tmpCtxMenu, binCtxMenu;
	}
}
