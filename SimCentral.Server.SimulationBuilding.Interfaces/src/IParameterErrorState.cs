namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Define Methods and properties for IParameterErrorState.
   /// </summary>
   public interface IParameterErrorState
   {
      /// <summary>
      /// Assigning the arrayIndex that has input out of range warning for array parameters.
      /// This method should be used by a fitServer application to set the warning on the grid
      /// </summary>
      /// <param name="arrayIndex">Index for the array parameter</param>
      /// <param name="hasError"><c>False</c> By default, You may need to set it to <c>True</c>if there is an error.</param>
      void SetInputOutOfRangeError(int arrayIndex, bool hasError);
 
      /// <summary>
      /// Returns true if any of the variables/array elements have the InputOutOfRange error.
      /// </summary>
      /// <param name="arrayIndex">Index for the array parameter</param>
      bool HasInputOutOfRangeError(int arrayIndex);

      /// <summary>
      /// Assigning the arrayIndex that have input error for array parameter.
      /// This method should be used by a Scilab application to set the warning on the grid.
      /// This is applicable only for array parameter where not all the elements are set - in that case this flag will be set to WARNING.
      /// </summary>
      /// <param name="arrayIndex">Index for the array parameter</param>
      /// <param name="hasError"><c>False</c> By default, You may need to set it to <c>True</c>if there is an error.</param>
      void SetInputError(int arrayIndex, bool hasError);

      /// <summary>
      /// Returns true if any of the elements (if array parameter) is not set properly.  A instance value that is not filled in will be flagged as 
      /// having an input error for the array element.
      /// </summary>
      /// <param name="arrayIndex">Index for the array parameter</param>
      bool HasInputError(int arrayIndex);

      /// <summary>
      /// Returns the error state table error object
      /// </summary>
      IErrorReport ErrorStateOwner { get; }
   }
}
