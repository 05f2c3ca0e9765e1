using System;
using System.Windows.Forms;


namespace TDMCtlLib
{
		/// <summary>
		/// Enum to identify the proper size mode for the control/dialog form
		/// </summary>
    public enum SizeMode
    {
        /// <summary>
        /// Scrollable is 0 and RatioStretch is 1.
        /// </summary>
        Scrollable, RatioStretch,
        Normal = Scrollable, Zoom = RatioStretch
    };//enum

}//end namespace
