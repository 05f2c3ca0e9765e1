/*
 * Updates quaternary interaction parameters of a fluid in a library through a method exported to
 * scripts. A shared helper unpacks the dynamic script input into typed fields, and the parameter
 * values are normalized to doubles. All arguments are then sent as one ordered object array to the
 * remote "ILibraryManager" operation of the same name. The JSON string in the response is turned
 * into an array of booleans.
 */
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Interfaces;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.Utilities.Serialization;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        /// <summary>
        /// The attributes describe the method for script callers; the example passes four parameter
        /// names together with four numeric values.
        /// </summary>
        [
        ExportMethod("Update quaternary interaction parameter on a fluid"),
        MethodParameter("libName: string", "library name"),
        MethodParameter("fluidName: string", " fluid name"),
        MethodParameter("firstComponent: string", "first component name"),
        MethodParameter("secondComponent: string", "second component name"),
        MethodParameter("thirdComponent: string", "third component name"),
        MethodParameter("fourthComponent: string", "fourth component name"),
        MethodParameter("interactionParameterName: string | string[]", "Quaternary interaction parameter name like 'aij' or array of parameter names like ['aij', 'aji' , 'bij', 'bji']"),
        MethodParameter("methodName: string", "method name"),
        MethodParameter("value: number | number[]", "parameter value or array of parameter values"),
        MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)"),
        MethodReturn("boolean | boolean[]", "boolean or boolean array if the fluid was updated or not"),
        MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    quaternaryParametersUpdated = lm.UpdateQuaternaryInteractionParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""H3O+"", ""Cl-"", ""HCl"", [""aij"",""aji"",""bij"",""bji""], ""eNRTL"",[1.1,0.5,0.6,0.7]).Result;
    for quaternaryParameterUpdated in quaternaryParametersUpdated:
      print(quaternaryParameterUpdated);
</code>
<code lang=""cs"">
    //Example
    var quaternaryParametersUpdated = await lm.UpdateQuaternaryInteractionParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""H3O+"", ""Cl-"", ""HCl"", new string[]{""aij"",""aji"",""bij"",""bji""}, ""eNRTL"", new double[]{1.1,0.5,0.6,0.7});
    foreach(var quaternaryParameterUpdated in quaternaryParametersUpdated)
    {
       Console.WriteLine(quaternaryParameterUpdated);
    }
</code>
<para>
    Above examples updates ternary interaction parameters ""aij, aji, bij, bji"" for ""Fluids"" Library having Fluid ""HCl_eNRTL"" for components ""H2O, H3O+, Cl-, HCl"" with Method Name ""eNRTL"".
    Success status is printed to the output console.
</para>
        ")
        ]
        public async Task<object> UpdateQuaternaryInteractionParameter(dynamic input)
        {
            // The helper fills the fields shared with other interaction updates (library, fluid,
            // first two components, parameter names, method name, values and timeout); the last
            // two components are read here directly.
            GetFirstTwoParameters(input, out string libName, out string fluidName, out string firstComponent, out string secondComponent, out object interactionParameterName, out string methodName, out dynamic values, out int timeout);
            // thirdComponent and fourthComponent stay dynamic, so whatever the script passed is
            // forwarded without a string cast.
            var thirdComponent = input.thirdComponent;
            var fourthComponent = input.fourthComponent;
            if (values != null)
            {
                // If the array conversion gives a result, values becomes a double array; if it
                // yields null, the single-value conversion to double is used instead, so both a
                // lone number and a list are accepted. A null value skips conversion and is sent
                // as null.
                values = SystemHelper.ConvertToNetArray<double>(values) ?? SystemHelper.ConvertTo<double>(values, out bool converted);
            }
            // This element order is the order in which the arguments reach the remote operation,
            // so it has to stay in step with that operation's signature.
            object[] parameters = new object[] { libName, fluidName, firstComponent, secondComponent , thirdComponent , fourthComponent, interactionParameterName, methodName, values };
            // ConfigureAwait(false) lets the continuation run without resuming on the captured
            // context; the timeout comes from the caller's apiOptions.
            var response = await HelperDirectAccess.Execute("ILibraryManager", "UpdateQuaternaryInteractionParameter", parameters, clientDataModel.ClientDataAccess, timeout).ConfigureAwait(false);
            // The response value is always parsed as a JSON bool array, whether one parameter name
            // or several were given.
            return JsonConvert.DeserializeObject<bool[]>(response.Value);
        }



        /// <summary>
        /// Reads the common fields from the dynamic input and returns them through out parameters;
        /// a non-null field that is not a string makes its string cast throw.
        /// </summary>
        private void GetFirstTwoParameters(dynamic input, out string libName, out string fluidName, out string firstComponent, out string secondComponent, out dynamic interactionParameterName, out string methodName, out dynamic values, out int timeout)
        {
            libName = (string)input.libName;
            fluidName = (string)input.fluidName;
            firstComponent = (string)input.firstComponent;
            secondComponent = (string)input.secondComponent;

            interactionParameterName = input.interactionParameterName;
            if (interactionParameterName != null)
            {
                // The names get the same fallback as the values: a list becomes a string array,
                // otherwise the input is converted to a single string. Null is left as null.
                interactionParameterName = SystemHelper.ConvertToNetArray<string>(interactionParameterName) ?? SystemHelper.ConvertTo<string>(interactionParameterName, out bool converted);
            }

            methodName = (string)input.methodName;
            // The input field is named value, singular, while the out parameter is values.
            values = input.value;
            // The raw apiOptions object is turned into an ApiOptions instance, and its Timeout
            // value becomes the timeout of the remote call.
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            timeout = (options.Timeout).Value;
        }
    }
}
