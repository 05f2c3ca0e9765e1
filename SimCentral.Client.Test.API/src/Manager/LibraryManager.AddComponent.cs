/*
 * Adds one or more components to a fluid in a library. It packs the script input into a
 * six-element parameter array and forwards it to the remote ILibraryManager AddComponent operation
 * through HelperDirectAccess. A single string name is wrapped into one-element arrays, while array
 * input is converted to .NET string arrays, with aliases falling back to the component names. The
 * service's JSON boolean array comes back as a single bool when it holds one element. A failed
 * response becomes an exception carrying the service's message.
 */
using SimCentral.Client.DataServices;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using System.Threading.Tasks;
using SimCentral.Client.Test.API;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;

using SimCentral.Client.DataServices.Interfaces;
using System.Threading;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        [ExportMethod("Add fluid components")]
        [MethodParameter("libName: string", "library name")]
        [MethodParameter("fluidName: string", " fluid name")]
        [MethodParameter("databankName: string", " databank name like System:SIMSCI")]
        [MethodParameter("componentName: string | string[]", " component names like 'Acetone' or array of component names like ['Acetone', 'Methane']")]
        [MethodParameter("timeOut?: number", "timeout for the operation to complete")]
        [MethodParameter("aliasComponentName?: string | string[] | null", " component names like 'Acetone' or array of component names like ['Acetone', 'Methane']")]
        [MethodParameter("casNumber?: string | string[] | null", " casN number of the component like '100-10-1' or array of casN numbers like {'100-10-1', '100-10-2'}")]
        [MethodReturn("boolean | boolean[]", "boolean or boolean array if the components were created or not")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1 - Petro component
    petroComponentsAdded = lm.AddComponent(""Fluids"",""HCl_eNRTL"", null ,[""Petro1"",""Petro2""]).Result;
    for petroComponentAdded in petroComponentsAdded:
      print(petroComponentAdded);
    #Example 2 - Library component
    libraryComponentsAdded = lm.AddComponent(""Fluids"",""HCl_eNRTL"", ""System:ELECTRL"", [""H3O+"",""Cl-""]).Result;
    for libraryComponentAdded in libraryComponentsAdded:
      print(libraryComponentAdded);
</code>
<code lang=""cs"">
    //Example 1 - Petro component
    var petroComponentsAdded = await lm.AddComponent(""Fluids"",""HCl_eNRTL"",null ,new string[]{""Petro1"",""Petro2""});
    foreach(var petroComponentAdded in petroComponentsAdded)
    {
       Console.WriteLine(petroComponentAdded);
    }
    //Example 2 - Library component
    var libraryComponentsAdded = await lm.AddComponent(""Fluids"",""HCl_eNRTL"", ""System:ELECTRL"", new string[]{""H3O+"",""Cl-""});
    foreach(var libraryComponentAdded in libraryComponentsAdded)
    {
       Console.WriteLine(libraryComponentAdded);
    }
</code>
<para>
    Example 1 adds Petro components Petro1 and Petro2 to the HCl_eNRTL fluid in the Fluids library.
    Example 2 adds library components H3O+ and Cl- from the System:ELECTRL databank to the HCl_eNRTL fluid in the Fluids library.
</para>
        ")]
        public async Task<object> AddComponent(dynamic input)
        {
            dynamic componentName = input.componentName;
            dynamic aliasComponentName = input.aliasComponentName;
            dynamic casNumber = input.casNumber;
            // The type name is compared directly, so only a plain .NET string takes this branch;
            // any script-side array goes to the conversion branch below.
            if (componentName.GetType().Name == "String")
            {
                // The alias and CAS values are wrapped as given, even when null, so a missing
                // alias becomes a one-element array holding null rather than falling back to the
                // component name.
                componentName = new string[] { input.componentName };
                aliasComponentName = new string[] { input.aliasComponentName };
                casNumber = new string[] { input.casNumber };
            }
            else
            {
                if (componentName != null)
                {
                    componentName = SystemHelper.ConvertToNetArray<string>(componentName);
                }
                if (aliasComponentName != null)
                {
                    aliasComponentName = SystemHelper.ConvertToNetArray<string>(aliasComponentName);
                }
                if (casNumber != null)
                {
                    casNumber = SystemHelper.ConvertToNetArray<string>(casNumber);
                }
                // The fallback applies only on the array path: with names ["Acetone","Methane"]
                // and no aliases, the same array is sent as both names and aliases, while
                // casNumber stays null.
                if (aliasComponentName == null)
                {
                    aliasComponentName = componentName;

                }
            }
            // The remote method reads these positionally, so the order libName, fluidName,
            // databankName, names, aliases, CAS numbers must be kept.
            object[] parameters = new object[6] { input.libName, input.fluidName, input.databankName, componentName, aliasComponentName, casNumber };
            // A caller-supplied timeout is cast to int; otherwise the configured API default is
            // used.
            int timeOut = input.timeOut != null ? (int)input.timeOut : SystemHelper.Instance.Value.ApiOptions.Timeout.Value;
            var response = await HelperDirectAccess.Execute("ILibraryManager", "AddComponent", parameters, clientDataModel.ClientDataAccess, timeOut).ConfigureAwait(false);
            if (response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success)
            {
                var converter = JsonConvert.DeserializeObject<bool[]>(response.Value);
                // The service returns one flag per component: "[true,false]" is returned as the
                // bool array, while "[true]" is returned as a single boxed true.
                return converter.Length > 1 ? converter : (object)converter[0];
            }
            else
            {
                // On any non-success state, the payload is read as a Response and its Value
                // becomes the exception message.
                throw new Exception(JsonConvert.DeserializeObject<Response>(response.Value).Value);
            }
        }
    }
}
