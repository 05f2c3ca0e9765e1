/*
 * Pairs a session with the managers it uses. The managers are required when the struct is
 * constructed, but the session is not checked, so reading SessionId with a null session throws.
 */
using System;

using JetBrains.Annotations;

namespace SimCentral.Server.Shared
{
   public struct SessionDetail
   {
      public ISimSessionInternal SimSession;

      [NotNull]
      public readonly IServerManagers Managers;

      /// <summary>
      /// default(SessionDetail) skips this constructor and leaves Managers null.
      /// </summary>
      public SessionDetail(
         ISimSessionInternal simSession
         , IServerManagers managers )
      {
         if( managers == null )
         {
            throw new ArgumentNullException( "managers" );
         }

         SimSession = simSession;
         Managers = managers;
      }

      public readonly int SessionId
      {
         get
         {
            return SimSession.SessionId;
         }
      }
   }
}
