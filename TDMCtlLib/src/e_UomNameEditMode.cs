using System;
using System.Windows.Forms;


namespace TDMCtlLib
{
	/// <summary>
	/// Enum to indetify the edit mode
	/// </summary>
	public enum e_UomNameEditMode
	{
		/// <summary>
		/// RENAME is 0 and COPY is 1.
		/// </summary>
		RENAME = 0, COPY
	};
}//namespace
