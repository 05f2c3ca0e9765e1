/*
 * Opens a library file through LMDataAccess, works out whether it is locked and what access level
 * and type it has, and returns a TreeNode for it with one child per databank of the requested
 * kind. Open failures are sorted by the text of the exception message and may be retried with an
 * empty or the stored password. The type the opened library reports is then refined, for type 13
 * from the shared user configuration XML and for type 11 from its databanks. The library is closed
 * and released once its databanks are listed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;

using System.Windows.Forms;

using TDMAccess;

namespace TDMCtlLib
{	
	public class NodeDataBuilder
	{
		/// <summary>
		/// Overwritten by the instance opened in buildNode, so the constructor's value only lasts
		/// until the first call.
		/// </summary>
		LMDataAccess lmDataAccess = null;
		public NodeDataBuilder(LMDataAccess lmDataAccess)
		{
			this.lmDataAccess = lmDataAccess;
		}

		/// <summary>
		/// Behaves like the full overload with message boxes shown.
		/// </summary>
		public TreeNode buildNode(LibraryNode libraryNode, string dBankType, string sharedUserCfgFile, Boolean isUnifacRelated, string structFilter)
		{
			return buildNode(libraryNode, dBankType, sharedUserCfgFile, isUnifacRelated, structFilter, false);
		}

		public TreeNode buildNode(LibraryNode libraryNode, string dBankType, string sharedUserCfgFile, Boolean isUnifacRelated, string structFilter, bool hideMsgPopUp)
		{
			// Every failure path below clears this flag, and it decides whether a populated node
			// or an empty locked node is returned.
			bool rLibOk = true;
			String fileName = libraryNode.Path;
			int userAccess = 0;
			try
			{
				lmDataAccess = LMDataAccess.instance(fileName, userAccess);
				rLibOk = (lmDataAccess != null);
					
				if (rLibOk) 
					libraryNode.Locked = userAccess == 0;
                
				if(rLibOk)
				{
					string pwd;
					int winSecurityVal;
					lmDataAccess.GetPasswordDtls(out winSecurityVal, out pwd);                    
					// The node is locked when it has no Windows security setting, or when the file
					// reports security but the node carries no password; this replaces the value
					// set just above.
					libraryNode.Locked = (libraryNode.WinSecurity == 0 || (winSecurityVal != 0 && libraryNode.Password.Length == 0));
					libraryNode.UserAccess = winSecurityVal;
				}
				else
				{
					libraryNode.Locked = true;
					libraryNode.UserAccess = 2;
				}
			}
			catch (System.Exception exError)
			{
				string exMessage = exError.Message;
				// The branch is chosen from the message text, so "Password" and "protected" match
				// only as written while "server" matches in any case.
				if (exMessage.IndexOf("Password") != -1 || exMessage.IndexOf("protected") != -1 || exMessage.ToUpper().IndexOf("SERVER") != -1)
				{
					try
					{
						// First retry with an empty password; if it succeeds the node stays locked
						// with access level 1.
						rLibOk = LMDataAccess.tryOpenLibFile(fileName, "", 0, 0);
						lmDataAccess = LMDataAccess.instance();

						libraryNode.Locked = true;
						libraryNode.UserAccess = 1;
						userAccess = 0;
						
						libraryNode.Type = (int) lmDataAccess.GetLibraryType();
						// A library that opens but does not report type 13 is reopened with the
						// node's own password.
						if (libraryNode.Type != 13)   // 13-TDM.
						{
							libraryNode.Type = 13;
							rLibOk = LMDataAccess.tryOpenLibFile(fileName, libraryNode.Password, libraryNode.UserAccess, 1);
							lmDataAccess = LMDataAccess.instance();
						}
					}
					catch (System.Exception ex)
					{
						string exMsg = ex.Message;
						rLibOk = false;
						// A password error on the retry gets one more attempt with the stored
						// password, and only a successful attempt unlocks the node.
						if (exMsg.IndexOf("Password") != -1)
						{
							libraryNode.UserAccess = 2;
							try
							{
								rLibOk = LMDataAccess.tryOpenLibFile(fileName, libraryNode.Password, libraryNode.UserAccess, 1);
								lmDataAccess = LMDataAccess.instance();
								if (rLibOk)
								{
									libraryNode.Locked = false;
									libraryNode.UserAccess = 1;
								}
							}
							catch (System.Exception)	{}
						}
						else if (exMsg.IndexOf("protected") != -1)
						{
						}
						else
						{   
							if(!hideMsgPopUp)
								MessageBox.Show("Unable to open the library " + fileName + ".\n" + exMsg, "Cannot Open Library", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						// If a retry above succeeded, this type is overwritten by the type the
						// library reports.
						libraryNode.Type = 13;
					}
				}
				else if (exMessage.IndexOf("expired") != -1)
				{
					rLibOk = false;
					if(!hideMsgPopUp)
						MessageBox.Show("Unable to open the library " + fileName + ",\nas the license for the library file has expired.", "Cannot Open Library", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					rLibOk = false;
					if(!hideMsgPopUp)
						MessageBox.Show("Unable to open the library " + fileName + ".\n" + exMessage, "Cannot Open Library", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			TreeNode node = null;
			if (rLibOk)
			{
				// The reported type replaces any type set during error handling.
				int tempType = (int) lmDataAccess.GetLibraryType();  
				libraryNode.Type = tempType;
				
                switch (tempType)
                {
                    // Types 11 and 12 count as system or corporate libraries and are always shown
                    // locked with access 0.
                    case 11: //PureComp
                    case 12:
                        libraryNode.IsSystemOrCorpLib = true;
                        break;

                    default:
                        libraryNode.IsSystemOrCorpLib = false;
                        break;
                }
                
				if (libraryNode.IsSystemOrCorpLib) 
				{
					libraryNode.Locked = true; 
					userAccess = 0;
				}

				switch (libraryNode.Type)
				{
					
                    case 13: //Library is from Thermodynamic Data Manager(TDM).
						LibCfg libCfg = new LibCfg();
						LibCfg[] libCfgs = null;
						CFGBelbeno rvFace = libCfg.getInstance();
						string xmlString;
						Boolean libFound = false;
						// The type becomes 313 only when the shared configuration deserializes and
						// lists an entry whose Name equals LibName exactly; any parse error is
						// swallowed and the type stays 13.
						if (rvFace.deserialize(sharedUserCfgFile, out xmlString))
						{
							try
							{
								XmlSerializer serializer
									= new XmlSerializer(typeof(LibCfg[])); 
								byte[] UTF8Bytes = Encoding.UTF8.GetBytes(xmlString);
								MemoryStream memoryStream = new MemoryStream(UTF8Bytes);
								System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(memoryStream);
								// With no resolver, external resources referenced by the
								// configuration XML are not fetched.
								reader.XmlResolver = null;
								libCfgs =(LibCfg[])serializer.Deserialize(reader);	
                                
								if (libCfgs != null)
								{
									for (int tempCtr = 0; tempCtr<libCfgs.Length; tempCtr++)
									{					
										libFound = libCfgs[tempCtr].Name.Equals(libraryNode.LibName);
										if (libFound)
											break;
									}
								}
							}
							catch (System.Exception){}
						}
						if (libFound)
							libraryNode.Type = 313;
						break;
					case 11:
						// Primary libraries become 111; others become 211 unless they hold a
						// ZALDELIN databank, which keeps 11.
						if (libraryNode.Primary)
							libraryNode.Type = 111;
						else
						{
							String[] dbanks = lmDataAccess.getDataBanks("PURECOMP", libraryNode.Path, libraryNode.Path, 0);
							bool isZaldeLin = false;
							if (dbanks != null)
							{
								for (int nDB = 0; nDB < dbanks.Length; nDB++)
								{
									// The match ignores case, so a bank named "zaldelin" also
									// keeps type 11.
									if (dbanks[nDB].ToUpper().Equals("ZALDELIN"))
									{
										isZaldeLin = true;
										break;
									}
								}
							}
							if (!isZaldeLin)
							{
								libraryNode.Type = 211;
							}
						}
						break;
					default:
						break;
                }
				node = libraryNode.getTreeNode();
				string[] dBanks = lmDataAccess.getDataBanks(dBankType, fileName, "", userAccess);
				// Without the UNIFAC filter, or with the filter "All", every databank becomes a
				// child with image index 2 and the library's access level in Tag.
				if (!isUnifacRelated || structFilter.Equals("All"))
				{
					for (int i = 0; i < dBanks.Length; i++)
					{
						TreeNode dBankNode = new TreeNode(dBanks[i], 2, 2);
						dBankNode.ForeColor = node.ForeColor;
						dBankNode.Tag = libraryNode.UserAccess;
						dBankNode.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
						node.Nodes.Insert(i, dBankNode);
					}
				}
				else 
				{
					for (int i = 0; i < dBanks.Length; i++)
					{
						// Names are upper-cased before comparing, so the filter only matches when
						// passed in upper case: "ABC" keeps a bank "abc", while "abc" keeps
						// nothing. STRUCT banks are matched by their own name, other kinds by the
						// struct bank they link to.
						if (dBankType.Equals("STRUCT"))
						{
							if (!dBanks[i].ToUpper().Equals(structFilter)) continue;
						}
						else
						{
							if (!lmDataAccess.GetStructBankLink(dBankType, dBanks[i]).ToUpper().Equals(structFilter)) continue;
						}
						TreeNode dBankNode = new TreeNode(dBanks[i], 2, 2);
						dBankNode.ForeColor = node.ForeColor;
						dBankNode.Tag = libraryNode.UserAccess;
						dBankNode.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
						node.Nodes.Insert(i, dBankNode);
					}
				}
				// The library is closed and released after listing, so the returned node holds
				// only names and access levels, not an open file.
				lmDataAccess.closeFile();
				lmDataAccess.releaseLib();
			}
			else
			{
				// A library that could not be opened is shown as a locked node with no databank
				// children.
				libraryNode.Locked = true;
				node = libraryNode.getTreeNode();
			}
			return node;
		}
	}
}
