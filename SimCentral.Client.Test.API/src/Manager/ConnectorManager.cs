/*
 * Exposes connector operations on open simulations to scripts that pass a dynamic input object:
 * adding a plain connector, adding one that uses a connection model, inserting a single-input
 * single-output model onto an existing connector, removing a connector, counting a port's
 * connections and listing connector names. Each public method copies its fields out of the input,
 * finds the open simulation by a case-insensitive name match, and runs its work in a delegate
 * through Waiter.ExecuteTask with the caller's timeout. The three adding methods first take the
 * main flowsheet's connector count. They then send one create request through the private
 * AddConnector or AddSISOConnector helper. Next they wait until the count has grown and the
 * simulation has settled, and finally return the name of the last connector. The shared state is
 * the data model, common-task helper and monitoring service that the MEF constructor stores once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.Test.API.Utilities;
using SimCentral.Scripting.Interface;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// ExportManager registers the class under the name Connector. Each public method carries
    /// ExportMethod and MethodParameter attributes whose parameter names (simulationName,
    /// flowsheetName, from, to, timeOut and so on) match the members read from the dynamic input,
    /// so the attribute text and the member reads must be kept in step.
    /// </summary>
    [ExportManager("Connector", "")]
    public class ConnectorManager : IHelper
    {
        /// <summary>
        /// Source of the open simulations: every public method searches its OpenSims by name and
        /// passes its ClientDataAccess to the Waiter calls.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Resolves a flowsheet name into the owner flowsheet id put on new connectors, and wraps
        /// the plain create request in WaitOnSolve.
        /// </summary>
        private readonly ICommonTasksUtil commonTasksUtil;
        /// <summary>
        /// Read only by GetPortConnectionCount, which sets up a model's monitor before reading the
        /// model's ports.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        #region ------------------------------- Public Methods -------------------------------

        [ExportMethod("Add a Connector")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("flowsheetName: string | null", "The flowsheet name, can be null when added on main flowsheet.")]
        [MethodParameter("from: string", "The port of the upstream model that you want to attach the Connector to.")]
        [MethodParameter("to: string", "To port of the downstream model that you want to attach the Connector to.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("string", "The Connector name.")]
        [MethodExample(
@" 
[[[examplefile]]]

<code lang=""python"">
    #Example 1
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Lib:Process.Sink"", 500, 100).Result
    cm.AddConnector(simName, None, srcName + "".Out"", snkName + "".In"").Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 500, 100).Result
    cm.AddConnector(simName, ""Util"", srcName + "".Out"", snkName + "".In"").Result

    
    #Example 3
    simName = ""U7Poly CustomLib""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySource"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySink"",500, 100).Result
    cm.AddConnector(simName, None, srcName + "".Out"", snkName + "".In"", 30000).Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""SMR Plant"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, null, ""Lib:Process.Sink"", 500, 100);
    await cm.AddConnector(simName, null, srcName + "".Out"", snkName + "".In"");


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 500, 100);
    await cm.AddConnector(simName, ""Util"", srcName + "".Out"", snkName + "".In"");

    
    //Example 3
    var simName = ""U7Poly CustomLib"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySource"",100, 100);
    var snkName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySink"",500, 100);
    await cm.AddConnector(simName, null, srcName + "".Out"", snkName + "".In"", 30000);
</code>
<para>
    Example 1 adds a Source and Sink model instance to the existing <i>SMR Plant</i> simulation. It then connects
    the <i>Out</i> port and <i>In</i> port of the two new model instances by using the generic Connector in MELNOVO Process Simulation.
    You typically use the <c>AddConnector</c> method after you create new model instances and want to connect them without 
    using a connection model. We don't provide a flowsheet name here because the <i>SMR Plant</i> simulation contains only the 
    Main flowsheet and no subflowsheets.
</para>
<para>
    Example 2 adds a Source and Sink model instance to the <i>Util</i> subflowsheet in the existing <i>U7Poly</i> simulation.
    It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances by using the generic connector in 
    MELNOVO Process Simulation. The new connector also appears on the <i>Util</i> subflowsheet.
</para>
<para>
    Example 3 adds a MySource and MySink model instance from the simulation-specific Model Library to the existing <i>U7PolyCustomLib</i> simulation.
    It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances by using the generic connector in MELNOVO Process Simulation.
    It also sets the timeout for adding the Connector to 30 seconds instead of using the default timeout. 
</para>
        ")]
        public async Task<object> AddConnector(dynamic input)
        {
            // The inputs are copied into typed locals before the delegate is built. Because from
            // and to are declared string rather than var, the AddConnector call inside the
            // delegate binds at compile time to the private overload instead of being resolved at
            // run time against the dynamic input.
            string simulationName = input.simulationName;
            // A null flowsheet name is passed on to GetOwnerFlowsheetId. The request itself always
            // goes to the main flowsheet, and only the OwnerFlowsheetId string carries the chosen
            // flowsheet.
            string fsName = input.flowsheetName;
            string from = input.from;
            string to = input.to;
            int timeout = input.timeOut;

            // The simulation lookup, the request and both waits all sit inside this delegate, so
            // all of them run under the timeout given to ExecuteTask.
            Func<object> AddnewConnFunc = delegate
            {
                // Names are compared ordinally and case-insensitively, so "plant1" finds "Plant1".
                // If several open simulations differ only in case, the first one in OpenSims is
                // used.
                ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (mySim == null)
                {
                    // A missing simulation raises ArgumentException naming simulationName. The
                    // exception comes out of the awaited task; no null name is returned.
                    throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
                }

                string graphicalOwnerFlowsheetObjectId = commonTasksUtil.GetOwnerFlowsheetId(mySim, fsName);

                IFlowsheet mainFlowsheet = mySim.MainFlowsheet;
                // The count must be taken before the create request. Taken afterwards, it could
                // already include the new connector, and the growth condition below would then
                // wait for a further one.
                var initialConnectorCount = mainFlowsheet.Connectors.Count;

                // No usingModel is passed, so the request carries no UsingModelTypeName entry.
                // That missing entry is the only difference from the request AddConnectionModel
                // sends.
                AddConnector(mainFlowsheet, from, to, graphicalOwnerFlowsheetObjectId);
                // The condition becomes true once the main flowsheet holds more connectors than at
                // the snapshot. With 3 at the start, it turns true when the count reaches 4. Only
                // the count is checked, not which connector arrived.
                Func<bool> connPresentCondition = delegate { return initialConnectorCount < mainFlowsheet.Connectors.Count; };
                Waiter.WaitForInprogress(connPresentCondition, clientDataModel.ClientDataAccess, mySim);
                // The settle wait runs after the count check, so the name below is read only once
                // both waits have returned.
                Waiter.WaitForNoActivity(mySim, clientDataModel.ClientDataAccess);
                // The result is the name of the last connector in the collection after the waits,
                // returned as object.
                return mainFlowsheet.Connectors.Last().Name;
            };
            // The delegate is awaited under the caller's timeout, and its return value, the
            // connector name, is passed back unchanged.
            return await Waiter.ExecuteTask(AddnewConnFunc, timeout);
        }

        [ExportMethod("Remove a Connector")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("connectorName: string", "The Connector name.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("boolean", "Returns true if the Connector was found and deleted")]
        [MethodExample(@"
[[[examplefile]]]

<code lang=""python"">
    #Example 1
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    connName= ""S1""
    cm.RemoveConnector(simName, connName).Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    connName = ""PSFeed""
    cm.RemoveConnector(simName, connName, 30000).Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""SMR Plant"";
    await sm.OpenSimulation(simName);
    var connName= ""S1"";
    await cm.RemoveConnector(simName, connName);


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var connName = ""PSFeed"";
    await cm.RemoveConnector(simName, connName, 30000);
</code>
<para>
    Example 1 removes the <i>S1</i> Connector from the <i>SMR Plant</i> simulation.
</para>
<para>
    Example 2 removes the <i>PSFeed</i> Connector from the <i>U7Poly</i> simulation. It also sets the timeout for removing the Connector to 30 seconds 
    instead of using the default timeout.
</para> 
        ")]
        public async Task<object> RemoveConnector(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            string connectorName = input.connectorName;


            Func<object> removeConnFunc = delegate
            {
                ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (mySim == null)
                {
                    throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
                }
                // Only the main flowsheet's Connectors collection is searched, by the name passed
                // in; this method takes no flowsheet input.
                IFlowsheet flowsheet = mySim.MainFlowsheet;
                var initialConnectorCount = flowsheet.Connectors.Count;

                IConnectorInstance connInstToBeDel = flowsheet.Connectors.GetSimObject(connectorName);
                // Unlike the adding methods, a connector that is not found returns false at once,
                // before any delete is requested or any wait begins.
                if (connInstToBeDel == null)
                {
                    return false;
                }
                
                // RequestDeleteCollection takes a list, so the single connector is wrapped in a
                // one-item list, with an empty dictionary as the second argument.
                List<ISimObject> objToBeDel = new List<ISimObject>();
                objToBeDel.Add(connInstToBeDel);
                // The delete task is started but not awaited here. Its result is read only after
                // the count has dropped and the simulation has settled.
                var deleteTask = flowsheet.RequestDeleteCollection(objToBeDel, 
                    new Dictionary<string, string>());

                // Despite its name, this condition waits for removal. It is true once the count
                // falls below the snapshot, for example from 5 to 4.
                Func <bool> connPresentCondition = delegate { return initialConnectorCount > flowsheet.Connectors.Count; };
                Waiter.WaitForInprogress(connPresentCondition, clientDataModel.ClientDataAccess, mySim);
                Waiter.WaitForNoActivity(mySim, clientDataModel.ClientDataAccess);

                // Result blocks on the delete task and returns its bool. A true answer therefore
                // comes from the delete request itself, not from the count check.
                return deleteTask.Result;
            };
            return await Waiter.ExecuteTask(removeConnFunc, timeout);
        }

        [ExportMethod("Add a Connector that uses a connection model.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("flowsheetName: string | null", "The flowsheet Name, can be null when added on main flowsheet.")]
        [MethodParameter("from: string | null", "The port of the upstream model that you want to attach the Connector to.")]
        [MethodParameter("to: string | null", "The port of the downstream model that you want to attach the Connector to.")]
        [MethodParameter("usingModel: string", "The connection model that you want to use for the Connector.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("string", "The Connector name.")]
        [MethodExample(@"
[[[examplefile]]]

<code lang=""python"">
    #Example 1
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Lib:Process.Sink"", 500, 100).Result
    cm.AddConnectionModel(simName, None, srcName + "".Out"", snkName + "".In"", ""Lib:Process.Pipe"").Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 500, 100).Result
    cm.AddConnectionModel(simName, ""Util"", srcName + "".Out"", snkName + "".In"", ""Lib:Process.PipeRig"").Result

    
    #Example 3
    simName = ""U7Poly CustomLib""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySource"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySink"", 500, 100).Result
    cm.AddConnectionModel(simName, None, srcName + "".Out"", snkName + "".In"", ""Sim:"" + simName + "":Models.MyPipeRig"", 30000).Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""SMR Plant"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, null, ""Lib:Process.Sink"", 500, 100);
    await cm.AddConnectionModel(simName, null, srcName + "".Out"", snkName + "".In"", ""Lib:Process.Pipe"");


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 500, 100);
    await cm.AddConnectionModel(simName, ""Util"", srcName + "".Out"", snkName + "".In"", ""Lib:Process.PipeRig"");

    
    //Example 3
    var simName = ""U7Poly CustomLib"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySource"", 100, 100);
    var snkName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySink"", 500, 100);
    await cm.AddConnectionModel(simName, null, srcName + "".Out"", snkName + "".In"", ""Sim:"" + simName + "":Models.MyPipeRig"", 30000);
</code>
<para>
    Example 1 adds a Source and Sink model instance to the existing <i>SMR Plant</i> simulation. It then connects
    the <i>Out</i> port and <i>In</i> port of the two new model instances by using the Pipe model from the Process Library 
    as the connection model for the Connector.You typically use the <c>AddConnectionModel</c> method after you create new 
    model instances and want to connect them by using a connection model. We don't provide a flowsheet name here because the 
    <i>SMR Plant</i> simulation contains only the Main flowsheet and no subflowsheets.
</para>
<para>
    Example 2 adds a Source and Sink model instance to the <i>Util</i> subflowsheet in the existing <i>U7Poly</i> simulation.
    It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances by using the PipeRig model from the
    Process Library. The new connector also appears on the <i>Util</i> subflowsheet.
</para>
<para>
    Example 3 adds a MySource and MySink model instance from the simulation-specific Model Library to the existing 
    <i>U7PolyCustomLib</i> simulation. It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances 
    by using the MyPipeRig model from the simulation-specific Model Library. It also sets the timeout for adding the Connector 
    to 30 seconds instead of using the default timeout. 
</para>
        ")]
        public async Task<object> AddConnectionModel(dynamic input)
        {
            string simulationName = input.simulationName;
            string fsName = input.flowsheetName;
            string from = input.from;
            string to = input.to;
            string usingModel = input.usingModel;
            int timeout = input.timeOut;

            // This lookup runs before ExecuteTask, outside the timeout, so a missing simulation
            // fails without any waiting. Because the method is async, the ArgumentException is
            // carried by the returned task. The timed delegate from GetCreateConnectorAction looks
            // the simulation up again.
            ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (mySim == null)
            {
                throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
            }

            // The owner flowsheet id is resolved once here, outside the timed delegate, and
            // captured by the action below.
            string graphicalOwnerFlowsheetObjectId = commonTasksUtil.GetOwnerFlowsheetId(mySim, fsName);

            // The action only issues the create request with the connection model type. The count
            // snapshot, the waits and the name lookup are left to the delegate built by
            // GetCreateConnectorAction.
            Action<IFlowsheet> addConnAction = delegate (IFlowsheet fs)
            {
                AddConnector(fs, from, to, graphicalOwnerFlowsheetObjectId, usingModel);
                return;
            };

            Func<object> createConnectorFunc = GetCreateConnectorAction(simulationName, addConnAction);

            return await Waiter.ExecuteTask(createConnectorFunc, timeout);
        }
        
        [ExportMethod("Add a single-input, single-output (SISO) model and a new Connector onto an existing Connector.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("flowsheetName: string | null", "The flowsheet name, can be null when added on main flowsheet.")]
        [MethodParameter("modelType: string", "The model type for the SISO model.")]
        [MethodParameter("connectionModelType: string | null", "The connection model for the new Connector.")]
        [MethodParameter("dirtyItem: string", "The path for the existing Connector that you want to add the SISO model and new Connector onto. This should follow a {port}&amp;{connector} format, where {port} is the inlet port of the SISO model and {connector} is the name of the existing Connector.")]
        [MethodParameter("newItem: string", "The path for the new Connector that you want to add along with the SISO model. This should follow a {upstreamPort}&amp;{downstreamPort} format, where {upstreamPort} is the outlet port of the SISO model and {downstreamPort} is the port of the downstream model that you want to connect the new Connector to.")]
        [MethodParameter("x: number", "The starting x-position of the SISO model and new Connector on the Canvas.")]
        [MethodParameter("y: number", "The starting y-position of the SISO model and new Connector on the Canvas.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("string", "The name of the new Connector.")]
        [MethodExample(@"
[[[examplefile]]]

<code lang=""python"">
    #Example 1
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Lib:Process.Sink"", 1000, 100).Result
    connName = cm.AddConnector(simName, None, srcName + "".Out"", snkName + "".In"").Result
    cm.AddSISOConnectionModel(simName, None, ""Lib:Process.Valve"", None, ""Valve.In&amp;"" + connName, ""Valve.Out&amp;"" + snkName + "".In"", 500, 100).Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100).Result
    snkName = mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 1000, 100).Result
    connName = cm.AddConnectionModel(simName, ""Util"", srcName + "".Out"", snkName + "".In"", ""Lib:Process.PipeRig"").Result
    cm.AddSISOConnectionModel(simName, ""Util"", ""Lib:Process.Valve"", ""Lib:Process.PipeRig"", ""Valve.In&amp;"" + connName, ""Valve.Out&amp;"" + snkName + "".In"", 500, 100).Result

    
    #Example 3
    simName = ""U7Poly CustomLib""
    sm.OpenSimulation(simName).Result
    srcName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySource"", 100, 100).Result
    snkName = mm.AddModel(simName, None, ""Sim:"" + simName + "":Models.MySink"", 1000, 100).Result
    connName = cm.AddConnectionModel(simName, None, srcName + "".Out"", snkName + "".In"", ""Sim:"" + simName + "":Models.MyPipeRig"", 30000).Result
    cm.AddSISOConnectionModel(simName, None, ""Sim:"" + simName + "":Models.MyValve"", ""Sim:"" + simName + "":Models.MyPipeRig"", ""MyValve.In&amp;"" + connName, ""MyValve.Out&amp;"" + snkName + "".In"", 500, 100, 50000).Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""SMR Plant"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, null, ""Lib:Process.Sink"", 1000, 100);
    var connName = await cm.AddConnector(simName, null, srcName + "".Out"", snkName + "".In"");
    await cm.AddSISOConnectionModel(simName, null, ""Lib:Process.Valve"", null, ""Valve.In&amp;"" + connName, ""Valve.Out&amp;"" + snkName + "".In"", 500, 100);


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Source"", 100, 100);
    var snkName = await mm.AddModel(simName, ""Util"", ""Lib:Process.Sink"", 1000, 100);
    var connName = await cm.AddConnectionModel(simName, ""Util"", srcName + "".Out"", snkName + "".In"", Lib:Process.PipeRig);
    await cm.AddSISOConnectionModel(simName, ""Util"", ""Lib:Process.Valve"", ""Lib:Process.PipeRig"", ""Valve.In&amp;"" + connName, ""Valve.Out&amp;"" + snkName + "".In"", 500, 100);

    
    //Example 3
    var simName = ""U7Poly CustomLib"";
    await sm.OpenSimulation(simName);
    var srcName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySource"", 100, 100);
    var snkName = await mm.AddModel(simName, null, ""Sim:"" + simName + "":Models.MySink"", 1000, 100);
    var connName = await cm.AddConnectionModel(simName, null, srcName + "".Out"", snkName + "".In"", ""Sim:"" + simName + "":Models.MyPipeRig"", 30000);
    await cm.AddSISOConnectionModel(simName, null, ""Sim:"" + simName + "":Models.MyValve"", ""Sim:"" + simName + "":Models.MyPipeRig"", ""MyValve.In&amp;"" + connName, ""MyValve.Out&amp;"" + snkName + "".In"", 500, 100, 50000);
</code>
<para>
    Example 1 adds a Source and Sink model instance to the existing <i>SMR Plant</i> simulation. It then connects
    the <i>Out</i> port and <i>In</i> port of the two new model instances by using the generic Connector in MELNOVO Process Simulation.
    It then adds a Valve model instance and another Connector in between the Source and Sink. It does this by changing 
    the downstream port for the existing Connector to the <i>In</i> port of the new Valve and then connecting the <i>Out</i> port of the new
    Valve to the <i>In</i> port of the Sink by using the generic Connector in MELNOVO Process Simulation. We don't provide a flowsheet name here 
    because the <i>SMR Plant</i> simulation contains only the Main flowsheet and no subflowsheets.
</para>
<para>
    Example 2 adds a Source and Sink model instance to the <i>Util</i> subflowsheet in the existing <i>U7Poly</i> simulation.
    It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances by using the PipeRig model from the
    Process Library. It then adds a Valve model instance and another Connector in between the Source and Sink. It does this by changing 
    the downstream port for the existing Connector to the <i>In</i> port of the new Valve and then connecting the <i>Out</i> port of the new
    Valve to the <i>In</i> port of the Sink by using the PipeRig model from the Process Library. The new Valve and the connectors also appear
    on the <i>Util</i> subflowsheet.
</para>
<para>
    Example 3 adds a MySource and MySink model instance from the simulation-specific Model Library to the existing 
    <i>U7PolyCustomLib</i> simulation. It then connects the <i>Out</i> port and <i>In</i> port of the two new model instances 
    by using the MyPipeRig model from the simulation-specific Model Library. It then adds a MyValve model instance from the 
    simulation-specific Model Library and another Connector in between the Source and Sink. It does this by changing the 
    downstream port for the existing Connector to the <i>In</i> port of the new MyValve and then connecting the <i>Out</i> port 
    of the new MyValve to the <i>In</i> port of the Sink by using the MyPipeRig model from the simulation-specific Model Library. 
    It also sets the timeout for adding the new MyVavle and Connector to 50 seconds instead of using the default timeout. 
</para>
        ")]
        public async Task<object> AddSISOConnectionModel(dynamic input)
        {
            string simulationName = input.simulationName;
            string fsName = input.flowsheetName;
            string modelType = input.modelType;
            string connectionModelType = input.connectionModelType;
            string dirtyItem = input.dirtyItem;
            string newItem = input.newItem;
            int x = input.x;
            int y = input.y;
            // x and y are read as int and widen to double when passed to AddSISOConnector.
            int timeout = input.timeOut;

            // As in AddConnectionModel, the simulation and the owner flowsheet id are resolved
            // before the timed delegate runs, and the simulation is checked again inside it.
            ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (mySim == null)
            {
                throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
            }

            string graphicalOwnerFlowsheetObjectId = commonTasksUtil.GetOwnerFlowsheetId(mySim, fsName);

            Action<IFlowsheet> addConnAction = delegate (IFlowsheet fs)
            {
                AddSISOConnector(fs, graphicalOwnerFlowsheetObjectId, modelType, connectionModelType, dirtyItem, newItem, x, y);
                return;
            };

            Func<object> createConnectorFunc = GetCreateConnectorAction(simulationName, addConnAction);

            return await Waiter.ExecuteTask(createConnectorFunc, timeout);
        }

        [ExportMethod("Get the number of Connectors that are connected to a Port. You can use this method to determine whether a port has any attached Connectors.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("portName: string", "The port name in a {model}.{port} format.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("number", "The number of Connectors connected to the port.")]
        [MethodExample(@"
[[[examplefile]]]

<code lang=""python"">
    #Example 1
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    modName = ""XV1""
    connCount = cm.GetPortConnectionCount(simName, modName + "".Out"").Result
    if connCount == 0:
        snkName = mm.AddModel(simName, None, ""Lib:Process.Sink"", 1000, 100).Result
        cm.AddConnector(simName, None, modName + "".Out"", snkName + "".In"").Result


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    modName = ""XV1""
    connCount = cm.GetPortConnectionCount(simName, modName + "".In"", 30000).Result
    if connCount == 0:
        srcName = mm.AddModel(simName, None, ""Lib:Process.Source"", 100, 100).Result
        cm.AddConnector(simName, None, srcName + "".Out"", modName + "".In"").Result
</code>
<code lang=""cs"">
    //Example 1
    var simName = ""SMR Plant"";
    var sm.OpenSimulation(simName);
    var modName = ""XV1"";
    var connCount = await cm.GetPortConnectionCount(simName, modName + "".Out"");
    if (connCount == 0)
    {
        var snkName = await mm.AddModel(simName, None, ""Lib:Process.Sink"", 1000, 100);
        await cm.AddConnector(simName, None, modName + "".Out"", snkName + "".In"");
    }


    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var modName = ""XV1"";
    var connCount = await cm.GetPortConnectionCount(simName, modName + "".In"", 30000);
    if (connCount == 0)
    {
        var srcName = await mm.AddModel(simName, None, ""Lib:Process.Source"", 100, 100);
        await cm.AddConnector(simName, None, srcName + "".Out"", modName + "".In"");
    }
</code>
<para>
    Example 1 gets the number of Connectors connected to the <i>Out</i> port of the <i>XV1</i> model in the <i>SMR Plant</i> simulation. 
    If the port doesn't have any attached Connectors, it then creates a Process.Sink model in the simulation and adds a Connector between 
    the <i>XV1</i> model and the new Sink model. This ensures that the <i>XV1</i> model is properly configured with an output stream and 
    that this process stream terminates at a Sink according to best practice. You can extend this example to check multiple models and 
    determine if any of the models are missing an output stream.
</para>
<para>
    Example 2 gets the number of Connectors connected to the <i>In</i> port of the <i>XV1</i> model in the <i>U7Poly</i> simulation. 
    If the port doesn't have any attached Connectors, it then creates a Process.Source model in the simulation and adds a Connector between 
    the new Source model and the <i>XV1</i> model. It also sets the timeout for getting the number of Connectors to 30 seconds instead of 
    using the default timeout. This ensures that the <i>XV1</i> model is properly configured with an input stream and that this process 
    stream originates from a Source according to best practice. You can extend this example to check multiple models and determine if any 
    of the models are missing an input stream.
</para>
        ")]
        public async Task<object> GetPortConnectionCount(dynamic input)
        {
            string simulationName = input.simulationName;
            string portPath = input.portName;

            // The path is split on every dot and only the first two pieces are used. "Valve1.Out"
            // gives model Valve1 and port Out, and "A.B.C" ignores C. A path with no dot makes
            // strs[1] throw IndexOutOfRangeException before the timed delegate is built, and that
            // exception is carried by the returned task.
            string[] strs = portPath.Split('.');
            string modelName = strs[0];
            string portName = strs[1];
            int timeout = input.timeOut;

            Func<object> getConnFunc = delegate
            {
                ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (mySim == null)
                {
                    throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
                }

                IFlowsheet flowsheet = mySim.MainFlowsheet;

                var modelObj = flowsheet.FindModel(modelName);
                // -1 means the model or the port was not found, which callers can tell apart from
                // 0, a port that exists with nothing attached. FindModel is called on the main
                // flowsheet only.
                int connCount = -1;
                if (modelObj != null)
                {
                    // The model's ports come with its children's browse monitor, as a model's node
                    // opened in the simulation tree has it.
                    if (monitoringService.SetupMonitorForModel(modelObj))
                    {
                        // When SetupMonitorForModel returns true, the code waits until the model's
                        // State is ModelUpdateState.Done before touching its ports. When it
                        // returns false, no wait is made and the ports are read at once.
                        Waiter.WaitForInprogress(() => modelObj.State == ModelUpdateState.Done, clientDataModel.ClientDataAccess, mySim);
                    }

                    // Port names are matched case-insensitively, and the first match is used.
                    var portObj = modelObj.PortInstances.FirstOrDefault(p => string.Equals(p.Name, portName, StringComparison.OrdinalIgnoreCase));
                    if (portObj != null)
                    {
                        connCount = portObj.ConnectionCount;
                    }
                }
                return connCount;
            };
            return await Waiter.ExecuteTask(getConnFunc, timeout);
        }

        [ExportMethod("Get Connector list for the simulation")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("timeOut: number", "The timeout for the operation to complete.")]
        [MethodReturn("string[]", "connectors name")]
        [MethodExample(@"
[[[examplefile]]]

<code lang=""python"">
    #Example 1 
    simName = ""SMR Plant""
    sm.OpenSimulation(simName).Result
    connNames = cm.GetConnectorList(simName).Result
    print(""The "" + simName + "" simulation contains the following Connectors:\n"", connNames)
    for i in range(0, len(connNames)):
        print(connNames[i])
    print()


    #Example 2
    simName = ""U7Poly""
    sm.OpenSimulation(simName).Result
    connNames = cm.GetConnectorList(simName, 30000).Result
    print(""The "" + simName + "" simulation contains the following Connectors:\n"")
    for i in range(0, len(connNames)):
        print(connNames[i])
    print()
</code>
<code lang=""cs"">
    //Example 1 
    var simName = ""SMR Plant"";
    await sm.OpenSimulation(simName);
    var connNames = await cm.GetConnectorList(simName);
    Console.WriteLine($""The {simName} simulation contains the following Connectors:\n"");
    for (int i = 0; i &lt; connNames.Length; i++)
        Console.WriteLine($""{connNames[i]}"");
    Console.WriteLine();

    //Example 2
    var simName = ""U7Poly"";
    await sm.OpenSimulation(simName);
    var connNames = await cm.GetConnectorList(simName, 30000).Result;
    Console.WriteLine($""The {simName} simulation contains the following Connectors:\n"");
     for (int i = 0; i &lt; connNames.Length; i++)
        Console.WriteLine($""{connNames[i]}"");
    Console.WriteLine();
</code>
<para>
    Example 1 gets the list of Connectors in the <i>SMR Plant</i> simulation and prints the results.
</para>
<para>
    Example 2 gets the list of Connectors in the <i>U7Poly</i> simulation and prints the results. It also sets the timeout for getting 
    the list of Connectors to 30 seconds instead of using the default timeout.
</para>
        ")]
        public async Task<object> GetConnectorList(dynamic input)
        {
            string simulationName = input.simulationName;
            int timeout = input.timeOut;
            
            Func<object> connListFun = delegate
            {
                ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (mySim == null)
                {
                    throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
                }

                // Select is deferred, so this returns a lazy sequence of names rather than a list.
                // The Connectors collection is read when the caller enumerates the result, after
                // ExecuteTask has returned. An empty flowsheet yields an empty sequence, not null.
                return mySim.MainFlowsheet.Connectors.Select(d => d.Name);
            };
            return await Waiter.ExecuteTask(connListFun, timeout);
        }
        #endregion

        #region ----------------------------- Internal Methods -----------------------------

        /// <summary>
        /// MEF builds the manager through this constructor and supplies its services.
        /// </summary>
        [ImportingConstructor]
        internal ConnectorManager([NotNull] IClientDataModel clientDataModel, [NotNull] ICommonTasksUtil commonTasksUtil,
            IMonitoringService monitoringService)
        {
            // The data model and the common tasks are checked before they are stored, so a null one
            // fails when the manager is composed rather than on first use.
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            commonTasksUtil.ThrowIfNullArgument(nameof(commonTasksUtil));


            // The three services are kept in readonly fields and shared by every call on this
            // instance; monitoringService is stored as passed.
            this.clientDataModel = clientDataModel;
            this.commonTasksUtil = commonTasksUtil;
            this.monitoringService = monitoringService;
        }
        #endregion

        #region ------------------------------ Private Methods -----------------------------

        /// <summary>
        /// Builds but does not run the create-and-wait delegate shared by AddConnectionModel and
        /// AddSISOConnectionModel. The callers hand it to Waiter.ExecuteTask, so the lookup, the
        /// action and the waits all fall under their timeout.
        /// </summary>
        private Func<object> GetCreateConnectorAction(string simulationName, Action<IFlowsheet> action)
        {
            Func<object> createConnectorFunc = delegate
            {
                // The simulation is resolved again by the same case-insensitive name each time the
                // delegate runs, independent of the check the callers made earlier.
                ISimulation mySim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (mySim == null)
                {
                    throw new System.ArgumentException(@"simulation doesn't exists", "simulationName");
                }

                IFlowsheet mainFlowsheet = mySim.MainFlowsheet;
                var initialConnectorCount = mainFlowsheet.Connectors.Count;

                // The action receives the main flowsheet and issues the create request. It must
                // run after the snapshot above, so that the new connector shows up as growth in
                // the count.
                action(mainFlowsheet);

                // One count test serves both callers: either action's request satisfies it once
                // the main flowsheet's connector count exceeds the snapshot.
                Func<bool> connPresentCondition = delegate { return initialConnectorCount < mainFlowsheet.Connectors.Count; };
                Waiter.WaitForInprogress(connPresentCondition, clientDataModel.ClientDataAccess, mySim);
                Waiter.WaitForNoActivity(mySim, clientDataModel.ClientDataAccess);
                // Like the public AddConnector, this returns the last connector's name; the paths
                // differ only in how the create request is issued.
                return mainFlowsheet.Connectors.Last().Name;
            };

            return createConnectorFunc;
        }

        /// <summary>
        /// Sends one create request for a connector between the from and to ports. usingModel
        /// defaults to null, so the public AddConnector gets a plain connector, while
        /// AddConnectionModel passes its model type.
        /// </summary>
        private void AddConnector(IFlowsheet flowsheet, string from, string to, string graphicalOwnerFlowsheetObjectId, string usingModel = null)
        {
            // The connector is described as a graphical item of Type Model whose Implementation
            // string is Connector. No coordinates are given, so GraphicalDoubles is empty. The
            // ports go in as the caller's raw model.port strings, and OwnerFlowsheetId is always
            // added, even when it is null or empty.
            var graphicalInfo = new GraphicalContainerInfo()
            {
                Type = "Model",
                GraphicalDoubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>
                {
                    {"FromPort", from },
                    {"ToPort", to },
                    {"Implementation", "Connector" },
                    {"OwnerFlowsheetId", graphicalOwnerFlowsheetObjectId }
                }
            };

            // Null and empty both leave out UsingModelTypeName, so an empty usingModel from
            // AddConnectionModel produces the same request as the public AddConnector.
            if (!string.IsNullOrEmpty(usingModel))
            {
                graphicalInfo.Strings["UsingModelTypeName"] = usingModel;
            }

            // The lambda defers RequestCreate, so the request is issued through WaitOnSolve on the
            // flowsheet's simulation, with true as the third argument, rather than before
            // WaitOnSolve is called.
            commonTasksUtil.WaitOnSolve(flowsheet.Sim, () => flowsheet.RequestCreate(graphicalInfo), true);
        }

        /// <summary>
        /// Sends one CreateModelAndConnector request that places a model of modelType at x, y and
        /// links it through the Dirty and New path items. The method uses no instance state, hence
        /// static, and unlike AddConnector it does not go through WaitOnSolve.
        /// </summary>
        private static void AddSISOConnector(IFlowsheet flowsheet, string graphicalOwnerFlowsheetObjectId, string modelType, string connectionModelType, string dirtyItem, string newItem, double x, double y)
        {
            // With x 500 and y 100 the dictionary holds X 500.0 and Y 100.0. Z and Rotation are
            // zero, and the four size entries are fixed values sent unchanged on every call.
            IReadOnlyDictionary<string, double> graphicalDoubles = new Dictionary<string, double>
                {
                    {"X", x},
                    {"Y", y},
                    {"Z", 0.0},
                    {"Rotation", 0.0},
                    {"Height", 68},
                    {"Width", 50},
                    {"InitialHeight", 118},
                    {"InitialWidth", 100},
                };

            IReadOnlyDictionary<string, string> strings;

            // Unlike AddConnector, which always sends OwnerFlowsheetId, this path passes no
            // strings dictionary at all when the owner id is null or empty.
            if (string.IsNullOrEmpty(graphicalOwnerFlowsheetObjectId))
            {
                strings = null;
            }
            else
            {
                strings = new Dictionary<string, string>
                {
                    {"OwnerFlowsheetId", graphicalOwnerFlowsheetObjectId},
                };
            }

            // The command list is always empty; it is passed because CreateModelAndConnector takes
            // one.
            List<string> commands = new List<string>();
            // Dirty and New carry the caller's paths unchanged, for example "Valve.In&S1" and
            // "Valve.Out&Sink1.In"; nothing here splits or checks the & separator.
            IReadOnlyDictionary<string, string> linkItems = new Dictionary<string, string>
                {
                    {"Dirty", dirtyItem},
                    {"New", newItem }
                };
            
            // The first argument is the literal type Model. connectionModelType may be null and is
            // passed straight through for the new connector.
            flowsheet.CreateModelAndConnector("Model", modelType, graphicalDoubles, strings, commands, linkItems, connectionModelType);
        }


        #endregion
    }
}
