using System;
using System.Windows.Forms;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Enum used to get the severity level during addition messages to messagetree
	/// </summary>
	public enum MESSAGE_LEVEL{ VALID=0, WARNING, ERROR, DEFAULT};
	
}//namespace
