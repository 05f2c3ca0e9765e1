namespace SimCentral.Server.Migration.Interfaces
{
   using SimCentral.Server.LibraryManagement.Interfaces;

   /// <summary>
   /// Imports a fluid written in another program's format into a library.
   /// </summary>
   public interface IMigrationProcessor
   {
      /// <summary>
      /// Creates the fluid type of the file in the library; null when the file cannot be parsed.
      /// </summary>
      /// <param name="ppdxMemoryStream">The text of the file.</param>
      /// <param name="ikcFileName">The file's name, which names the fluid.</param>
      /// <param name="library">The library that receives the fluid.</param>
      IFluidType Import(string ppdxMemoryStream, string ikcFileName, ILibrary library);
   }
}
