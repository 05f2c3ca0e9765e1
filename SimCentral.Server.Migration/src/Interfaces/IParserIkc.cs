namespace SimCentral.Server.Migration.Interfaces
{
   /// <summary>
   /// Reads a PPDX keyword file (.ikc) and imports its data into a thermo user library.
   /// </summary>
   public interface IParserIkc
   {
      /// <summary>
      /// The file's components and binary parameter sets; null when the text cannot be parsed.
      /// </summary>
      IIkcDocument ParseIkcFile(string ikcText);

      /// <summary>
      /// Writes the file's components, their data and its binary banks into the thermo user
      /// library named after the file.
      /// </summary>
      void TriggerPPDXImport(string ikcFileName, string ikcText);
   }
}
