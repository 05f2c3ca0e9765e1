using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for ParameterArrayKeywordView.xaml
   /// </summary>
   public partial class ParameterArrayKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public ParameterArrayKeywordView()
      {
         // Builds the parameter array keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
