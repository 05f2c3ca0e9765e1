using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Points at another sim object by name and by object id, and tracks its revision to spot
   /// changes.
   /// </summary>
   public interface IReference : ISimObject
   {
      /// <summary>
      /// Revision of the object that the reference was last updated for.
      /// </summary>
      int LastReferenceObjectRevision { get; }

      /// <summary>
      /// If a object with the same revision number is detected, do nothing.  If a different revision is detected,
      /// or the revision has not been cached, gets the current referenced object revision.
      /// </summary>
      /// <param name="simObject">The referenced object</param>
      void CompareAndUpdateRevision(ISimObject simObject);

      /// <summary>
      /// Replaces oldName with newName in the referenced name; isConnector marks the renamed object
      /// as a connector.
      /// </summary>
      void Rename(string oldName, string newName, bool isConnector);

      /// <summary>
      /// This is called once to set the ID of the referenced variable after the ID has been assigned by the EM.  In
      /// the very rare case that the user has deleted and recreated a variable, it is necessary to update reference 
      /// links like TimeSeries, CurveMonitors, ParamMonitors, etc. Applications using this interface should not need
      /// to access this function
      /// </summary>
      long ReferencedObjectId { get; set; }

      /// <summary>
      /// Caches the name of the referenced object
      /// </summary>
      string CachedReferenceName { get; set; }

      /// <summary>
      /// Takes the name of the referenced object and resolves the ObjectID from the running simulation.
      /// </summary>
      /// <param name="sim"></param>
      /// <param name="varParamName"></param>
      void CacheReferencedObjectId(ISimulationInternal sim, string varParamName);

      /// <summary>
      /// Clears the reference to the object, to be called when the clients copies the Gmf to another sim
      /// </summary>
      void ClearCachedReferenceObjectId();
   }
}
