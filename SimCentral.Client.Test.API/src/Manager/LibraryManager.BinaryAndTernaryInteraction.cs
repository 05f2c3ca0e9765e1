/*
 * Forwards updates of binary and ternary interaction parameters on a library fluid to the remote
 * ILibraryManager service. Each method unpacks its dynamic input through GetFirstTwoParameters
 * into library, fluid, component, parameter name, method, value and timeout fields, and normalizes
 * the value. It then packs the fields into a positional object array and awaits
 * HelperDirectAccess.Execute with the client data access and that timeout. The response's Value is
 * parsed as a JSON array of booleans, one per parameter. The binary method unwraps a one-element
 * result to a single boolean, while the ternary method returns the array.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("Library")]
    public partial class LibraryManager : IHelper
    {
        /// <summary>
        /// UpdateBIPParameter() updates binary interaction parameter for a fluid.
        /// </summary>
        [ExportMethod("Update binary interaction parameter on a fluid")]
        [MethodParameter("libName: string", "library name")]
        [MethodParameter("fluidName: string", " fluid name")]
        [MethodParameter("firstComponent: string", "first component Name")]
        [MethodParameter("secondComponent: string", "second component Name")]
        [MethodParameter("interactionParameterName: string | string[]", "Binary interaction parameter name like 'aij' or array of parameter names like ['aij', 'bij']")]
        [MethodParameter("methodName: string", "method name")]
        [MethodParameter("value: string | string[]", "parameter value or array of parameter values")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean | boolean[]", "boolean or boolean array if the fluid was updated or not")]
        [MethodExample( @"
[[[examplefile]]]
<code lang=""python"">
    #Example
    bipParametersUpdated = lm.UpdateBIPParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""HCl"", [""aij"",""aji""], ""eNRTL"",[1.1,0.5]).Result;
    for bipParameterUpdated in bipParametersUpdated:
      print(bipParameterUpdated);
</code>
<code lang=""cs"">
    //Example
    var bipParametersUpdated = await lm.UpdateBIPParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""HCl"", new string[]{""aij"",""aji""}, ""eNRTL"", new string[]{1.1,0.5});
    foreach(var bipParameterUpdated in bipParametersUpdated)
    {
       Console.WriteLine(bipParameterUpdated);
    }
</code>
<para>
    Above examples updates binary interaction parameters ""aij, aji"" for ""Fluids"" Library having Fluid ""HCl_eNRTL"" for components ""H2O, HCl"" with Method Name ""eNRTL"".
    Success status is printed to the output console.
</para>
        ")]
        public async Task<dynamic> UpdateBIPParameter(dynamic input)
        {
            string firstComponent;
            string secondComponent;
            string fluidName;
            string libName;
            string methodName;
            dynamic value;
            dynamic interactionParName;
            int timeout;
            bool converted = false;

            // GetFirstTwoParameters fills all eight outputs from the caller's input object,
            // including the timeout taken from apiOptions. The ternary method calls the same
            // helper and then reads its extra component on its own.
            this.GetFirstTwoParameters(input, out libName, out fluidName, out firstComponent, out secondComponent,
                out interactionParName, out methodName, out value, out timeout);

            if (value != null)
            {
                // The array conversion is tried first; null means the value was not a sequence, so
                // it is converted as a single value. Numbers and strings are both taken as given (the
                // server reads them as doubles). The converted flag is overwritten here and again when
                // the inputs are built.
                dynamic tmpValue = SystemHelper.ConvertToNetArray<object>(value);
                if (tmpValue == null)
                    tmpValue = SystemHelper.ConvertTo<object>(value, out converted);
                value = tmpValue;
            }

            // Positional order must match the remote UpdateBIPParameter signature. The last
            // element is rebuilt from input.value: an array conversion is tried first, and the
            // single-value conversion only runs when that yields null.
            var inputValues = new object[] { libName, fluidName, firstComponent, secondComponent, interactionParName, methodName,
                SystemHelper.ConvertToNetArray<object>(input.value) ?? SystemHelper.ConvertTo<object>(input.value, out converted) };
            // ConfigureAwait(false) lets the rest of the method resume on any thread instead of
            // the caller's synchronization context. The timeout limits how long the remote call
            // may take before it is treated as not completed.
            var rspObj = await HelperDirectAccess.Execute("ILibraryManager", "UpdateBIPParameter", inputValues, clientDataModel.ClientDataAccess, timeout).ConfigureAwait(false);
            var response = rspObj as Response;
            // Value holds a JSON string such as "[true,false]", which becomes a bool array with
            // one entry per parameter name sent.
            var parOutputs = JsonConvert.DeserializeObject<bool[]>(response.Value);
            // Passing ["aij","aji"] gives two booleans, so the array is returned. Passing only
            // "aij" gives "[true]", so the plain value true is returned, which matches the
            // "boolean | boolean[]" return type. The cast to dynamic gives both branches of the
            // conditional the same type.
            return parOutputs.Length > 1 ? parOutputs : (dynamic)parOutputs[0];
        }

        /// <summary>
        /// UpdateTernaryInteractionParameter() updates the ternary interaction parameter for a fluid.
        /// </summary>
        [ExportMethod("Update ternary interaction parameter on a fluid")]
        [MethodParameter("libName: string", "library name")]
        [MethodParameter("fluidName: string", " fluid name")]
        [MethodParameter("firstComponent: string", "first component name")]
        [MethodParameter("secondComponent: string", "second component name")]
        [MethodParameter("thirdComponent: string", "third component name")]
        [MethodParameter("interactionParameterName: string | string[]", "Ternary Interaction parameter name like 'aij' or array of parameter names like ['aij', 'aji' , 'bij']")]
        [MethodParameter("methodName: string", "method name")]
        [MethodParameter("value: number | number[]", "parameter value or array of parameter values")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean | boolean[]", "boolean or boolean array if the fluid was updated or not")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    ternaryParametersUpdated = lm.UpdateTernaryInteractionParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""H3O+"", ""Cl-"", [""aij"",""aji"",""bij""], ""eNRTL"",[1.1,0.5,0.6]).Result;
    for ternaryParameterUpdated in ternaryParametersUpdated:
      print(ternaryParameterUpdated);
</code>
<code lang=""cs"">
    //Example
    var ternaryParametersUpdated = await lm.UpdateTernaryInteractionParameter(""Fluids"",""HCl_eNRTL"", ""H2O"", ""H3O+"", ""Cl-"", new string[]{""aij"",""aji"",""bij""}, ""eNRTL"", new double[]{1.1,0.5,0.6});
    foreach(var ternaryParameterUpdated in ternaryParametersUpdated)
    {
       Console.WriteLine(ternaryParameterUpdated);
    }
</code>
<para>
    Above examples updates ternary interaction parameters ""aij, aji, bij"" for ""Fluids"" Library having Fluid ""HCl_eNRTL"" for components ""H2O, H3O+, Cl-"" with Method Name ""eNRTL"".
    Success status is printed to the output console.
</para>
        ")]
        public async Task<dynamic> UpdateTernaryInteractionParameter(dynamic input)
        {
            string firstComponent;
            string secondComponent;
            dynamic thirdComponent;
            string fluidName;
            string libName;
            string methodName;
            dynamic value;
            dynamic interactionParName;
            int timeout;
            bool converted = false;

            this.GetFirstTwoParameters(input, out libName, out fluidName, out firstComponent, out secondComponent,
                out interactionParName, out methodName, out value, out timeout);
            // thirdComponent is read straight from input and kept dynamic, so it is passed on
            // exactly as the caller supplied it, with no conversion.
            thirdComponent = input.thirdComponent;

            if (value != null)
            {
                // Ternary values are sent as doubles, while binary values are sent as given;
                // array is tried first, then a single double.
                dynamic tmpValue = SystemHelper.ConvertToNetArray<double>(value);
                // For example, [1.1,0.5,0.6] becomes a double array of three elements. A lone 1.1
                // is not a sequence, so the array step yields null and ConvertTo produces the
                // single double 1.1.
                if (tmpValue == null)
                    tmpValue = SystemHelper.ConvertTo<double>(value, out converted);
                value = tmpValue;
            }

            // The order matches the remote ternary signature, with thirdComponent placed after
            // secondComponent. Unlike the binary method, this call sends the already converted
            // value rather than reading input.value again.
            var inputValues = new object[] { libName, fluidName, firstComponent, secondComponent, thirdComponent, interactionParName, methodName, value };
            var rspObj = await HelperDirectAccess.Execute("ILibraryManager", "UpdateTernaryInteractionParameter", inputValues, clientDataModel.ClientDataAccess, timeout).ConfigureAwait(false);
            var response = rspObj as Response;
            // The bool array is returned as it is, even when it has only one element, so callers
            // always receive an array here.
            return JsonConvert.DeserializeObject<bool[]>(response.Value);
        }
    }
}
