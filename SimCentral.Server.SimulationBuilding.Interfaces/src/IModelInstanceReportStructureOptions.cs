namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Formatting and filter options for ModelInstanceReportWithOptions.
   /// </summary>
   public interface IModelInstanceReportStructureOptions
   {
      /// <summary>
      /// Provide a list of structure elements to filter (include or exclude) from the report.
      /// </summary>
      ModelInstanceReportOptions ModelInstanceReportOptions { get; }

      /// <summary>
      /// Format string applied to numeric values in the report.
      /// </summary>
      string ValueNumberFormat { get; }
      /// <summary>
      /// Width for the name column; it is held as a string, not a number.
      /// </summary>
      string VariableOrParameterNameWidth { get; set; }
      /// <summary>
      /// Width for the value column; it is held as a string, as the name width is.
      /// </summary>
      string VariableOrParameterValueWidth { get; set; }
   }
}
