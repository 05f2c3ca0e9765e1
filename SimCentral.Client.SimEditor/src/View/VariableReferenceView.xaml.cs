namespace SimCentral.Client.SimEditor.View
{
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for VariableReferenceView.xaml.
   /// </summary>
   public partial class VariableReferenceView : UserControl
   {
      #region ctor

      /// <summary>
      /// Initializes a new instance of the <see cref="VariableReferenceView"/> class.
      /// Default ctor.
      /// </summary>
      public VariableReferenceView()
      {
         // Creates the five named editors in XAML order; they are internal fields, so code in this
         // assembly can reach them.
         this.InitializeComponent();
      }

      #endregion
   }
}
