using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;

using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;

using static CalnoRa.Lic;

namespace SimCentral.Server.FrontEnd
    {
    /// <summary>
    /// Library write checks. The licence check runs before every early return, so even a call
    /// without a library is checked.
    /// </summary>
    internal static class LibrarySupport
        {
        // This FrontEnd command extension method is for changelog 1370.
        // Every command that writes to a library must first call this to determine whether the user has the appropriate licences.  
        // If they do then it propogates the libModified flag to the properties.xml file via the ISimManager.
        // When that command is finished it can call the notify method to notify all connected clients about the lib change.
        public static void RepositoryLibraryBeingModified(this Command @this, ISimSessionInternal simSession, [CanBeNull]Library library = null)
            {
            // Check the license every call
            string msg;
            // A missing admin licence is reported through RaiseLicenseError with the message from
            // the licence check.
            if (!simSession.IsFeatureLicensed(Id.DesktopUnifiedAdminPriv, out msg))
                {
                @this.RaiseLicenseError(msg);
                }

            // short circuit if no lib passed
            if (library == null)
                {
                return;
                }

            // short circuit if this lib isn't one of the immutable ones
            if (!LibManager.ProductLibs.Contains(((SimObject)library).Name))
                {
                return;
                }

            // short circuit if we've already tagged the lib.
            if (!LibManager.UpdateModifiedProductLibs(((SimObject)library).Name))
                {
                return;
                }

            // nudge existing clients
            @this.Communication.NotifyClients(library,
                    new UnitOfWorkMsg()
                        {
                            Namespace = NamespaceKey.NamespacePrefix.Lib,
                            NameKey = string.Empty,
                            ItemType = "Libraries",
                            DirtyItems = new[]
                                               {
                                                   new ItemMsg()
                                                       {
                                                           // Library is cast to SimObject to read Name. This
                                                           // assumes every Library passed here is a SimObject.
                                                           Name = ((SimObject)library).Name,
                                                           ItemType = nameof(Library),
                                                           Strings = new  System.Collections.Generic.Dictionary<string, string>()
                                                              {
                                                                  {"StatusMsg", "Standard library has been modified since installation"}
                                                              }
                                                       }
                                               }
                        });
            return;
            }
        }
    }
