namespace SimCentral.Server.Shared
{
   /// <summary>
   /// Converts a given object id to a proxy object id used by the Opc Server.
   /// </summary>
   public static class ProxyObjectId
   {
      private static bool IsProxyId(
         long objectId )
      {
         // Zero is not a proxy id and maps to itself either way.
         return ( objectId < 0 );
      }

      public static long GetProxyId(
         long objectId )
      {
         // Negation is unconditional, so a value that is already a proxy id comes back positive; 5
         // gives -5 and -5 gives 5.
         return objectId * -1L;
      }

      public static long GetIdFromProxyId(
         long objectId )
      {
         // Non-negative ids are returned unchanged, so conversion back is safe to repeat.
         if( !IsProxyId( objectId ) )
         {
            return objectId;
         }

         return objectId * -1;
      }
   }
}
