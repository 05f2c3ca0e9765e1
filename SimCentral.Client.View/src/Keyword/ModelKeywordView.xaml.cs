using System.Windows.Controls;


namespace SimCentral.Client.View.Keyword
{
   /// <summary>
   /// Interaction logic for ModelKeywordView.xaml
   /// </summary>
   public partial class ModelKeywordView : UserControl 
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public ModelKeywordView()
      {
         // Builds the model keyword table declared in the XAML.
         InitializeComponent();
      }
   }
}
