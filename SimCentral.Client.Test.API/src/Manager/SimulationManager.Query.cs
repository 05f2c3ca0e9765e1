/*
 * Runs a structural query against the simulation data service for script callers and returns the
 * parsed result. Query turns the dynamic input into a JSON resource string and a serialized
 * childTypes option, then runs a blocking export call under a millisecond time limit. The returned
 * stream is parsed as ModelTypeEntities for the Library area and as ModelEntities for any other
 * area. UniversalToDictionaryConverter normalizes childTypes, accepting .NET dictionaries and
 * Python dict objects and rejecting anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using SimCentral.Scripting.Interface;


namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The new SimulationManager object is used to manage simulations and their model instances.
    /// For instance, you can use it create simulations etc.
    /// </summary>
    public partial class SimulationManager : IHelper
    {

        [ExportMethod("Query the simulation manager")]
        [MethodParameter("area: string", "The area to query, such as 'Simulation' or 'Library'")]
        [MethodParameter("resource: any", "The resource to query.  The resource can be  a string, such as 'Sim1.Valve1', or specified as an array of strings, such as: ['Sim1', 'Valve1']")]
        [MethodParameter("childTypes: { type: string, fields: string[], submodelquery: any }[]", "Indicates which parts of the resource is requested, and returned.  Each element is an object with two fields: 'type' and 'fields'.  'fields' is an array of fields to return, and is specific to the 'type'.  See Remarks for list of supported types and fields for each type.  submodelquery is optional and represents an additional childTypes record for the immediate children (parameter itself can be used to recurse)")]
        [MethodParameter("timeOut: number","timeout in ms")]

        [MethodRemarks("Query is a general method for getting structural information.\r\n" +
            "The 'Simulation' area is for querying model instances.  The 'Library' area is for query types, succh as fluid types.  For 'Simulation' area, the following attributes of models can be retrieved, as specified by the 'type' field of a childType parameter.\r\n" +
            "<list type=\"bullet\">\r\n" +
            "<item>\r\n" +
            "<term>model</term>\r\n" +
            "<description>sub-models if the resource is a model instance, or model instances if the resource is a simulation.  Example fields: 'name', 'modeltype', 'description'.  Use '*' to return all fields.</description>\r\n" +
            "</item>\r\n" +
            "<item>\r\n" +
            "<term>variable</term>\r\n" +
            "<description>Example fields: 'name', 'vartype', 'value', 'uom', 'group'.   Use '*' to return all fields.</description>\r\n" +
            "</item>\r\n" +
            "<item>\r\n" +
            "<term>parameter</term>\r\n" +
            "<description>Example fields: 'name, 'paramtype', 'value', 'uom', 'group'.  Use '*' to return all fields.</description>\r\n" +
            "</item>\r\n" +
            "<item>\r\n" +
            "<term>port</term>\r\n" +
            "<description>Example fields: 'name', 'porttype', 'direction', 'orientation'.  Use '*' to return all fields.</description>\r\n" +
            "</item>\r\n" +
            "<item>\r\n" +
            "<term>connector</term>\r\n" +
            "<description>Example fields: 'name', 'connectortype', 'from', 'to'.  Use '*' to return all fields.</description>\r\n" +
            "</item>\r\n" +
            "</list>\r\n" +
            "For 'Library' area:\r\n" +
            "<list type=\"bullet\">\r\n" +
            "<item>\r\n" +
            "<term>fluidtype</term>\r\n" +
            "<description>In addition to common fields such as 'name', 'fullname', 'description', 'ownerfullname', and 'itemtype', also includes 'thermotype', 'componentcount', 'sumofstartingcompositions', 'componentlist' and 'columnheaders'.   Including 'componentlist' returns all fields of each component.  If not all fields are needed, in addition to 'componentlist', also include field names, such as 'bank' or 'constants.vdwa'.   Including 'columnheaders' will also return the meta-data for each column, such as unit and description.  Use '*' to specify all fields</description>\r\n" +
            "</item>\r\n" +
            "</list>\r\n")]

        [MethodReturn("{ model?: any[], variable?: any[], parameter?: any[], connector?: any[] }", "An object that's the result of the query, where each property represents different parts of the resource, as requested.  The elements of each of the arrays match what was requested, and are returned as a list of models, or variables, etc.")]

        [MethodExample("\r\n[[[examplefile]]]\r\nThis sample shows how to call the <see cref=\"Query\"/> method.\r\n"
           + "<code>\r\n    result = sm.Query('simulation', resource, childTypes)\r\n</code>")]


        public async Task<object> Query(dynamic input)
        {
           // timeOut must be present and castable to int; it is the limit handed to
           // Waiter.ExecuteTask below.
           int time = (int)input.timeOut;
            // A resource that converts to a string array serializes as a JSON array such as
            // ["Sim1","Valve1"]; when the conversion yields null, the raw value, such as
            // 'Sim1.Valve1', is serialized instead, giving a quoted JSON string.
            dynamic resource = JsonConvert.SerializeObject(SystemHelper.ConvertToNetArray<string>(input.resource) ?? input.resource);

            // Each childTypes entry keeps its keys, such as type, fields and submodelquery, so
            // nested queries reach the service unchanged.
            List<IDictionary<string, object>> childTypes =
                    UniversalToDictionaryConverter(input.childTypes);

            // PreserveReferencesHandling.All makes Json.NET write $id metadata, and wrap the list
            // as an object with $id and $values, so the receiving side has to accept that shape.
            Dictionary<string, string> options = new Dictionary<string, string>()
            {
                { "childTypes", JsonConvert.SerializeObject(childTypes,new JsonSerializerSettings {PreserveReferencesHandling = PreserveReferencesHandling.All })}
            };

            // The export is wrapped in a lambda so that it runs inside Waiter.ExecuteTask under
            // the time limit rather than at this point.
            Func<object> exportSimObjectTask = () =>
            {
                // Reading .Result blocks the worker until the export finishes, and a failed export
                // surfaces here as an AggregateException.
                dynamic res = clientDataAccess.ExportSimObject(resource, input.area, 0, input.area, options).Result;
                string s;
                // Disposing the StreamReader also closes the stream returned by the export, so the
                // stream cannot be read again after this block.
                using (var reader = new StreamReader(res))
                {
                    s = reader.ReadToEnd();
                }
                // The comparison ignores case, so 'library' and 'LIBRARY' both select the type
                // schema; 'Simulation' and any unrecognized area fall through to ModelEntities.
                if (((string)input.area).Equals("Library", StringComparison.OrdinalIgnoreCase))
                {
                    return JsonConvert.DeserializeObject<ModelTypeEntities>(s);
                }
                else
                {
                    return JsonConvert.DeserializeObject<ModelEntities>(s);
                }

            };
            // The deserialized entities produced by the lambda are returned to the caller without
            // further changes.
            var output = await Waiter.ExecuteTask(exportSimObjectTask, time, null);
            return output;
        }




        /// <summary>
        /// Returns a list in the same order as the input, and an empty input gives an empty list.
        /// Any element that is neither an IDictionary&lt;string, object&gt; nor a Python dict
        /// aborts the whole conversion with InvalidOperationException.
        /// </summary>
        public static List<IDictionary<string, object>> UniversalToDictionaryConverter(dynamic inputDictionaryArray)
        {

            var outputDictionaryList = new List<IDictionary<string, object>>();

            // Whatever array-like value the script passes is turned into a plain object array
            // first, so that .NET and Python items can be checked one at a time.
            object[] outputPythonPropertyArray = SystemHelper.ConvertToNetArray<object>(inputDictionaryArray);

            foreach (var netObject in outputPythonPropertyArray)
            {
                // A native dictionary is added by reference, without copying, so the caller and
                // the serialized options share the same instance.
                var dictionaryObject = netObject as IDictionary<string, object>;

                if (dictionaryObject != null)
                {
                    outputDictionaryList.Add(dictionaryObject);

                }
                else
                {
                    dynamic pythonObject = netObject;

                    // Only an object whose reported class name is exactly "<class 'dict'>" is
                    // accepted, so other Python mappings end up in the exception branch.
                    if (HelperPython.GetPyObjectClassName(pythonObject) == "<class 'dict'>")
                    {
                        dictionaryObject = ConvertStringDictionaryToDictionary(outputDictionaryList, netObject, pythonObject);

                        outputDictionaryList.Add(dictionaryObject);

                    }
                    else
                    {
                        // The message includes the element's .NET type name to help identify which
                        // script value was rejected.
                        throw new InvalidOperationException("Unexpected item type: " + netObject?.GetType().FullName);
                    }
                }
            }

            return outputDictionaryList;
        }





    }
}
