/*
 * Forwards UpdatePetroComponent to the LibraryManager helper. The method logs the command, packs
 * the library, fluid, component name, NBP, SPGR, MW and apiOptions into an ExpandoObject, and
 * awaits the helper. A string reply starting with "$EXCEPTION" or "$TIMEOUT" becomes an
 * InvalidOperationException or TimeoutException, and any other reply is returned as object.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataServices;
using SimCentral.Client.Test.API.Adapter;
using SimCentral.Client.Test.API.Clients;
using SimCentral.Client.Test.API.Entity;
using SimCentral.Client.Test.API.Helper;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Export
{
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
     {
        /// <summary>
        // <ApiMember>
        // <Name>UpdatePetroComponent</Name>
        // <Instance>false</Instance>
        // <ReturnType>Boolean.Value</ReturnType>
        // <Parameter Name="libName">String.InOut</Parameter>
        // <Parameter Name="fluidName">String.InOut</Parameter>
        // <Parameter Name="componentName">String.InOut</Parameter>
        // <Parameter Name="NBP">Number.InOut</Parameter>
        // <Parameter Name="SPGR">Number.InOut</Parameter>
        // <Parameter Name="MW">Number.InOut</Parameter>
        // <Description></Description>
        // </ApiMember>
        /// </summary>
        public async Task<object> UpdatePetroComponent(string libName, string fluidName, dynamic componentName, dynamic NBP, dynamic SPGR, dynamic MW, dynamic apiOptions=null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdatePetroComponent";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage); 
                    
                                // No timeOut member is set, so no timeout is sent. componentName,
                                // NBP, SPGR and MW are dynamic and stored in whatever type the
                                // caller gives.
                                dynamic expando = new ExpandoObject();expando.libName = libName; expando.fluidName = fluidName; expando.componentName = componentName; expando.NBP = NBP; expando.SPGR = SPGR; expando.MW = MW; expando.apiOptions = apiOptions; dynamic returnValue=null;
   // The arguments are dynamic, so the helper call is bound at run time. The reply is tested only
   // when it is a string, using case-insensitive prefix matching.
   try{ returnValue = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdatePetroComponent(expando); string message = returnValue as string; if (message != null && message.StartsWith("$EXCEPTION",StringComparison.CurrentCultureIgnoreCase))

                              throw new InvalidOperationException(message);                              
                          if (message != null && message.StartsWith("$TIMEOUT",StringComparison.CurrentCultureIgnoreCase))

                              throw new TimeoutException(message);                              
                          // The reply is returned as object, so no bool conversion happens and a
                          // non-marker string reaches the caller as a normal result. The catch
                          // only rewraps binder failures raised while a string reply is held.
                          return returnValue;
                
                              
                                }catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (returnValue is string) {throw new InvalidOperationException(returnValue);}
    }
        
        
    }
}
