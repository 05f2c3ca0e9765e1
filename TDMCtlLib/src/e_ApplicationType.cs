using System;
using System.Windows.Forms;

namespace TDMCtlLib
{
    /// <summary>
    /// Enum used to identify whether the application hosting TDMCtlLib is EXCEL, TDM or OTHERS
    /// </summary>
    public enum e_ApplicationType
    {
        /// <summary>
        /// Values are 0, 1, 2 in this order.
        /// </summary>
        EXCEL, TDM, OTHERS,
        // Names the regression controls use: comma-separated clipboard data is read as Excel's,
        // plain text as TDM's grid text.
        e_DataGrid = EXCEL, LEAP = EXCEL, e_Excel = TDM, LINUX = TDM
    };
}//end namespace
