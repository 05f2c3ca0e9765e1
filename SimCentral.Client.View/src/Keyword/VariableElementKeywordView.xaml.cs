using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for VariableElementKeywordView.xaml
   /// </summary>
   public partial class VariableElementKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public VariableElementKeywordView()
      {
         // Builds the variable element keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
