using System.Windows.Controls;

namespace Ixvoto.Utilities.View
{
    /// <summary>
    /// Base of the client's views (048's editor, 047's simulation view, 050's filter view): a user control whose
    /// view model is its data context.
    /// </summary>
    public class IxvotoViewBase : UserControl
    {
        /// <summary>The view model the view shows (its data context).</summary>
        public object ViewModel
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
