/*
 * Builds a PrimaryKey from text; if the constructor throws, it logs the exception and returns
 * null, so callers must check for null.
 */
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.Shared
{
   public static class PrimaryKeyFactory
   {
      #region Public static methods
      public static PrimaryKey CreatePrimaryKey(
         string input )
      {
         try
         {
            return new PrimaryKey( input );
         }
         catch( System.Exception ex )
         {
            LogUtilities.LogError( ex );
            return null;
         }
      }
      #endregion
   }
}
