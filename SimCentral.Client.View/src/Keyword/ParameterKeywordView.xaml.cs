using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for ParameterKeywordView.xaml
   /// </summary>
   public partial class ParameterKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public ParameterKeywordView()
      {
         // Builds the parameter keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
