using System.Windows.Controls;

namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for EquationKeywordView.xaml
   /// </summary>
   public partial class EquationKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public EquationKeywordView()
      {
         // Builds the equation keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
