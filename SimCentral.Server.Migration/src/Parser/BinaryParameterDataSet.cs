namespace SimCentral.Server.Migration.Parser
{
   using System.Collections.Generic;

   /// <summary>
   /// Defines data block for each parameter set
   /// </summary>
   public class BinaryParameterDataSet
   {

      #region Properties

      public string Method { get; set; }

      public string Phases { get; set; }

      public string SetId { get; set; }

      /// <summary>
      /// Henry handling reads this as a set of solute interactions; it must be non-null whenever
      /// the set is not null.
      /// </summary>
      public HashSet<BinaryParameterData> Interactions { get; set; }

      #endregion
   }
}
