using System;
using System.Windows.Forms;
using TDMAccess;

namespace RegressCtlLib
{
	/// <summary>
	/// This class represents node type for RegressTree ,each node is 
	/// identified by its type.</summary>
	public class RegressNode : TreeNode
	{
		#region "RegressTree Node Types"
		/// <summary>Enumeration for the nodetype of the RegressTree</summary>
		public enum TYPE
		{
			/// <summary>
			/// Values are cast to int and stored in RegressNode, so renumbering changes how
			/// existing nodes are classified.
			/// </summary>
			PRE_DEF		=	0,
			GLOBAL_OPT	=	1,
			RG_CASE		=	2,
			RG_COMP		=	3,
			RG_DATA		=	4,
			RG_CALC		=	5,
			RG_SCEN		=	6,
			UNDEF		=	7,
			// The names the regression tree's handlers use for the same nodes.
			RG_CALC_PREDEF = PRE_DEF,
			RG_CASE_DATA = RG_COMP,
			RG_CASE_DATASETS = RG_DATA,
			RG_CASE_CALCS = RG_CALC,
			RG_CASE_SCENS = RG_SCEN
		};

		/// <summary> String identifer for a regress tree node</summary>
		public const string PreDefCalcOption = "PreDef CalcOptions";

		/// <summary>String identifier for a regress tree node</summary>
		public const string GlobalOptions = "Global Options";
		
		/// <summary>String identifier for a regress tree node</summary>
		public const string RegressCase = "Regress Cases";

		/// <summary>String identifier for a regress tree node</summary>
		public const string Components = "Components";

		/// <summary>String identifier for a regress tree node</summary>
		public const string DataSets = "Data Sets";

		/// <summary>String identifier for a regress tree node</summary>
		public const string CalcOptions = "Calc Options";
		
		/// <summary>String identifier for a regress tree node</summary>
		public const string Scenarios = "Scenarios";
		
		int m_RegressNode;
		#endregion "RegressTree Node Types"		
		
		#region "RegressTree Node Constructors"

		/// <summary> Constructor </summary>
		public RegressNode(){}

		/// <summary>A constructor for the regressNode class </summary>
		public RegressNode(int regressNode)
		{
			m_RegressNode = regressNode;
		}
		
		#endregion "RegressTree Node Constructors"
		
		#region "RegressTree Node properties"

		/// <summary>A readonly property used to identify the node type.
		///</summary>
		public int NodeType
		{
			get 
			{
				return m_RegressNode;
			}
		}

		///<summary>overridden string function to return the friendly string .
		///</summary>
		public override string ToString()
		{
			string str = null;
			switch (m_RegressNode) 
			{
				case (int) TYPE.RG_CASE:
					str = RegressNode.RegressCase;
					break;
				case (int) TYPE.RG_COMP:
					str = RegressNode.Components;
					break;
				case (int) TYPE.RG_DATA:
					str = RegressNode.DataSets;
					break;
				case (int) TYPE.RG_CALC:
					str = RegressNode.CalcOptions;
					break;
				case (int) TYPE.RG_SCEN:
					str = RegressNode.Scenarios;
					break;
				default:
					str = "";
					break;
			}//switch

			if (str.Length == 0)
				return str;

			// Drops the last character to make a singular label, e.g. "Data Sets" becomes "Data
			// Set" and "Regress Cases" becomes "Regress Case". This relies on every label ending
			// in a plural 's'.
			return str.Substring(0,str.Length-1);
		}

		#endregion "RegressTree Node Properties"
		
		
		#region "RegressTree Node Public methods"
		/// <summary>Overriden clone method for regressnode class</summary>
		public override object Clone()
		{
			// Builds a new RegressNode so the node type survives, which a plain TreeNode clone
			// would not keep. Children come from the base clone.
			TreeNode node = (TreeNode)base.Clone();

			RegressNode rNode = new RegressNode(m_RegressNode);
			rNode.Text = node.Text;

			foreach (TreeNode i_node in node.Nodes)
				rNode.Nodes.Add(i_node);

			return rNode;
		}//Clone()

		/// <summary>
		/// This function build the regress tree from the regress objects
		/// stored in the database.
		/// It reads the Regress Objects like RegressCase,DataSets,CalcOpts.. and
		/// creates the tree.</summary>
		/// <param name="rgTreeView">Tree view to create with regress cases</param>
		public static void buildRegressTree(TreeView rgTreeView)
		{

			RGDataAccess rgDataAccess = RGDataAccess.getInstance();
			
			rgTreeView.BeginUpdate();
						
			//Caseroot always at 0th index
			TreeNode rgCaseRoot = rgTreeView.Nodes[0];
			
			int[] rgCaseIdArr;
			string[] rgCaseNmArr;
			
			//Retrieve the list of regressCase present in the database.
			rgDataAccess.getAllCaseIdName(out rgCaseIdArr, out rgCaseNmArr);
				
			int nCases = 0;
			if (rgCaseIdArr != null) {
				nCases = rgCaseIdArr.Length;
			}

			//for every case build the regress tree
			for (int iCase = 0; iCase < nCases; iCase++) 
			{ 
				//pass the caseroot and check if the node is already added
				if (IsNodeExists(rgCaseRoot.Nodes, rgCaseNmArr[iCase]))
				{
					continue;
				}

				RegressNode rgCaseNode	= new RegressNode((int)RegressNode.TYPE.RG_CASE);
				rgCaseNode.Text	= rgCaseNmArr[iCase];
				rgCaseRoot.Nodes.Add(rgCaseNode);
	
				TreeNode currentNode;
				currentNode = rgCaseRoot.Nodes[rgCaseRoot.Nodes.Count - 1];
			
				// The three groups are added in this fixed order, and the indexes 0, 1 and 2 below
				// depend on it.
				currentNode.Nodes.Add(RegressNode.DataSets);				
				AddTreeNode(currentNode.Nodes[0],rgDataAccess.getAllDataSets(rgCaseIdArr[iCase]),
					RegressNode.TYPE.RG_DATA);

				currentNode.Nodes.Add(RegressNode.CalcOptions);
				AddTreeNode(currentNode.Nodes[1],rgDataAccess.getAllCalcOpts(rgCaseIdArr[iCase]),
					RegressNode.TYPE.RG_CALC);

				currentNode.Nodes.Add(RegressNode.Scenarios);
				AddTreeNode(currentNode.Nodes[2],rgDataAccess.getAllCalcScenarios(rgCaseIdArr[iCase]),
					RegressNode.TYPE.RG_SCEN);
			}
			rgTreeView.EndUpdate();
		}

		/// <summary>
		/// This function checks if the node already exists in the RegressTree.
		/// </summary>
		private static bool IsNodeExists(TreeNodeCollection rgNodes,string strName)
		{
			foreach (TreeNode node in rgNodes)
				if (node.Text.ToUpper().Equals(strName.ToUpper()))
					return true;
			return false;
		}

		/// <summary>This function adds the nodes containing the Datasets,calcopts,scenarios
		/// to the regress tree</summary>
		private static void AddTreeNode(TreeNode currentNode, System.Collections.Hashtable rgObjList,RegressNode.TYPE type)
		{
			System.Collections.IDictionaryEnumerator e = rgObjList.GetEnumerator();
			while (e.MoveNext())
			{
				RegressNode rgNode = new RegressNode((int)type);
				rgNode.Text = e.Key.ToString();
				currentNode.Nodes.Add(rgNode); 
			}
		}
		
		///<summary>overridden GetHashCode to return the hashcode generated by
		/// the treeNode class.
		///</summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>implementation for the RegressNode.Equals(object)</summary>
		public override bool Equals(object obj)
		{
			if (obj is RegressNode) 
			{

				// Identity comes from the TreeNode base, so two distinct nodes with the same type
				// are still not equal.
				if (this.m_RegressNode ==((RegressNode)obj).NodeType) 
					return base.Equals(obj);			
				else
					return false;
			}
			else
				return false;
		}
		#endregion "RegressTree Node Public methods"
	}
}
