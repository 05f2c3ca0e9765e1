namespace SimCentral.Server.Migration.Parser
{
   /// <summary>
   /// Defines fixed properties data
   /// </summary>
   public class FixedPropertyData
   {
      #region Properties

      /// <summary>
      /// Gets or sets the source line.
      /// </summary>
      /// <value>
      /// The source line.
      /// </value>
      public int SourceLine { get; set; }

      /// <summary>
      /// Gets or sets the property.
      /// </summary>
      /// <value>
      /// The property.
      /// </value>
      public string Property { get; set; }

      /// <summary>
      /// Gets or sets the id of the set.
      /// </summary>
      /// <value>
      /// The id of the set.
      /// </value>
      public string SetId{get;set;}

      /// <summary>
      /// Gets or sets the value.
      /// </summary>
      /// <value>
      /// The value.
      /// </value>
      public double Value { get; set; }

      /// <summary>
      /// Gets or sets the UOM1.
      /// </summary>
      /// <value>
      /// The UOM1.
      /// </value>
      public string Uom1 { get; set; }
      #endregion
   }
}
