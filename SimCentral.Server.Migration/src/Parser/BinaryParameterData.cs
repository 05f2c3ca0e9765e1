namespace SimCentral.Server.Migration.Parser
{
   /// <summary>
   /// Defines binary parameter data
   /// </summary>
   public class BinaryParameterData
   {
      #region Properties

      /// <summary>
      /// The line number in the source file, kept for messages.
      /// </summary>
      public int SourceLine { get; set; }

      /// <summary>
      /// Gets or sets the property.
      /// </summary>
      /// <value>
      /// The property.
      /// </value>
      public string Param { get; set; }

      /// <summary>
      /// Gets or sets the UOM.
      /// </summary>
      /// <value>
      /// The UOM.
      /// </value>
      public string Uom { get; set; }

      /// <summary>
      /// Gets or sets the comp1.
      /// </summary>
      /// <value>
      /// The comp1.
      /// </value>
      public string Comp1 { get; set; }

      /// <summary>
      /// Gets or sets the comp2.
      /// </summary>
      /// <value>
      /// The comp2.
      /// </value>
      public string Comp2 { get; set; }

      /// <summary>
      /// Gets or sets the ij.
      /// </summary>
      /// <value>
      /// The ij.
      /// </value>
      public double? Ij { get; set; }

      /// <summary>
      /// Gets or sets the ji.
      /// </summary>
      /// <value>
      /// The ji.
      /// </value>
      public double? Ji { get; set; }

      #endregion
   }
}
