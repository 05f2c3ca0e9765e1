using Microsoft.Office.Tools.Excel;

namespace SimCentral.ExcelAddIn
{
    /// <summary>
    /// What the add-in's code reaches from anywhere (the part VSTO generates for an add-in): the
    /// running add-in and the factory of Office objects its host hands it.
    /// </summary>
    internal static partial class Globals
    {
        internal static ThisAddIn Report { get; set; }

        internal static ApplicationFactory Factory { get; set; }
    }
}
