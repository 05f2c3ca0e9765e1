using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.Test.API.Manager
{
    using Ixvoto.Utilities;
    /// <summary>
    /// Exported to scripting under the name "Parameter". Each method either runs against the local
    /// client data model or forwards to the simulation session service, depending on whether its
    /// own name is listed in apiOptions.UseClientAccess.
    /// </summary>
    [ExportManager("Parameter")]
    public class ParameterManager : IHelper
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IClientDataAccess clientDataAccess;
        private readonly ICommonTasksUtil commonTasksUtil;

        /// <summary>
        /// All three dependencies are checked, including clientDataAccess, which is not marked
        /// NotNull. Both the local path and the forwarded path use it, so a missing instance would
        /// otherwise fail only at call time.
        /// </summary>
        [ImportingConstructor]
        internal ParameterManager(
            [NotNull] IClientDataModel clientDataModel,
            IClientDataAccess clientDataAccess,
            [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            if (clientDataModel == null)
            {
                throw new ArgumentNullException(nameof(clientDataModel));
            }
            if (clientDataAccess == null)
            {
                throw new ArgumentNullException(nameof(clientDataAccess));
            }
            if(commonTasksUtil == null)
            {
                throw new ArgumentNullException(nameof(commonTasksUtil));
            }

            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.commonTasksUtil = commonTasksUtil;
        }

        /// <param name="simulationName: string">The simulation name.</param>
        /// <param name="parameter: string">The parameter name in a {Model}.{Parameter} format.</param>
        /// <param name="value: any">The new value for the parameter. If the parameter is a Real parameter, you should enter the new value in the internal units of measure. See the MELNOVO Process Simulation Online Help or PDF documentation for a list of internal units of measure for each variable type. To reset to default value for all parameter types except string type, pass "". For string type parameters, to reset to default value, pass null (none in Python)</param>
        /// <param name="apiOptions: any">Object with following optional fields: Timeout (for the operation to complete)</param>
        /// <returns name="boolean">True if parameter was updated else false.</returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     FSName = fm.AddFlowsheet(simName, 500, 100).Result
        ///     fm.RenameFlowsheet(simName, FSName, "Wash").Result
        ///     colName = mm.AddModel(simName, "Wash", "Lib:Process.Column", 500, 100).Result
        ///     pm.UpdateParameterValue(simName, colName + ".NStages", "25").Result
        ///     pm.UpdateParameterValue(simName, colName + ".Contact", "0.95").Result
        ///     pm.UpdateParameterValue(simName, colName + ".Condenser", "Internal").Result
        ///     pm.UpdateParameterValue(simName, colName + ".Reboiler", "Internal").Result
        ///     pm.UpdateParameterValue(simName, colName + ".FluidType", simName + ".Models.P2Fluid").Result
        ///
        ///
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     HXName = "HX3"
        ///     pm.UpdateParameterValue(simName, HXName + ".TSFluidType", simName + ".Models.P2FluidVLLE", 20000).Result
        ///     pm.UpdateParameterValue(simName, HXName + ".Reactions", "Exclude", 20000).Result
        ///
        ///     
        ///     #Example 3
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     colName = "T1"
        ///     pm.UpdateParameterValue(simName, colName + ".NStages", "").Result
        ///     pm.UpdateParameterValue(simName, colName + ".NStages", "20").Result
        ///
        ///    
        ///     #Example 4
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     colName = "T1"
        ///     result = pm.UpdateParameterValue(simName, colName + ".garbage", "20").Result
        ///     if not result:
        ///         print("Parameter update failed " + colName + ".garbage")
        ///
        ///
        ///     #Example 5
        ///     # Define the library name, model name, parameter name, type, and value 
        ///     libName = "Process"
        ///     modelName = "Column"
        ///     parameterName = "Comments"
        ///     parameterType = "String"
        ///     parameterValue = "Default Comments"
        ///     # Add parameter
        ///     lm.AddParameter(libName=libName, modelName=modelName, parameterName=parameterName, parameterType=parameterType, parameterValue=parameterValue).Result
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     colName = "T1"
        ///     # Update parameter with a normal string value
        ///     pm.UpdateParameterValue(simName, colName + ".Comments", "Comments added").Result
        ///     # Empty string value
        ///     pm.UpdateParameterValue(simName, colName + ".Comments", "").Result
        ///     # Reset to default value
        ///     pm.UpdateParameterValue(simName, colName + ".Comments", None).Result
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var FSName = await fm.AddFlowsheet(simName, 500, 100);
        ///     await fm.RenameFlowsheet(simName, FSName, "Wash");
        ///     var colName = await mm.AddModel(simName, "Wash", "Lib:Process.Column", 500, 100);
        ///     await pm.UpdateParameterValue(simName, colName + ".NStages", "25");
        ///     await pm.UpdateParameterValue(simName, colName + ".Contact", "0.95");
        ///     await pm.UpdateParameterValue(simName, colName + ".Condenser", "Internal");
        ///     await pm.UpdateParameterValue(simName, colName + ".Reboiler", "Internal");
        ///     await pm.UpdateParameterValue(simName, colName + ".FluidType", simName + ".Models.P2Fluid");
        ///
        ///
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var HXName = "HX3";
        ///     await pm.UpdateParameterValue(simName, HXName + ".TSFluidType", simName + ".Models.P2FluidVLLE", 20000);
        ///     await pm.UpdateParameterValue(simName, HXName + ".Reactions", "Exclude", 20000);
        ///
        ///
        ///     //Example 3
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var colName = "T1";
        ///     await pm.UpdateParameterValue(simName, colName + ".NStages", "");
        ///     await pm.UpdateParameterValue(simName, colName + ".NStages", "20");
        ///
        ///
        ///     //Example 4
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var colName = "T1";
        ///     var result = await pm.UpdateParameterValue(simName, colName + ".garbage", "20");
        ///     if(!result)
        ///     {
        ///         Console.WriteLine($"Parameter update failed {colName + ".garbage"}");
        ///     }
        ///
        ///
        ///     //Example 5
        ///     // Define the library name, model name, parameter name, type, and value
        ///     var libName = "Process";
        ///     var modelName = "Column";
        ///     var parameterName = "Comments";
        ///     var parameterType = "String";
        ///     var parameterValue = "Default Comments";
        ///
        ///     // Add parameter
        ///     await lm.AddParameter(libName: libName, modelName: modelName, parameterName: parameterName, parameterType: parameterType, parameterValue: parameterValue);
        ///     
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var colName = "T1";
        ///
        ///     // Update parameter with a normal string value
        ///     await pm.UpdateParameterValue(simName, colName + ".Comments", "Comments added");
        ///     // Empty string value
        ///     await pm.UpdateParameterValue(simName, colName + ".Comments", "");
        ///     // Reset to default value
        ///     await pm.UpdateParameterValue(simName, colName + ".Comments", null);
        /// </code>
        /// <para>
        ///     Example 1 adds a Column to the newly added <i>Wash</i> subflowsheet in the <i>U7Poly</i> simulation. It then sets the following configuration
        ///     parameters for the Column. 
        /// </para>
        /// <list type="bullet">
        ///     <item>
        ///         <description> 
        ///             The <i>NStages</i> parameter is an Integer parameter, so we set the value to 25.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <description> 
        ///             The <i>Contact</i> parameter is a Real parameter, so we set the value to 0.95. While we can also report the contact efficiency 
        ///             in terms of percent, the internal units of measure for this type of real value is fraction. Therefore, we must set the value to any real
        ///             value between 0 and 1.</description>
        ///     </item>
        ///     <item>
        ///         <description> 
        ///             The <i>Condenser</i> parameter is an Enumeration parameter, so we set the value to <b>Internal</b>, which is one of the valid 
        ///             listed values for this parameter.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <description> 
        ///             The <i>Reboiler</i> parameter is an Enumeration parameter, so we set the value to <b>Internal</b>, which is one of the valid 
        ///             listed values for this parameter.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <description>  
        ///             The <i>FluidType</i> parameter is a Fluid Type parameter, so we set the value to the P2Fluid fluid from the
        ///             simulation-specific Model Library. You reference Model Library objects in a {libraryName}.{objectName} format except for objects in the 
        ///             simulation-specific Model Library. The format for simulation-specific Model Library objects is always {simName}.Models.{objectName}. You use
        ///             these formats for Model Type and Curve Type parameters as well.
        ///         </description>
        ///     </item>
        /// </list>
        /// <para>
        ///     Example 2 changes the <i>FluidType</i> and <i>Reactions</i> parameters for the existing <i>HX3</i> heat exchanger in the <i>U7Poly</i>
        ///     simulation. It also sets the timeout for updating the parameter values to 20 seconds instead of using the default timeout.
        /// </para>
        /// <para>
        ///     Example 3 resets to default the <i>NStages</i> parameter for the existing <i>T1</i> column in the <i>U7Poly</i>
        ///     simulation by passing an empty string and then to a non-default value of 20.
        /// </para>
        /// <para>
        ///     Example 4 tries to update a non-existing parameter <i>garbage</i> for the existing <i>T1</i> column in the <i>U7Poly</i>
        ///     simulation. The method returns false and an error message is printed to the console.
        /// </para>
        /// <para>
        ///     Example 5 adds a new string parameter <i>Comments</i> to the <i>Column</i> model in the <i>Process</i> library with a default value of "Default Comments".
        ///     It then updates the <i>Comments</i> parameter for the existing <i>T1</i> column in the <i>U7Poly</i>
        ///     simulation with a normal string value, an empty string value, and finally resets it to the default value by passing null.
        /// </para>
        ///         
        /// </example>
        [ExportMethod("Update a parameter value.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("parameter: string", "The parameter name in a {Model}.{Parameter} format.")]
        [MethodParameter("value: any", "The new value for the parameter. If the parameter is a Real parameter, you should enter the new value in the internal units of measure. See the MELNOVO Process Simulation Online Help or PDF documentation for a list of internal units of measure for each variable type. To reset to default value for all parameter types except string type, pass \"\". For string type parameters, to reset to default value, pass null (none in Python)")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "True if parameter was updated else false.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    FSName = fm.AddFlowsheet(simName, 500, 100).Result
    fm.RenameFlowsheet(simName, FSName, ""Wash"").Result
    colName = mm.AddModel(simName, ""Wash"", ""Lib:Process.Column"", 500, 100).Result
    pm.UpdateParameterValue(simName, colName + "".NStages"", ""25"").Result
    pm.UpdateParameterValue(simName, colName + "".Contact"", ""0.95"").Result
    pm.UpdateParameterValue(simName, colName + "".Condenser"", ""Internal"").Result
    pm.UpdateParameterValue(simName, colName + "".Reboiler"", ""Internal"").Result
    pm.UpdateParameterValue(simName, colName + "".FluidType"", simName + "".Models.P2Fluid"").Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    HXName = ""HX3""
    pm.UpdateParameterValue(simName, HXName + "".TSFluidType"", simName + "".Models.P2FluidVLLE"", 20000).Result
    pm.UpdateParameterValue(simName, HXName + "".Reactions"", ""Exclude"", 20000).Result

    
    #Example 3
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    colName = ""T1""
    pm.UpdateParameterValue(simName, colName + "".NStages"", """").Result
    pm.UpdateParameterValue(simName, colName + "".NStages"", ""20"").Result

   
    #Example 4
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    colName = ""T1""
    result = pm.UpdateParameterValue(simName, colName + "".garbage"", ""20"").Result
    if not result:
        print(""Parameter update failed "" + colName + "".garbage"")


    #Example 5
    # Define the library name, model name, parameter name, type, and value 
    libName = ""Process""
    modelName = ""Column""
    parameterName = ""Comments""
    parameterType = ""String""
    parameterValue = ""Default Comments""
    # Add parameter
    lm.AddParameter(libName=libName, modelName=modelName, parameterName=parameterName, parameterType=parameterType, parameterValue=parameterValue).Result
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    colName = ""T1""
    # Update parameter with a normal string value
    pm.UpdateParameterValue(simName, colName + "".Comments"", ""Comments added"").Result
    # Empty string value
    pm.UpdateParameterValue(simName, colName + "".Comments"", """").Result
    # Reset to default value
    pm.UpdateParameterValue(simName, colName + "".Comments"", None).Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var FSName = await fm.AddFlowsheet(simName, 500, 100);
    await fm.RenameFlowsheet(simName, FSName, ""Wash"");
    var colName = await mm.AddModel(simName, ""Wash"", ""Lib:Process.Column"", 500, 100);
    await pm.UpdateParameterValue(simName, colName + "".NStages"", ""25"");
    await pm.UpdateParameterValue(simName, colName + "".Contact"", ""0.95"");
    await pm.UpdateParameterValue(simName, colName + "".Condenser"", ""Internal"");
    await pm.UpdateParameterValue(simName, colName + "".Reboiler"", ""Internal"");
    await pm.UpdateParameterValue(simName, colName + "".FluidType"", simName + "".Models.P2Fluid"");


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var HXName = ""HX3"";
    await pm.UpdateParameterValue(simName, HXName + "".TSFluidType"", simName + "".Models.P2FluidVLLE"", 20000);
    await pm.UpdateParameterValue(simName, HXName + "".Reactions"", ""Exclude"", 20000);


    //Example 3
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var colName = ""T1"";
    await pm.UpdateParameterValue(simName, colName + "".NStages"", """");
    await pm.UpdateParameterValue(simName, colName + "".NStages"", ""20"");


    //Example 4
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var colName = ""T1"";
    var result = await pm.UpdateParameterValue(simName, colName + "".garbage"", ""20"");
    if(!result)
    {
        Console.WriteLine($""Parameter update failed {colName + "".garbage""}"");
    }


    //Example 5
    // Define the library name, model name, parameter name, type, and value
    var libName = ""Process"";
    var modelName = ""Column"";
    var parameterName = ""Comments"";
    var parameterType = ""String"";
    var parameterValue = ""Default Comments"";

    // Add parameter
    await lm.AddParameter(libName: libName, modelName: modelName, parameterName: parameterName, parameterType: parameterType, parameterValue: parameterValue);
    
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var colName = ""T1"";

    // Update parameter with a normal string value
    await pm.UpdateParameterValue(simName, colName + "".Comments"", ""Comments added"");
    // Empty string value
    await pm.UpdateParameterValue(simName, colName + "".Comments"", """");
    // Reset to default value
    await pm.UpdateParameterValue(simName, colName + "".Comments"", null);
</code>
<para>
    Example 1 adds a Column to the newly added <i>Wash</i> subflowsheet in the <i>U7Poly</i> simulation. It then sets the following configuration
    parameters for the Column. 
</para>
<list type=""bullet"">
    <item>
        <description> 
            The <i>NStages</i> parameter is an Integer parameter, so we set the value to 25.
        </description>
    </item>
    <item>
        <description> 
            The <i>Contact</i> parameter is a Real parameter, so we set the value to 0.95. While we can also report the contact efficiency 
            in terms of percent, the internal units of measure for this type of real value is fraction. Therefore, we must set the value to any real
            value between 0 and 1.</description>
    </item>
    <item>
        <description> 
            The <i>Condenser</i> parameter is an Enumeration parameter, so we set the value to <b>Internal</b>, which is one of the valid 
            listed values for this parameter.
        </description>
    </item>
    <item>
        <description> 
            The <i>Reboiler</i> parameter is an Enumeration parameter, so we set the value to <b>Internal</b>, which is one of the valid 
            listed values for this parameter.
        </description>
    </item>
    <item>
        <description>  
            The <i>FluidType</i> parameter is a Fluid Type parameter, so we set the value to the P2Fluid fluid from the
            simulation-specific Model Library. You reference Model Library objects in a {libraryName}.{objectName} format except for objects in the 
            simulation-specific Model Library. The format for simulation-specific Model Library objects is always {simName}.Models.{objectName}. You use
            these formats for Model Type and Curve Type parameters as well.
        </description>
    </item>
</list>
<para>
    Example 2 changes the <i>FluidType</i> and <i>Reactions</i> parameters for the existing <i>HX3</i> heat exchanger in the <i>U7Poly</i>
    simulation. It also sets the timeout for updating the parameter values to 20 seconds instead of using the default timeout.
</para>
<para>
    Example 3 resets to default the <i>NStages</i> parameter for the existing <i>T1</i> column in the <i>U7Poly</i>
    simulation by passing an empty string and then to a non-default value of 20.
</para>
<para>
    Example 4 tries to update a non-existing parameter <i>garbage</i> for the existing <i>T1</i> column in the <i>U7Poly</i>
    simulation. The method returns false and an error message is printed to the console.
</para>
<para>
    Example 5 adds a new string parameter <i>Comments</i> to the <i>Column</i> model in the <i>Process</i> library with a default value of ""Default Comments"".
    It then updates the <i>Comments</i> parameter for the existing <i>T1</i> column in the <i>U7Poly</i>
    simulation with a normal string value, an empty string value, and finally resets it to the default value by passing null.
</para>
        ")]
        public async Task<object> UpdateParameterValue(dynamic input)
        {
            // input has properties simulationName, parameter, value, apiOptions
            string simulationName = (string)input.simulationName;
            string parameter = (string)input.parameter;
            object objValue = input.value;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The same timeout value goes to the local task runner and to the forwarded call.
            int timeOut = apiOptions.Timeout.Value;

            // The check is a case-insensitive Contains on the UseClientAccess option against this
            // method's name. Only when it matches does the call run locally; otherwise it is
            // forwarded to the session service.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateParameterValue", StringComparison.OrdinalIgnoreCase))
            {
              
                var execTask = new Func<object>(() =>
                {
                    // The simulation name is matched ignoring case, and the first open simulation
                    // that matches wins. Two open simulations whose names differ only by case
                    // cannot both be reached.
                    var simulation = clientDataModel.OpenSims.FirstOrDefault(
                        sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                    // This throws inside the delegate, so it is raised on the thread that runs the
                    // task passed to Waiter.ExecuteTask, not on the caller's thread.
                    if (simulation == null)
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                    var currentValue = commonTasksUtil.GetValue(simulation, parameter, string.Empty, true);
                    // The current value is read only to check that the parameter resolves. If it
                    // is null, false is returned and SetValue is never called, so an unknown name
                    // such as "T1.garbage" gives false rather than an exception.
                    if (currentValue != null)
                    {
                        // The value passes through as an object, so a null reaches the setter as
                        // null and is not turned into "". The documented reset rules rely on this:
                        // "" resets most types to their default, and null resets string types.
                        var result = commonTasksUtil.SetValue(simulation, parameter, objValue, string.Empty, true);
                        // First wait until the simulation shows no activity, then wait for its
                        // results. This happens before returning, so a read that follows the
                        // update sees the new state instead of racing the update.
                        Waiter.WaitForNoActivity(simulation, clientDataAccess);
                        Waiter.WaitForResult(clientDataModel.ClientDataAccess, simulation);
                        return result;
                    }
                    return false;

                });

                // The local work runs as a delegate under the timeout.
                var operationResult = await Waiter.ExecuteTask(execTask, timeOut);

                return operationResult;
            }
            else
            {
                // The arguments are positional and must stay in the order simulationName,
                // parameter, value.
                Response result = await HelperDirectAccess.Execute("IParameterManager", "UpdateParameterValue", new object[] { simulationName, parameter, objValue }, clientDataAccess, timeOut);

                // Success needs both a Success state and a value that is not "False", ignoring
                // case. Any other value, including null or empty, counts as true once the state is
                // Success.
                return (result.State == SimSessionService.StatusMsg.State.Success) && (!string.Equals(result.Value, bool.FalseString, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <param name="simulationName: string">The simulation name.</param>
        /// <param name="parameter: string">The parameter name in a {model}.{parameter} format.</param>
        /// <param name="unit: string | null | undefined"> The units of measure for the parameter value. Only Real parameters have defined units of measure. Pass string.empty, undefined, or null if you want to use the internal units of measure.</param>        
        /// <param name="apiOptions: any">Object with following optional fields: Timeout (for the operation to complete)</param>
        /// <returns name="any">The read parameter value.</returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "A7 - Reactive Distillation MTBE Plant"
        ///     sm.OpenSimulation(simName).Result
        ///     colName = "T1"
        ///     colStages = pm.ReadParameterValue(simName, colName + ".NStages").Result
        ///     contactEff = pm.ReadParameterValue(simName, colName + ".Contact", "percent").Result
        ///     condConfig = pm.ReadParameterValue(simName, colName + ".Condenser").Result
        ///     rebConfig = pm.ReadParameterValue(simName, colName + ".Reboiler").Result
        ///     colFluid = pm.ReadParameterValue(simName, colName + ".FluidType").Result
        ///     print("The " + colName + " Column has " + str(colStages) + " stages with an overall contact efficiency of " + str(contactEff) + "%.")
        ///     print("The Condenser is " + condConfig + " to the Column.")
        ///     print("The Reboiler is " + rebConfig + " to the Column.")
        ///     print("The Column uses the " + colFluid + " fluid.")
        ///
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     HXName = "HX3"
        ///     HXFluid = pm.ReadParameterValue(simName, HXName + ".SSFluidType", "", 20000).Result
        ///     HXRxnConfig = pm.ReadParameterValue(simName, HXName + ".Reactions", None, 20000).Result
        ///     print("The " + HXName + " heat exchanger " + HXRxnConfig + "s the reactions from the " + HXFluid + " fluid in its calculations.")
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "A7 - Reactive Distillation MTBE Plant";
        ///     await sm.OpenSimulation(simName);
        ///     var colName = "T1";
        ///     var colStages = await pm.ReadParameterValue(simName, colName + ".NStages");
        ///     var contactEff = await pm.ReadParameterValue(simName, colName + ".Contact", "percent");
        ///     var condConfig = await pm.ReadParameterValue(simName, colName + ".Condenser");
        ///     var rebConfig = await pm.ReadParameterValue(simName, colName + ".Reboiler");
        ///     var colFluid = await pm.ReadParameterValue(simName, colName + ".FluidType");
        ///     Console.WriteLine($"The {colName} Column has {colStages} stages with an overall contact efficiency of {contactEff}%.");
        ///     Console.WriteLine($"The Condenser is {condConfig} to the Column.");
        ///     Console.WriteLine($"The Reboiler is {rebConfig} to the Column.");
        ///     Console.WriteLine($"The Column uses the {colFluid} fluid.");
        ///
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var HXName = "HX3";
        ///     var HXFluid = await pm.ReadParameterValue(simName, HXName + ".SSFluidType", "", 20000);
        ///     var HXRxnConfig = await pm.ReadParameterValue(simName, HXName + ".Reactions", null, 20000);
        ///     Console.WriteLine($"The {HXName} heat exchanger {HXRxnConfig}s the reactions from the {HXFluid} fluid in its calculations.");
        /// </code>
        /// <para>
        ///     Example 1 gets a number of parameter values for the <i>T1</i> Column in the <i>A7 - Reactive Distillation MTBE Plant</i>
        ///     simulation. It then prints those values to the console.
        /// </para>
        /// <para>
        ///     Example 2 get the <i>FluidType</i> and <i>Reactions</i> parameter values for the <i>HX3</i> heat exchanger in the
        ///     <i>U7Poly</i> simulation. It then prints those values to the console. It also sets the timeout for getting the 
        ///     parameter values to 20 seconds instead of using the default timeout.
        /// </para>
        /// </example>
        [ExportMethod("Read a parameter value.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("parameter: string", "The parameter name in a {model}.{parameter} format.")]
        [MethodParameter("unit: string | null | undefined", " The units of measure for the parameter value. Only Real parameters have defined units of measure. Pass string.empty, undefined, or null if you want to use the internal units of measure.")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("any", "The read parameter value.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example 1
    simName = ""A7 - Reactive Distillation MTBE Plant""
    sm.OpenSimulation(simName).Result
    colName = ""T1""
    colStages = pm.ReadParameterValue(simName, colName + "".NStages"").Result
    contactEff = pm.ReadParameterValue(simName, colName + "".Contact"", ""percent"").Result
    condConfig = pm.ReadParameterValue(simName, colName + "".Condenser"").Result
    rebConfig = pm.ReadParameterValue(simName, colName + "".Reboiler"").Result
    colFluid = pm.ReadParameterValue(simName, colName + "".FluidType"").Result
    print(""The "" + colName + "" Column has "" + str(colStages) + "" stages with an overall contact efficiency of "" + str(contactEff) + ""%."")
    print(""The Condenser is "" + condConfig + "" to the Column."")
    print(""The Reboiler is "" + rebConfig + "" to the Column."")
    print(""The Column uses the "" + colFluid + "" fluid."")

    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    HXName = ""HX3""
    HXFluid = pm.ReadParameterValue(simName, HXName + "".SSFluidType"", """", 20000).Result
    HXRxnConfig = pm.ReadParameterValue(simName, HXName + "".Reactions"", None, 20000).Result
    print(""The "" + HXName + "" heat exchanger "" + HXRxnConfig + ""s the reactions from the "" + HXFluid + "" fluid in its calculations."")
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""A7 - Reactive Distillation MTBE Plant"";
    await sm.OpenSimulation(simName);
    var colName = ""T1"";
    var colStages = await pm.ReadParameterValue(simName, colName + "".NStages"");
    var contactEff = await pm.ReadParameterValue(simName, colName + "".Contact"", ""percent"");
    var condConfig = await pm.ReadParameterValue(simName, colName + "".Condenser"");
    var rebConfig = await pm.ReadParameterValue(simName, colName + "".Reboiler"");
    var colFluid = await pm.ReadParameterValue(simName, colName + "".FluidType"");
    Console.WriteLine($""The {colName} Column has {colStages} stages with an overall contact efficiency of {contactEff}%."");
    Console.WriteLine($""The Condenser is {condConfig} to the Column."");
    Console.WriteLine($""The Reboiler is {rebConfig} to the Column."");
    Console.WriteLine($""The Column uses the {colFluid} fluid."");

    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var HXName = ""HX3"";
    var HXFluid = await pm.ReadParameterValue(simName, HXName + "".SSFluidType"", """", 20000);
    var HXRxnConfig = await pm.ReadParameterValue(simName, HXName + "".Reactions"", null, 20000);
    Console.WriteLine($""The {HXName} heat exchanger {HXRxnConfig}s the reactions from the {HXFluid} fluid in its calculations."");
</code>
<para>
    Example 1 gets a number of parameter values for the <i>T1</i> Column in the <i>A7 - Reactive Distillation MTBE Plant</i>
    simulation. It then prints those values to the console.
</para>
<para>
    Example 2 get the <i>FluidType</i> and <i>Reactions</i> parameter values for the <i>HX3</i> heat exchanger in the
    <i>U7Poly</i> simulation. It then prints those values to the console. It also sets the timeout for getting the 
    parameter values to 20 seconds instead of using the default timeout.
</para>
        ")]
        public async Task<object> ReadParameterValue(dynamic input)
        {
            // input has properties simulationName, parameter, unit and apiOptions
            string simulationName = (string)input.simulationName;
            string parameter = (string)input.parameter;
            string unitName = (string)input.unit;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeOut = apiOptions.Timeout.Value;

            // Same rule as the update method, matched on the name "ReadParameterValue".
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "ReadParameterValue", StringComparison.OrdinalIgnoreCase))
            {
                var execTask = new Func<object>(() =>
                {
                    // Same case-insensitive first-match lookup as the update method.
                    var simulation = clientDataModel.OpenSims.FirstOrDefault(
                        sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                    if (simulation == null)
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                    // The raw value is cast to string, so GetValue must return text or null here.
                    // Any other type throws InvalidCastException inside the task. The unit goes
                    // through as given, and null or empty asks for internal units.
                    var valueObj = (string)commonTasksUtil.GetValue(simulation, parameter, unitName, true);

                    double value;
                    // Only whitespace, leading or trailing sign and a decimal point are allowed,
                    // in invariant culture. So "1.5E+03", "1,000" and "0,95" are not parsed and
                    // come back as text, while "12-" parses as -12. Null or empty text fails to
                    // parse and is returned unchanged.
                    if (double.TryParse(valueObj, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite
                        | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                        System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        return value;
                    }

                    return valueObj;

                });

                var operationResult = await Waiter.ExecuteTask(execTask, timeOut);

                return operationResult;
            }
            else
            {
                // The arguments are positional and must stay in the order simulationName,
                // parameter, unit.
                Response result = await HelperDirectAccess.Execute("IParameterManager", "ReadParameterValue", new object[] { simulationName, parameter, unitName }, clientDataAccess, timeOut);

                if (result.State == SimSessionService.StatusMsg.State.Success)
                {
                    string valueObj = result.Value;
                    double value;
                    // Uses the same number styles as the local path so both paths give the same
                    // result type for the same text. Keep the two calls in step.
                    if (double.TryParse(valueObj, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite
                        | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                        System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        return value;
                    }

                    return valueObj;
                }

                // When the forwarded read does not succeed, null is returned instead of an
                // exception. Callers cannot tell a failed read from a parameter whose value is
                // null.
                return null;
            }
        }

    }
}
