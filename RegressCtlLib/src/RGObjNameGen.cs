using System;
using System.Windows.Forms;
using TDMAccess;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace RegressCtlLib
{
	/// <summary>
	/// Summary description for RGObjNameGen.
	/// </summary>
	public class RGObjNameGen
	{
		private static RGGlobalOptions data;
		
		private TreeView regressTree;
		
		/// <summary> Holds the number of cases,datasets,Calcoptions, scenarios
		/// that could be added to a model with the naming convention provided
		/// in the "Options" dialog</summary>
		private int MAX_COUNTER
		{
			// Names run 1..10 per parent; see nodeNameBuilder.
			get{ return 10; }
		}

		/// <summary>A variable to hold the parent name depending on the nodetype </summary>
		private string parentCase;
		
		#region "Class Members"
		/// <summary>Holds the new case to be added </summary>
		public string NewRegressCase = "";
		/// <summary>Holds the new Dataset to be added </summary>
		public string NewDataSet	= "";
		/// <summary>Holds the new CalcOption to be added </summary>
		public string NewCalcOption = "";
		/// <summary>Holds the new Scenario to be added </summary>
		public string NewScenario	 =  "";

		#endregion

		/// <summary>
		/// Holds the lexicon to be used all the names being created.
		/// </summary>
		private char[] m_lexicon = {'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i',
									   'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r',
									   's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '1',
									   '2','3','4','5','6','7','8','9','0'};

		/// <summary>	Variable to hold the newly created object(Name) </summary>
		private string m_objNm;

		private TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();

		#region Constructors
		/// <summary> readonly property to get the new Objectname 
		///</summary>
		public string ObjNm
		{
			get
			{
				return m_objNm;
			}
		}

		/// <summary>Default constructor</summary>
		public RGObjNameGen()
		{
			GetNamingConvention();
		}
		
		/// <summary>
		/// This constructor initializes the RGObjNameGen Class to create
		/// new RegressCase.
		/// </summary>
		/// <param name="regressTree"></param>
		public RGObjNameGen(TreeView regressTree)
		{
			GetNamingConvention();

			this.regressTree	= regressTree;
			TreeNode selNode	= regressTree.SelectedNode;

			// Substring match on the selected node's text; if none of the labels match, ObjNm
			// stays null. A null SelectedNode throws.
			if (selNode.Text.IndexOf("Regress Cases") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_CASE);
			else if(selNode.Text.IndexOf("Data Sets") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_DATA);
			else if(selNode.Text.IndexOf("Calc Options") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_CALC);
			else if(selNode.Text.IndexOf("Scenarios") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_SCEN);
		}//Constructor

		/// <summary>Case Node is not selected </summary>
		public RGObjNameGen(TreeView regressTree,string parentCase)
		{
			GetNamingConvention();

			this.regressTree	= regressTree;
			this.parentCase		= parentCase;
			TreeNode selNode	= regressTree.SelectedNode;
	
			if (selNode.Text.IndexOf("Regress Cases") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_CASE);
			else if(selNode.Text.IndexOf("Data Sets") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_DATA);
			else if(selNode.Text.IndexOf("Calc Options") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_CALC);
			else if(selNode.Text.IndexOf("Scenarios") != -1)
				this.m_objNm = parseRegTree(RegressNode.TYPE.RG_SCEN);
		}

		
		#endregion

		/// <summary>
		/// This function parses the regress node tree and gets the names of the existing
		/// node and based on that creates a new name not existing in the list
		/// </summary>
		/// <param name="nodeType">Type of the node for which a name is created</param>
		private string parseRegTree(RegressNode.TYPE nodeType)
		{		
			string ret			   =  null;
			int type		       =  (int)nodeType;
			RegressNode node	   =  null;
			string parentNodeName  =  null;
			string newName		   =  null;

			switch(type)
			{
				case (int)RegressNode.TYPE.RG_CASE:
					//caseroot node
					//check for user defined keyword and defaults to case
					ret = nodeNameBuilder(this.regressTree.Nodes[0],
						NewRegressCase);
					break;

					
				case (int)RegressNode.TYPE.RG_DATA:		// Data Sets
					parentNodeName = RegressNode.DataSets;
					newName		   = NewDataSet;
					break;

				case (int)RegressNode.TYPE.RG_CALC:		// Calc Options
					parentNodeName = RegressNode.CalcOptions;
					newName = NewCalcOption;
					break;

				case (int)RegressNode.TYPE.RG_SCEN:		// Scenarios
					parentNodeName = RegressNode.Scenarios;
					newName = NewScenario;
					break;
			}
			
			// Searches only the direct children of root 0 for the case whose name matches
			// parentCase exactly; for RG_CASE, parentNodeName is null so this loop finds no match.
			foreach (TreeNode _node in this.regressTree.Nodes[0].Nodes)
			{
				if (! (_node is RegressNode))
					continue;

				node = (RegressNode) _node;       
				if (node.NodeType == (int)RegressNode.TYPE.RG_CASE)
				{
					if (node.Text.Equals((string)parentCase))                    
					{
						foreach (TreeNode paNode in node.Nodes)
						{
							if (paNode.Text.Equals((string)parentNodeName))
							{
								ret = nodeNameBuilder(paNode, newName);
								break;
							}

						} 
					}
				} 
				
			}

			return ret;
		}

		/// <summary>
		/// Returns the keyword plus the lowest free number in 1..MAX_COUNTER among the children,
		/// e.g. existing "Case~1" and "Case~3" give "Case~2". When all ten are taken it returns the
		/// keyword plus 10, which duplicates an existing name; GetErrorMessage describes that case.
		/// </summary>
		private string nodeNameBuilder(TreeNode node,string newKeyWord)
		{
			
			int i,nVal;

			StringBuilder expName	 = new StringBuilder(newKeyWord);
			StringBuilder extractNest;
			bool[] nest              = new bool[this.MAX_COUNTER];
			bool nameCreated		 = false;
		
			for (i = 0;i < this.MAX_COUNTER; i++)
				nest[i] = false;
 
			foreach (TreeNode _node in node.Nodes)
			{		
				if (! (_node is RegressNode))
					continue;

				RegressNode rNode	=  (RegressNode) _node;       
				extractNest			=  new StringBuilder(rNode.Text);
				
				// Removes every occurrence of the keyword, so a child not built from it can still
				// parse as a number. NumberStyles.Any accepts forms such as "+2" or " 2".
				extractNest.Replace(newKeyWord,"");
				if (extractNest.Length > 0)
				{
					if (int.TryParse(extractNest.ToString(),
						System.Globalization.NumberStyles.Any,null,out nVal))
					{
						if (nVal > 0 && nVal <= this.MAX_COUNTER)
							nest[(nVal -1)] = true;
					}
				}
			}

			for (i = 0; i < this.MAX_COUNTER; i++)
			{
				if (nest[i] == false)					//found an empty spot
				{
					expName.Append(i+1);
					nameCreated = true;
					break;
				}
			}

			if (!nameCreated)
				expName.Append(this.MAX_COUNTER);

			return expName.ToString();
		}


		private void GetNamingConvention()
		{
			// Options are read from the user's app folder on each construction; without the file,
			// the "~" defaults are used. The shared static field is overwritten by each new
			// instance.
			string fileName = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\RGGlobalOptions.xml";

			if (File.Exists(fileName))
			{
				XmlSerializer serializer =
					new XmlSerializer(typeof(RGGlobalOptions));
				StreamReader stream = new StreamReader(fileName);
				try
				{
					data = (RGGlobalOptions)serializer.Deserialize(stream);
				}
				finally
				{
					stream.Close();
				}
			}
			else
			{
				data = new RGGlobalOptions();
				data.CaseNm		= "Case~";
				data.DataSetNm	= "DataSet~";
				data.CalcOptNm	= "CalcOpt~";
				data.ScenarioNm	= "Scenario~";
			}
			NewRegressCase	= data.CaseNm;
			NewDataSet		= data.DataSetNm;
			NewCalcOption	= data.CalcOptNm;
			NewScenario		= data.ScenarioNm;
		}

		/// <summary>
		/// sGet the error message depending on its type
		/// </summary>
		public  bool GetErrorMessage(RegressNode.TYPE nodeType, out StringBuilder errText,
			out StringBuilder errCaption)
		{
			errText		= new StringBuilder("");
			errCaption  = new StringBuilder("");

			bool ret			= true;
			StringBuilder sType	= new StringBuilder("");
			StringBuilder sKey	= new StringBuilder("");
			switch(nodeType)
			{
				case RegressNode.TYPE.RG_CASE:
					sType.Append("case");
					sKey.Append(data.CaseNm);
					errCaption.Append("New case addition failed");
				    break;

				case RegressNode.TYPE.RG_DATA:
					sType.Append("dataset");
					sKey.Append(data.DataSetNm);
					errCaption.Append("New dataset addition failed");
				break;

				case RegressNode.TYPE.RG_CALC:
					sType.Append("calc-option");
					sKey.Append(data.CalcOptNm);
					errCaption.Append("New calc-option addition failed");
					break;

				case RegressNode.TYPE.RG_SCEN:
					sType.Append("scenario");
					sKey.Append(data.ScenarioNm);
					errCaption.Append("New scenario addition failed");
					break;
				default:
					ret = false;
					break;
			}
			if (ret)
			{
				errText.AppendFormat("The maximum number of {0}(s)",sType);
				errText.AppendLine(" that could be added using the naming convention defined");
				errText.AppendFormat(" in \"Global Options\" dialog is {0}.",this.MAX_COUNTER);
				errText.Append("Using the current naming covention");
				errText.AppendFormat("<<{0}>>",sKey);
				errText.AppendLine(" the maximum ");
				errText.AppendFormat("allowable number of {0}(s)",sType);
				errText.AppendLine(" addition criteria has already been attained.");
				errText.Append("To add a new ");
				errText.AppendFormat("{0},please update the naming convention for the {0}",sType);
				errText.Append(" in the \"Global Options\" dialog.");
			}
			return ret;
		}
	}
}
