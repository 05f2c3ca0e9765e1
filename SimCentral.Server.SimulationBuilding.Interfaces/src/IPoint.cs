namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Information about something to retrieve value for in running simulation
   /// </summary>
   public interface IPoint
   {
      /// <summary>
      /// Object id of the variable producing the value
      ///
      /// This value is given by the EM and used by the DataManager to message updates to the DM
      /// </summary>
      long ObjectId { get; }

      /// <summary>
      /// Unique Id of the variable producing the value
      ///
      /// this value is unique for each simObject on the journal.
      /// </summary>
      long UniqueId { get; }

      /// <summary>
      /// A local name for this point 
      /// </summary>
      /// <remarks>this allows clients to filter points for interest</remarks>
      string ObjectName { get; }

      /// <summary>
      /// This should not be used in performance code branch as it is deprecated
      /// </summary>
      [System.Obsolete("This should not be used in performance code branch as it is deprecated")]
      string OriginalFullName { get; }

      /// <summary>
      /// Contains the value of the point as a double
      /// </summary>
      double Value { get; }

      /// <summary>
      /// Returns the value of a matrix point for the 2 requested indices
      /// </summary>
      /// <param name="index1"></param>
      /// <param name="index2"></param>
      /// <returns></returns>
      double GetValue(int index1, int index2);
   }
}
