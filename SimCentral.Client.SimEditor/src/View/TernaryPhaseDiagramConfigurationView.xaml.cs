namespace SimCentral.Client.SimEditor.View
{
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for TernaryPhaseDiagramConfigurationView.xaml.
   /// </summary>
   public partial class TernaryPhaseDiagramConfigurationView : UserControl
   {
      #region ctor

      /// <summary>
      /// Initializes a new instance of the <see cref="TernaryPhaseDiagramConfigurationView"/> class.
      /// </summary>
      public TernaryPhaseDiagramConfigurationView()
      {
         // Builds the element tree declared in the XAML, which is empty, so this panel shows no
         // settings controls until content is added to the markup.
         this.InitializeComponent();
      }

      #endregion
   }
}
