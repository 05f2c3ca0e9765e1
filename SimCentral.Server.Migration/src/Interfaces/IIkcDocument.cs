namespace SimCentral.Server.Migration.Interfaces
{
   using System.Collections.Generic;
   using SimCentral.Server.Migration.Parser;

   /// <summary>
   /// What a parsed PPDX keyword file holds.
   /// </summary>
   public interface IIkcDocument
   {
      /// <summary>
      /// The components by their name in the file.
      /// </summary>
      IDictionary<string, Component> Components { get; }

      /// <summary>
      /// The binary parameter sets, in the order the import writes their banks.
      /// </summary>
      IList<BinaryParameterDataSet> BinaryDataSetList { get; }
   }
}
