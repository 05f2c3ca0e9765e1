using System;
using System.Windows;
using System.Windows.Interop;

namespace SimCentral.ExcelAddIn.Utilities.View.Helpers
{
    public static class ViewServiceHelper
    {
        /// <summary>
        /// Makes Excel's main window the dialog's owner, so that it shows in front of Excel and
        /// centred on it.
        /// </summary>
        public static void SetOwner(Microsoft.Office.Interop.Excel.Application excel, Window window)
        {
            new WindowInteropHelper(window).Owner = new IntPtr(excel.Hwnd);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}

namespace SimCentral.ExcelAddIn.Utilities.View.View
{
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
