using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for VariableKeywordView.xaml
   /// </summary>
   public partial class VariableKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public VariableKeywordView()
      {
         // Builds the variable keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
