namespace SimCentral.Client.Test.API.Manager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;

    using global::SimCentral.Client.DataServices.DataAccess;
    using global::SimCentral.Client.DataServices.DataModel;
    using global::SimCentral.Client.DataServices.DataModel.Abstract;
    using global::SimCentral.Client.DataServices.Interfaces;
    using global::SimCentral.Client.Test.API.Manager;
    using global::SimCentral.Scripting.Interface;

    using Ixvoto.Utilities.Utilities;

    using JetBrains.Annotations;

    using NextGenServices.Proxy.ISimSessionService;

    using SimSessionStatusMsg = global::NextGenServices.Contract.ISimSessionService.Messages.StatusMsg;

    /// <summary>
    /// Flowsheet manager class.
    /// </summary>
    [ExportManager("Flowsheet", "")]
    public class FlowsheetManager : IHelper
    {
        #region Member Variables

        /// <summary>
        /// The flowsheet manager's client data model.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The flowsheet manager's client data access.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowsheetManager"/> class
        /// </summary>
        /// <param name="clientDataModel">
        /// The client data model.
        /// </param>
        /// <param name="clientDataAccess">
        /// The client data access.
        /// </param>
        /// <param name="commonTasksUtil">
        /// The Common tasks util.
        /// </param>
        [ImportingConstructor]
        internal FlowsheetManager(
            [NotNull] IClientDataModel clientDataModel,
            IClientDataAccess clientDataAccess,
            [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            // The data model and data access are both required, and a null for either is rejected
            // here at construction.
            clientDataModel.ThrowIfNullArgument("clientDataModel", string.Empty);
            clientDataAccess.ThrowIfNullArgument("clientDataAccess", string.Empty);

            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
        }

        #endregion

        #region Methods

        #region AddFlowsheet

#pragma warning disable S4487 // Unread "private" fields should be removed
        /// <summary>
        /// This method adds a flowsheet to a simulation.
        /// </summary>
        /// <param name="input">Input.</param>
        /// <para>
        /// <i>input</i> is an object that can contain the following:
        /// </para>
        /// <para>
        /// <list type="bullet">
        /// <item>
        /// <b>simulationName</b> – (string) [required] name of the simulation.
        /// </item>
        /// <item>
        /// <b>x</b> – (number) [required] The starting x-position of the flowsheet on the Canvas.
        /// </item>
        /// <item>
        /// <b>y</b> – (number) [required] The starting y-position of the flowsheet on the Canvas.
        /// </item>
        /// <item>
        /// <b>timeOut</b> – (number) [optional] timeout for the operation to complete.
        /// </item>
        /// </list>
        /// </para>
        /// <returns>
        /// Return value is the name of the flowsheet.
        /// </returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "SMR Plant"
        ///     sm.OpenSimulation(simName).Result
        ///     fm.AddFlowsheet(simName, 500, 100).Result
        ///
        ///     
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     fm.AddFlowsheet(simName, 500, 100, 30000).Result
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "SMR Plant";
        ///     await sm.OpenSimulation(simName);
        ///     await fm.AddFlowsheet(simName, 500, 100);
        ///
        ///     
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     await fm.AddFlowsheet(simName, 500, 100, 30000);
        /// </code>
        /// <para>
        ///     Example 1 adds a flowsheet to the <i>SMR Plant</i> simulation.
        /// </para>
        /// <para>
        ///     Example 2 adds a flowsheet to the <i>U7Poly</i> simulation. It also sets the timeout for adding the flowsheet
        ///     to 30 seconds instead of using the default timeout.
        /// </para>
        /// </example>
        [ExportMethod("Add a flowsheet to a simulation.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("x: number", "The starting x-position of the flowsheet on the Canvas.")]
        [MethodParameter("y: number", "The starting y-position of the flowsheet on the Canvas.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("string", "The flowsheet name.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n<code lang=\"python\">\r\n    #Example 1\r\n    simName = \"SMR Plant\"\r\n    sm.OpenSimulation(simName).Result\r\n    fm.AddFlowsheet(simName, 500, 100).Result\r\n\r\n    \r\n    #Example 2\r\n    simName = \"U7Poly\"\r\n    sm.OpenSimulation(simName).Result\r\n    fm.AddFlowsheet(simName, 500, 100, 30000).Result\r\n</code>\r\n<code lang=\"cs\">\r\n    //Example 1\r\n    var simName = \"SMR Plant\";\r\n    await sm.OpenSimulation(simName);\r\n    await fm.AddFlowsheet(simName, 500, 100);\r\n\r\n    \r\n    //Example 2\r\n    var simName = \"U7Poly\";\r\n    await sm.OpenSimulation(simName);\r\n    await fm.AddFlowsheet(simName, 500, 100, 30000);\r\n</code>\r\n<para>\r\n    Example 1 adds a flowsheet to the <i>SMR Plant</i> simulation.\r\n</para>\r\n<para>\r\n    Example 2 adds a flowsheet to the <i>U7Poly</i> simulation. It also sets the timeout for adding the flowsheet\r\n    to 30 seconds instead of using the default timeout.\r\n</para>\r\n        ")]
        public async Task<object> AddFlowsheet(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            double x = (double)input.x;
            double y = (double)input.y;
            // The timeout is read with a cast, so the input must carry a timeOut value that
            // converts to an integer.
            int timeOut = (int)input.timeOut;

            var returnRes = await Waiter.ExecuteTask(() =>
                {
                    // Simulation names are matched without regard to case, and only simulations
                    // that are already open are searched.
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(e => string.Equals(e.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                    
                    if (sim == null)
                    {
                        // An unknown simulation is treated as a caller error and throws, unlike a
                        // missing flowsheet or equation, which only returns false.
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    }
                    IFlowsheet flowsheet = sim.MainFlowsheet;
                    int initialFlowsheetCount = flowsheet.GetGraphicalFlowsheets().Count;
                    AddFlowsheet(x, y, flowsheet);

                    // The count is taken before the create request so the wait below can tell the
                    // new flowsheet has arrived; taking it afterwards could already include the
                    // new entry and make the condition never become true.
                    Func<bool> func1 = () => initialFlowsheetCount < flowsheet.GetGraphicalFlowsheets().Count;
                    Waiter.WaitForInprogress(func1, this.clientDataModel.ClientDataAccess, sim);
                    // The name is read from the last graphical flowsheet, so this relies on the
                    // new flowsheet being appended at the end of the collection once the count has
                    // grown.
                    return flowsheet.GetGraphicalFlowsheets().Last().Name;
                },
                timeOut,
                "Is flowsheet created ?");

            return returnRes;
        }

        private static void AddFlowsheet(double x, double y, IModel flowsheet)
        {
            // The new flowsheet is placed at the given canvas position with no depth or rotation
            // and a fixed size of 50 by 68.
            var entry = new Dictionary<string, double>
            {
                { "X", x },
                { "Y", y },
                { "Z", 0.0 },
                { "Rotation", 0.0 },
                { "Width", 50.0 },
                { "Height", 68.0 }
            };

            // The request only asks for creation; the flowsheet shows up in the local model later,
            // which is why the caller waits on the collection count.
            flowsheet.CreateObject("GraphicalFlowsheet", null, entry, null);
        }

        #endregion
        
        #region RemoveFlowsheet
        /// <summary>
        /// This method removes a flowsheet from a simulation.
        /// </summary>
        /// <param name="input">Input.</param>
        /// <para>
        /// <i>input</i> is an object that can contain the following:
        /// </para>
        /// <para>
        /// <list type="bullet">
        /// <item>
        /// <b>simulationName</b> – (string) [required] name of the simulation.
        /// </item>
        /// <item>
        /// <b>subFlowsheetName</b> – (string) [required] name of the flowsheet.
        /// </item>
        /// <item>
        /// <b>timeOut</b> – (number) [optional] timeout for the operation to complete.
        /// </item>
        /// </list>
        /// </para>
        /// <returns>
        /// Return value is true if the flowsheet was found and deleted.
        /// </returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "SMR Plant"
        ///     sm.OpenSimulation(simName).Result
        ///     FSName = "FS1"
        ///     fm.RemoveFlowsheet(simName, FSName).Result
        ///
        ///     
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     FSName = "Util"
        ///     fm.RemoveFlowsheet(simName, FSName, 30000).Result
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "SMR Plant";
        ///     await sm.OpenSimulation(simName);
        ///     var FSName = "FS1";
        ///     await fm.RemoveFlowsheet(simName, FSName);
        ///
        ///     
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var FSName = "Util";
        ///     await fm.RemoveFlowsheet(simName, FSName, 30000);
        /// </code>
        /// <para>
        ///     Example 1 removes the <i>FS1</i> flowsheet from the <i>SMR Plant</i> simulation.
        /// </para>
        /// <para>
        ///     Example 2 removes the <i>Util</i> flowsheet from the <i>U7Poly</i> simulation. It also sets the timeout for removing the flowsheet
        ///     to 30 seconds instead of using the default timeout.
        /// </para>
        /// </example>
        [ExportMethod("Remove a flowsheet from a simulation.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("subFlowsheetName: string", "The flowsheet name.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("boolean", "Returns true if the flowsheet was found and deleted.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n<code lang=\"python\">\r\n    #Example 1\r\n    simName = \"SMR Plant\"\r\n    sm.OpenSimulation(simName).Result\r\n    FSName = \"FS1\"\r\n    fm.RemoveFlowsheet(simName, FSName).Result\r\n\r\n    \r\n    #Example 2\r\n    simName = \"U7Poly\"\r\n    sm.OpenSimulation(simName).Result\r\n    FSName = \"Util\"\r\n    fm.RemoveFlowsheet(simName, FSName, 30000).Result\r\n</code>\r\n<code lang=\"cs\">\r\n    //Example 1\r\n    var simName = \"SMR Plant\";\r\n    await sm.OpenSimulation(simName);\r\n    var FSName = \"FS1\";\r\n    await fm.RemoveFlowsheet(simName, FSName);\r\n\r\n    \r\n    //Example 2\r\n    var simName = \"U7Poly\";\r\n    await sm.OpenSimulation(simName);\r\n    var FSName = \"Util\";\r\n    await fm.RemoveFlowsheet(simName, FSName, 30000);\r\n</code>\r\n<para>\r\n    Example 1 removes the <i>FS1</i> flowsheet from the <i>SMR Plant</i> simulation.\r\n</para>\r\n<para>\r\n    Example 2 removes the <i>Util</i> flowsheet from the <i>U7Poly</i> simulation. It also sets the timeout for removing the flowsheet\r\n    to 30 seconds instead of using the default timeout.\r\n</para>\r\n        ")]
        public async Task<object> RemoveFlowsheet(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string sourceFlowsheetName = (string)input.subFlowsheetName;
            int timeOut = (int)input.timeOut;

            var returnRes = await Waiter.ExecuteTask(() =>
                {
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(e => string.Equals(e.Name, simulationName, StringComparison.OrdinalIgnoreCase));

                    if (sim == null)
                    {
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    }

                    IFlowsheet flowsheet = sim.MainFlowsheet;
                    // The count is captured before the delete request so the wait condition can
                    // detect that one flowsheet has gone; a count taken later might already be
                    // reduced.
                    var initialFlowsheetCount = flowsheet.GetGraphicalFlowsheets().Count;
                    // A missing flowsheet name is not treated as an error; the method returns
                    // false without asking the server for anything.
                    IGraphicalFlowsheet subFlowsheet = flowsheet.GetGraphicalFlowsheets().GetSimObject(sourceFlowsheetName);
                    if (subFlowsheet == null)
                    {
                        return false;
                    }

                    var deleteList = new List<ISimObject> { subFlowsheet };
                    var deleteTask = flowsheet.RequestDeleteCollection(deleteList, new Dictionary<string, string>());

                    // The wait ends as soon as the collection is smaller than before, so a removal
                    // made by someone else at the same moment would also end it.
                    Func<bool> func1 = () => initialFlowsheetCount > flowsheet.GetGraphicalFlowsheets().Count;
                    Waiter.WaitForInprogress(func1, this.clientDataModel.ClientDataAccess, sim);

                    // The wait above only watches the local collection, while the server's own
                    // result comes from the delete task, so that result is what is returned.
                    return deleteTask.Result;
                },
                timeOut);
            return returnRes;
        }
        #endregion

        #region RenameFlowsheet

        /// <summary>
        /// This method renames a flowsheet.
        /// </summary>
        /// <param name="input">Input.</param>
        /// <para>
        /// <i>input</i> is an object that can contain the following:
        /// </para>
        /// <para>
        /// <list type="bullet">
        /// <item>
        /// <b>simulationName</b> – (string) [required] name of the simulation.
        /// </item>
        /// <item>
        /// <b>flowsheetName</b> – (string) [required] name of the flowsheet.
        /// </item>
        /// <item>
        /// <b>newName</b> – (string) [required] new name for the flowsheet.
        /// </item>
        /// <item>
        /// <b>timeOut</b> – (number) [optional] timeout for the operation to complete.
        /// </item>
        /// </list>
        /// </para>
        /// <returns>
        /// Return value is true if the flowsheet or Connector was found and renamed.
        /// </returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "SMR Plant"
        ///     sm.OpenSimulation(simName).Result
        ///     FSName = fm.AddFlowsheet(simName, 500, 100).Result
        ///     fm.RenameFlowsheet(simName, FSName, "Utilities").Result
        ///
        ///
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     FSName = fm.AddFlowsheet(simName, 500, 100).Result
        ///     fm.RenameFlowsheet(simName, FSName, "Wash", 50000).Result
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "SMR Plant";
        ///     await sm.OpenSimulation(simName);
        ///     var FSName = await fm.AddFlowsheet(simName, 500, 100);
        ///     await fm.RenameFlowsheet(simName, FSName, "Utilities");
        ///
        ///
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var FSName = await fm.AddFlowsheet(simName, 500, 100);
        ///     await fm.RenameFlowsheet(simName, FSName, "Wash", 50000);
        /// </code>
        /// <para>
        ///     Example 1 creates a new flowsheet in the <i>SMR Plant</i> simulation and then changes the name of the flowsheet
        ///     from the default name to <i>Utilities</i>.
        /// </para>
        /// <para>
        ///     Example 2 creates a new flowsheet in the <i>U7Poly</i> simulation and then changes the name of the flowsheet from
        ///     the default name to <i>Wash</i>. It also sets the timeout for renaming the flowsheet to 50 seconds instead of using
        ///     the default timeout.
        /// </para>
        /// </example>
        [ExportMethod("Rename a flowsheet.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("flowsheetName: string", "The flowsheet name.")]
        [MethodParameter("newName: string", "The new name for the flowsheet.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("boolean", "Returns true if the flowsheet or Connector was found and renamed.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n<code lang=\"python\">\r\n    #Example 1\r\n    simName = \"SMR Plant\"\r\n    sm.OpenSimulation(simName).Result\r\n    FSName = fm.AddFlowsheet(simName, 500, 100).Result\r\n    fm.RenameFlowsheet(simName, FSName, \"Utilities\").Result\r\n\r\n\r\n    #Example 2\r\n    simName = \"U7Poly\"\r\n    sm.OpenSimulation(simName).Result\r\n    FSName = fm.AddFlowsheet(simName, 500, 100).Result\r\n    fm.RenameFlowsheet(simName, FSName, \"Wash\", 50000).Result\r\n</code>\r\n<code lang=\"cs\">\r\n    //Example 1\r\n    var simName = \"SMR Plant\";\r\n    await sm.OpenSimulation(simName);\r\n    var FSName = await fm.AddFlowsheet(simName, 500, 100);\r\n    await fm.RenameFlowsheet(simName, FSName, \"Utilities\");\r\n\r\n\r\n    //Example 2\r\n    var simName = \"U7Poly\";\r\n    await sm.OpenSimulation(simName);\r\n    var FSName = await fm.AddFlowsheet(simName, 500, 100);\r\n    await fm.RenameFlowsheet(simName, FSName, \"Wash\", 50000);\r\n</code>\r\n<para>\r\n    Example 1 creates a new flowsheet in the <i>SMR Plant</i> simulation and then changes the name of the flowsheet\r\n    from the default name to <i>Utilities</i>.\r\n</para>\r\n<para>\r\n    Example 2 creates a new flowsheet in the <i>U7Poly</i> simulation and then changes the name of the flowsheet from\r\n    the default name to <i>Wash</i>. It also sets the timeout for renaming the flowsheet to 50 seconds instead of using\r\n    the default timeout.\r\n</para>\r\n        ")]
        public async Task<object> RenameFlowsheet(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string flowsheetName = (string)input.flowsheetName;
            string newName = (string)input.newName;
            int timeout = (int)input.timeOut;

            var returnRes = await Waiter.ExecuteTask(() =>
                {
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(e => string.Equals(e.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                    if (sim == null)
                    {
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    }
                    var flowsheet = sim.MainFlowsheet;

                    IGraphicalFlowsheet subFlowsheet = flowsheet.GetGraphicalFlowsheets().GetSimObject(flowsheetName);

                    if (subFlowsheet != null)
                    {
                        // The rename request is given at most the caller's timeout here, and a
                        // request that has not finished by then is not reported as a failure at
                        // this point.
                        subFlowsheet.UpdateValueOnServer("Rename", newName, this.clientDataModel.LocalClientId).Wait(timeout);
                        // The server result is awaited before polling for the new name so the poll
                        // starts after the rename has been processed.
                        Waiter.WaitForResult(this.clientDataAccess, sim);
                        // The new name is matched without regard to case, the same way simulation
                        // names are matched.
                        Func<bool> func1 = () => flowsheet.GetGraphicalFlowsheets().FirstOrDefault(e => string.Equals(e.Name, newName, StringComparison.OrdinalIgnoreCase)) != null;
                        // The outcome of the wait is returned, so the method reports true only
                        // when a flowsheet with the new name is seen locally.
                        return Waiter.WaitForInprogress(func1, this.clientDataModel.ClientDataAccess, sim);
                    }
                    // An unknown flowsheet name gives false rather than an exception, unlike an
                    // unknown simulation name.
                    return false;
                },
                timeout);
            return returnRes;
        }
        #endregion
        #region RemoveEquation

        /// <summary>
        /// This method removes an equation from a flowsheet
        /// </summary>
        ///   <para>
        /// Example 1 removes the <i>Eqn1</i> flowsheet equation from the <i>SMR Plant</i> simulation.
        /// </para>
        /// <para>
        /// Example 2 removes the <i>KNO3Equivalent</i> flowsheet equation from the <i>U7Poly</i> simulation. It also sets the timeout for removing
        /// the flowsheet equation to 30 seconds instead of using the default timeout.
        /// </para>
        /// <param name="input">Input.</param>
        /// <para>
        /// <i>input</i> is an object that can contain the following:
        /// </para>
        /// <para>
        /// <list type="bullet">
        /// <item>
        /// <b>simulationName</b> – (string) [required] name of the simulation.
        /// </item>
        /// <item>
        /// <b>equationName</b> – (string) [required] name of the flowsheet equation.
        /// </item>
        /// <item>
        /// <b>timeOut</b> – (number) [optional] timeout for the operation to complete.
        /// </item>
        /// </list>
        /// </para>
        /// <returns>
        /// Return value is true if the flowsheet equation was found and deleted.
        /// </returns>
        /// <example>
        /// [[[examplefile]]]
        /// <code lang="python">
        ///     #Example 1
        ///     simName = "SMR Plant"
        ///     sm.OpenSimulation(simName).Result
        ///     eqName = "Eqn1"
        ///     fm.RemoveEquation(simName, eqName).Result
        ///
        ///
        ///     #Example 2
        ///     simName = "U7Poly"
        ///     sm.OpenSimulation(simName).Result
        ///     eqName = "KNO3Equivalent"
        ///     fm.RemoveEquation(simName, eqName, 30000).Result
        /// </code>
        /// <code lang="cs">
        ///     //Example 1
        ///     var simName = "SMR Plant";
        ///     await sm.OpenSimulation(simName);
        ///     var eqName = "Eqn1";
        ///     await fm.RemoveEquation(simName, eqName);
        ///
        ///
        ///     //Example 2
        ///     var simName = "U7Poly";
        ///     await sm.OpenSimulation(simName);
        ///     var eqName = "KNO3Equivalent";
        ///     await fm.RemoveEquation(simName, eqName, 30000);
        /// </code>
        ///<para>
        /// Example 1 removes the <i>Eqn1</i> flowsheet equation from the <i>SMR Plant</i> simulation.
        /// </para>
        /// <para>
        /// Example 2 removes the <i>KNO3Equivalent</i> flowsheet equation from the <i>U7Poly</i> simulation. It also sets the timeout for removing
        /// the flowsheet equation to 30 seconds instead of using the default timeout.
        /// </para>
        /// </example>
        [ExportMethod("Remove a flowsheet equation from a simulation.")]
        [MethodParameter("simulationName: string", "The simulation name.")]
        [MethodParameter("equationName: string", "The flowsheet equation name.")]
        [MethodParameter("timeOut: number", " The timeout for the operation to complete.")]
        [MethodReturn("boolean", "Returns true if the flowsheet equation was found and deleted.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n<code lang=\"python\">\r\n    #Example 1\r\n    simName = \"SMR Plant\"\r\n    sm.OpenSimulation(simName).Result\r\n    eqName = \"Eqn1\"\r\n    fm.RemoveEquation(simName, eqName).Result\r\n\r\n\r\n    #Example 2\r\n    simName = \"U7Poly\"\r\n    sm.OpenSimulation(simName).Result\r\n    eqName = \"KNO3Equivalent\"\r\n    fm.RemoveEquation(simName, eqName, 30000).Result\r\n</code>\r\n<code lang=\"cs\">\r\n    //Example 1\r\n    var simName = \"SMR Plant\";\r\n    await sm.OpenSimulation(simName);\r\n    var eqName = \"Eqn1\";\r\n    await fm.RemoveEquation(simName, eqName);\r\n\r\n\r\n    //Example 2\r\n    var simName = \"U7Poly\";\r\n    await sm.OpenSimulation(simName);\r\n    var eqName = \"KNO3Equivalent\";\r\n    await fm.RemoveEquation(simName, eqName, 30000);\r\n</code>\r\n<para>\r\n    Example 1 removes the <i>Eqn1</i> flowsheet equation from the <i>SMR Plant</i> simulation.\r\n</para>\r\n<para>\r\n    Example 2 removes the <i>KNO3Equivalent</i> flowsheet equation from the <i>U7Poly</i> simulation. It also sets the timeout for removing\r\n    the flowsheet equation to 30 seconds instead of using the default timeout.\r\n</para>\r\n        ")]
        public async Task<object> RemoveEquation(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;
            string equationName = (string)input.equationName;

            var returnRes = await Waiter.ExecuteTask(() =>
                {
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(e => string.Equals(e.Name, simulationName, StringComparison.OrdinalIgnoreCase)); 
                    
                    if (sim == null)
                    {
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    }

                    IFlowsheet flowsheet = sim.MainFlowsheet;
                    // The equation count is taken before the delete request so the wait condition
                    // can detect that the equation has been removed.
                    var initialEquationsCount = flowsheet.Equations.Count;
                    var equation = flowsheet.Equations.GetSimObject(equationName);
                    if (equation == null)
                    {
                        // An unknown equation name returns false without sending a delete request.
                        return false;
                    }

                    var deleteList = new List<ISimObject> { equation };
                    var deleteTask = flowsheet.RequestDeleteCollection(deleteList, new Dictionary<string, string>());

                    Func<bool> func1 = () => initialEquationsCount > flowsheet.Equations.Count;
                    Waiter.WaitForInprogress(func1, this.clientDataModel.ClientDataAccess, sim);

                    // The delete task's own result is returned, so the call reports what the
                    // server answered and not only that the local count went down.
                    return deleteTask.Result;
                },
                timeOut);
            return returnRes;
        }
        #endregion

        #region CreateEquation

        /// <summary>
        /// Creates an equation for Flowsheet.
        /// </summary>
        /// <param name="input">Input object identifying the simulation and equation to be created.</param>
        /// <returns>The equation name is returned if creation is successful.If creation is not successful ,roason of failure is returned.</returns>
        ///[[[examplefile]]]
        [ExportMethod("Create an equation for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("name: string", "equation name, use empty for default eqation name")]
        [MethodParameter("formula: string", "formula")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string", "returns Equation name, if created successfully otherwise reason for failure")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> CreateEquation(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string name = (string)input.name;
            string formula = (string)input.formula;
            // The timeout for this call comes from the apiOptions object and not from a top-level
            // timeOut field as in the flowsheet methods.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // This reads the value directly, so it depends on the filtered options always holding
            // a timeout.
            int timeout = apiOptions.Timeout.Value;
            object[] arguments = { simulationName, name, formula };

            // The work is done on the server through the named manager and method, and the
            // arguments must stay in the order simulation name, equation name, formula.
            Response res = await HelperDirectAccess.Execute("IFlowsheetManager", "CreateEquation", arguments, this.clientDataAccess, timeout).ConfigureAwait(false);

            // Any state other than completed, or a missing response, gives null; the response
            // value is passed back only when the call completed.
            return res?.State.Equals(SimSessionStatusMsg.State.Completed) == true ? res.Value : null;
        }
        #endregion

        #region SetEquationActiveInMode

        /// <summary>
        /// Setting SetActiveInProcessMode flag of the Equation
        /// </summary>
        /// <param name="input">Input object identifying the simulation and equation to be updated.</param>
        /// <returns>True is returned if SetActiveInProcessMode flag of the Equation is set successfully</returns>
        ///[[[examplefile]]]
        [ExportMethod("SetEquation Active In Mode for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("name: string", "equation name")]
        [MethodParameter("simMode: string", "should be one of 'IsActiveInProcessMode', 'IsActiveInDynamicsMode' or 'IsActiveInFluidFlowMode' ")]
        [MethodParameter("isActive: boolean", "corresponding to simMode")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "returns true if mode is set or re-set successfully otherwise false")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        // ReSharper disable once InconsistentNaming
        public async Task<object> SetEquationActiveInMode(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string name = (string)input.name;
            string simMode = (string)input.simMode;
            bool isActive = (bool)input.isActive;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // The arguments must stay in the order simulation name, equation name, mode, active
            // flag, to match the server-side method.
            object[] arguments = { simulationName, name, simMode, isActive };

            Response res = await HelperDirectAccess.Execute("IFlowsheetManager", "SetEquationActiveInMode", arguments, this.clientDataAccess, timeout).ConfigureAwait(false);

            // A missing response or any state other than completed gives false.
            return res?.State.Equals(SimSessionStatusMsg.State.Completed) == true;
        }
        #endregion

        #endregion
#pragma warning restore S4487 // Unread "private" fields should be removed
    }
}
