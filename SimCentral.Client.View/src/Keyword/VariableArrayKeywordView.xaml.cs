using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for VariableArrayKeywordView.xaml
   /// </summary>
   public partial class VariableArrayKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public VariableArrayKeywordView()
      {
         // Builds the variable array keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
