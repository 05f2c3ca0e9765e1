using System.Windows.Controls;

namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for TrendKeywordView.xaml
   /// </summary>
   public partial class TrendKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public TrendKeywordView()
      {
         // Builds the trend keyword table declared in the XAML.
         InitializeComponent();
      }
    }
}
