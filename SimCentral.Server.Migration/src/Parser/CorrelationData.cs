namespace SimCentral.Server.Migration.Parser
{
   using System.Collections.Generic;

   /// <summary>
   /// Defines correlation data
   /// </summary>
   public class CorrelationData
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
      /// Gets or sets the phase.
      /// </summary>
      /// <value>
      /// The phase.
      /// </value>
      public string Phase { get; set; }

      /// <summary>
      /// Gets or sets the id of the set..
      /// </summary>
      /// <value>
      /// The id  of the set.
      /// </value>
      public string SetId { get; set; }

      /// <summary>
      /// Gets or sets the name of the correlation.
      /// </summary>
      /// <value>
      /// The correlation.
      /// </value>
      public string Correlation { get; set; }

      /// <summary>
      /// Gets or sets the temperature UOM.
      /// </summary>
      /// <value>
      /// The temperature UOM.
      /// </value>
      public string TempUom { get; set; }

      /// <summary>
      /// Gets or sets the temperature UOM line.
      /// </summary>
      /// <value>
      /// The temperature UOM line.
      /// </value>
      public int TempUomLine { get; set; }

      /// <summary>
      /// Gets or sets the PROP UOM.
      /// </summary>
      /// <value>
      /// The PROP UOM.
      /// </value>
      public string PropUom { get; set; }

      /// <summary>
      /// Gets or sets the PROP UOM line.
      /// </summary>
      /// <value>
      /// The PROP UOM line.
      /// </value>
      public int PropUomLine { get; set; }

      /// <summary>
      /// Gets or sets the lower bound.
      /// </summary>
      /// <value>
      /// The lower bound.
      /// </value>
      public double? LowerBound { get; set; }


      /// <summary>
      /// Gets or sets the upper bound.
      /// </summary>
      /// <value>
      /// The upper bound.
      /// </value>
      public double? UpperBound { get; set; }

      /// <summary>
      /// Gets or sets the coeffs.
      /// </summary>
      /// <value>
      /// The coeffs.
      /// </value>
      public List<double> Coeffs { get; set; }

      #endregion
   }
}
