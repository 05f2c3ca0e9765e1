namespace SimCentral.Client.ViewModel.Factory
{
   using System.IO;

   // <summary>
   // Default empty help view instance
   // </summary>
   public class EmptyHelpView : IHelpView
   {
      // <summary>
      // Gets or sets a value indicating whether this instance is loaded.
      // </summary>
      // <value>
      //   <c>true</c> if this instance is loaded; otherwise, <c>false</c>.
      // </value>
      public bool IsLoaded { get; set; }

      // <summary>
      // Gets or sets a value indicating whether this instance is saved.
      // </summary>
      // <value>
      //   <c>true</c> if this instance is saved; otherwise, <c>false</c>.
      // </value>
      public bool IsSaved { get; set; }

      // <summary>
      // Gets or sets a value indicating whether this instance is edited.
      // </summary>
      // <value>
      //   <c>true</c> if this instance is edited; otherwise, <c>false</c>.
      // </value>
      public bool IsEdited { get; set; }

      // <summary>
      // This api is to just confirm whether it has been called in getting passed by unit test.
      // </summary>
      // <param name="stream">Stream to indicate data to be loaded.</param>
      public void Load(Stream stream)
      {
         // Only records that the call happened; the stream is neither read nor disposed.
         this.IsLoaded = true;
      }

      // <summary>
      // This api is to just confirm whether it has been called in getting passed by unit test.
      // </summary>
      // <param name="stream">Stream to indicate data to be saved.</param>
      public void Save(Stream stream)
      {
         // Only records that the call happened; nothing is written to the stream and it is not
         // disposed.
         this.IsSaved = true;
      }

      // <summary>
      // This api is to just confirm whether it has been called in getting passed by unit test.
      // </summary>
      // <param name="isEditable">if set to <c>true</c> then it is Editable.</param>
      public void Edit(bool isEditable)
      {
         // Flags the call regardless of isEditable, so IsEdited is true after Edit(false) as well.
         this.IsEdited = true;
      }
   }
}
