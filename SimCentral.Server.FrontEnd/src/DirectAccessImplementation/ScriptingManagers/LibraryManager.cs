/*
 * Handles scripted direct-access requests that read or edit fluid types held in a library. The
 * operations cover binary, ternary and quaternary interaction-parameter overrides, blend
 * processing, adding components, Henry's solute flags, petro component properties, fluid-level
 * method data, and temperature dependent overrides. Each public handler reads positional request
 * parameters, finds the fluid and then edits it or builds item messages for the edit. Handlers
 * that change data capture the library revision before the change, wrap the edit in a
 * UnitOfWorkMsg and pass both to DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation. The
 * temperature dependent handlers share a disposable FluidTypeThermoProvider, which the validation
 * step creates and the handler disposes. Component lookups by databank go through a lazily
 * resolved repository shared by all calls.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Thermo.External.Interfaces;
    using FluidTypeModel = SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType;
    #endregion
    /// <summary>
    /// Library Manager which exposes processors for dealing with Library objects
    /// </summary>
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibraryManager : LibraryBasedDirectAccessManager
    {
        #region Private Constants

        /// <summary>
        /// FluidType Item Type parameter
        /// </summary>
        private const string FluidType = "FluidType";

        /// <summary>
        /// Fluids string
        /// </summary>
        private const string Fluids = "Fluids";

        /// <summary>
        /// The update BIP cell value
        /// </summary>
        private const string UpdateBipCellValue = "UpdateBipCellValue";

        /// <summary>
        /// The component pair key
        /// </summary>
        private const string ComponentPairKey = "ComponentPairKey";

        /// <summary>
        /// The BIP parameter name
        /// </summary>
        private const string BipParameterName = "BipParameterName";

        /// <summary>
        /// The method name
        /// </summary>
        private const string MethodName = "MethodName";

        /// <summary>
        /// The valid parameters string array
        /// </summary>
        private static readonly string[] validParameters = {
                                                               "aij", "aji", "bij", "bji", "cij", "cji", "dij", "dji", "eij", "eji", "fij", "fji", "alphaij",
                                                               "betaij", "kija", "kjia", "kijb", "kjib", "kijc", "kjic", "kijd", "kjid", "c1", "c2", "c3", "c4", "c5", "etaij", "Sij"
                                                           };

        /// <summary>
        /// The library component bank repository
        /// </summary>
        private static Lazy<ILibraryComponentBankRepository> repository = new Lazy<ILibraryComponentBankRepository>(
            () => Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<ILibraryComponentBankRepository>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance));
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryManager" /> class.
        /// </summary>
        [ImportingConstructor]
        public LibraryManager()
        {
            // Builds the processor table from this instance through
            // DirectAccessMethodAttribute.DiscoverLibrary. Every public static handler below is
            // marked DirectAccessMethod and matches the delegate shape stored in
            // RequestProcessors: session, request, library, simulation manager and cancellation
            // token.
            this.RequestProcessors = DirectAccessMethodAttribute.DiscoverLibrary(this);
        }

        #endregion

        /// <summary>
        /// Gets the request processors.
        /// </summary>
        /// <value>
        /// The request processors.
        /// </value>
        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ILibrary, ISimulationManager, CancellationToken, Task<DirectAccessMethodReturnValue>>)> RequestProcessors { get; }

        #region Private Static Fields

        /// <summary>
        /// The fourth component
        /// </summary>
        private const string FourthComponent = "fourthComponent";

        /// <summary>
        /// The FLUID name
        /// </summary>
        private const string FluidName = "fluidName";

        /// <summary>
        /// The parameter names
        /// </summary>
        private const string ParameterNames = "parameterNames";

        /// <summary>
        /// The parameter values
        /// </summary>
        private const string ParameterValues = "parameterValues";

        /// <summary>
        /// The first component
        /// </summary>
        private const string FirstComponent = "firstComponent";

        /// <summary>
        /// The second component
        /// </summary>
        private const string SecondComponent = "secondComponent";

        /// <summary>
        /// The third component
        /// </summary>
        private const string ThirdComponent = "thirdComponent";

        /// <summary>
        /// The FluidComponent string
        /// </summary>
        private const string FluidComponent = "FluidComponent";

        /// <summary>
        /// The MethodName string
        /// </summary>
        private const string ParameterMethodName = "methodName";

        /// <summary>
        /// The models
        /// </summary>
        private const string Models = "Models";

        /// <summary>
        /// The petro NBP
        /// </summary>
        private const string PetroNBP = "PetroNBP";

        /// <summary>
        /// The petro mw
        /// </summary>
        private const string PetroMW = "PetroMW";

        /// <summary>
        /// The petro sg
        /// </summary>
        private const string PetroSG = "PetroSG";

        /// <summary>
        /// The numeric value key
        /// </summary>
        private const string NumericValue = "NumericValue";

        /// <summary>
        /// The text value key
        /// </summary>
        private const string TextValue = "TextValue";

        /// <summary>
        /// The yes value
        /// </summary>
        private const string Yes = "yes";

        /// <summary>
        /// The no value
        /// </summary>
        private const string No = "no";

        /// <summary>
        /// The correlation attribute
        /// </summary>
        private const string correlation = "correlation";

        /// <summary>
        /// The tc attribute
        /// </summary>
        private const string tc = "tc";

        /// <summary>
        /// The units attribute
        /// </summary>
        private const string units = "units";

        /// <summary>
        /// The tmin attribute
        /// </summary>
        private const string tmin = "tmin";

        /// <summary>
        /// The tmax attribute
        /// </summary>
        private const string tmax = "tmax";

        /// <summary>
        /// The log type attribute
        /// </summary>
        private const string logtype = "logtype";

        /// <summary>
        /// The coefficients attribute prefix
        /// </summary>
        private const string coeffs = "coeffs";

        /// <summary>
        /// The temperature dependent property overridden flag
        /// </summary>
        private const string IsTemperatureDependentPropertyOverridden = "IsTemperatureDependentPropertyOverridden";

        /// <summary>
        /// The component separator
        /// </summary>
        private const string componentSeparator = "#";

        /// <summary>
        /// The data bank name
        /// </summary>
        private const string DataBankName = "DataBankName";

        /// <summary>
        /// The petro component type
        /// </summary>
        private const string Petro = "Petro";

        /// <summary>
        /// The library component type
        /// </summary>
        private const string Library = "Library";

        /// <summary>
        /// The full name key
        /// </summary>
        private const string FullName = "FullName";

        /// <summary>
        /// The library name key
        /// </summary>
        private const string LibraryName = "LibraryName";

        /// <summary>
        /// The bank key
        /// </summary>
        private const string Bank = "Bank";

        /// <summary>
        /// The formula key
        /// </summary>
        private const string Formula = "Formula";

        /// <summary>
        /// The CAS number key
        /// </summary>
        private const string CasNum = "CasNum";

        /// <summary>
        /// The Henry's solute key
        /// </summary>
        private const string HenrysSolute = "HenrysSolute";

        /// <summary>
        /// The name key
        /// </summary>
        private const string Name = "Name";

        /// <summary>
        /// The component type key
        /// </summary>
        private const string CompType = "CompType";
        #endregion

        #region Public Methods

        /// <summary>
        /// Update BIP Parameter method to update Binary Interaction Parameters
        /// </summary>
        /// <param name="session">Current SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="cancellationToken">reference for async/await call cancellation</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdateBIPParameter(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Expects exactly seven parameters. Index 1 holds the fluid name, which
            // UpdateInteractionParameters reads; indexes 2 and 3 hold the two components, 4 the
            // parameter names, 5 the method name and 6 the values. These checks run outside any
            // try block, so a validation failure propagates to the caller instead of becoming an
            // error return value.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 7);
            ApiValidator.ValidateForString(request.Parameters[2], out string firstComponent, FirstComponent);
            ApiValidator.ValidateForString(request.Parameters[3], out string secondComponent, SecondComponent);
            ApiValidator.ValidateForStringArray(request.Parameters[4], out string[] parameters);
            ApiValidator.ValidateForString(request.Parameters[5], out string methodName, ParameterMethodName);
            ApiValidator.ValidateForDoubleArray(request.Parameters[6], out double[] values);

            // Joins the components in the order given, for example "A" and "B" become "A#B". The
            // key is an ordered string, so "B#A" is a different key for the override store.
            return UpdateInteractionParameters(session, request, library, simulationManager, parameters, methodName, values, GetComponentPairKey(new[] { firstComponent, secondComponent }));
        }

        /// <summary>
        /// Update Ternary Interaction Parameter method to update Ternary Interaction Parameters
        /// </summary>
        /// <param name="session">Current SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="cancellationToken">reference for async/await call cancellation</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdateTernaryInteractionParameter(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Expects exactly eight parameters. Index 1 holds the fluid name, indexes 2 to 4 the
            // three components, 5 the parameter names, 6 the method name and 7 the values.
            // Validation failures here propagate, as in the binary handler.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 8);
            ApiValidator.ValidateForString(request.Parameters[2], out string firstComponent, FirstComponent);
            ApiValidator.ValidateForString(request.Parameters[3], out string secondComponent, SecondComponent);
            ApiValidator.ValidateForString(request.Parameters[4], out string thirdComponent, ThirdComponent);
            ApiValidator.ValidateForStringArray(request.Parameters[5], out string[] parameters);
            ApiValidator.ValidateForString(request.Parameters[6], out string methodName, ParameterMethodName);
            ApiValidator.ValidateForDoubleArray(request.Parameters[7], out double[] values);

            // Produces a three-part key such as "A#B#C". ValidateComponent later checks each part
            // against the fluid's components.
            return UpdateInteractionParameters(session, request, library, simulationManager, parameters, methodName, values, GetComponentPairKey(new[] { firstComponent, secondComponent, thirdComponent }));
        }

        /// <summary>
        /// Update Quaternary Interaction Parameter.
        /// </summary>
        /// <param name="session">Current SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="cancellationToken">reference for async/await call cancellation</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdateQuaternaryInteractionParameter(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Expects exactly nine parameters. Index 1 holds the fluid name, indexes 2 to 5 the
            // four components, 6 the parameter names, 7 the method name and 8 the values.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 9);
            ApiValidator.ValidateForString(request.Parameters[2], out string firstComponent, FirstComponent);
            ApiValidator.ValidateForString(request.Parameters[3], out string secondComponent, SecondComponent);
            ApiValidator.ValidateForString(request.Parameters[4], out string thirdComponent, ThirdComponent);
            ApiValidator.ValidateForString(request.Parameters[5], out string fourthComponent, FourthComponent);
            ApiValidator.ValidateForStringArray(request.Parameters[6], out string[] parameters);
            ApiValidator.ValidateForString(request.Parameters[7], out string methodName, ParameterMethodName);
            ApiValidator.ValidateForDoubleArray(request.Parameters[8], out double[] values);

            // Produces a four-part key such as "A#B#C#D" and then follows the same update path as
            // the binary and ternary handlers.
            return UpdateInteractionParameters(session, request, library, simulationManager, parameters, methodName, values, GetComponentPairKey(new[] { firstComponent, secondComponent, thirdComponent, fourthComponent }));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update Interaction Parameters (BIP, Ternary, Quaternary)
        /// </summary>
        /// <param name="session">SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="parameters">Parameter Array</param>
        /// <param name="methodName">Method Name</param>
        /// <param name="values">Value Array</param>
        /// <param name="componentPairKey">Component Pair Key</param>
        /// <returns>
        /// DirectAccessMethodReturnValue object
        /// </returns>
        private static Task<DirectAccessMethodReturnValue> UpdateInteractionParameters(
            ISimSessionInternal session,
            Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            string[] parameters,
            string methodName,
            double[] values,
            string componentPairKey)
        {
            // Reads the fluid name from index 1 for all three callers. This runs before the try
            // block, so a bad fluid name parameter is thrown to the caller rather than reported in
            // the result array.
            ApiValidator.ValidateForString(request.Parameters[1], out string fluidName, FluidName);
            // Holds one success flag per requested parameter. An empty parameter list still gets a
            // single false slot, so the serialized reply is never an empty JSON array.
            var result = new bool[parameters.Length > 0 ? parameters.Length : 1];
            try
            {
                // A child with this name that isn't an IFluidType makes the cast throw, and the
                // catch below turns that into an error reply. A missing child gives null and takes
                // the error path at the end of the try block.
                var fluid = (IFluidType) library.GetChildByName(fluidName);
                // does fluid exists in library
                if (fluid != null)
                {
                    // The names and values are paired by position. Two names with three values
                    // fail the length check, and the reply is then an error with every flag false.
                    var updatesCount = parameters.Length;
                    // arrays have same length
                    if (updatesCount.Equals(values.Length) && ValidateComponent(fluid.ComponentNames, componentPairKey))
                    {
                        // Taken before any override is applied, so the analysis receives the
                        // library revision as it stood before this request.
                        var currentLibraryRevision = library.Revision;
                        // Has one slot per requested parameter. A rejected parameter leaves its
                        // slot null, and those slots are dropped when the unit of work is built.
                        var itemMessages = new ItemMsg[updatesCount];
                        for (var index = 0; index < updatesCount; index++)
                        {
                            var currentPropertyNames = new Dictionary<string, string>();
                            // Normalizes the incoming name before matching. A Greek symbol is
                            // translated to its English symbol and any unit-of-measure text is
                            // removed, so a header-style name can still match the plain list
                            // entry.
                            string parameter = ThermoDataColumnHeaderTranslator.TranslateUomTextToUomLessText(ThermoDataColumnHeaderTranslator.TranslateGreekToEngSymbol(parameters[index]));
                            // Uses a case-insensitive match against the fixed validParameters
                            // list, so "AIJ" is accepted as "aij". Any name outside the list keeps
                            // its result flag false and adds no item message.
                            if (validParameters.Any(a => a.Equals(parameter, StringComparison.OrdinalIgnoreCase)))
                            {
                                var parameterValue = values[index];
                                // Checks the value against the rules BipValueValidator holds for
                                // this method and parameter. A rejected value leaves the flag
                                // false and the fluid untouched.
                                if (BipValueValidator.ValueIsValid(methodName, parameter, parameterValue))
                                {
                                    // Stores the override under method, component key and
                                    // parameter name, which is the same triple reported in the
                                    // item message below.
                                    fluid.OverriddenBipData.OverrideBip(methodName, componentPairKey, parameter, parameterValue);
                                    // The revision is raised once per accepted parameter, so a
                                    // request with three accepted values raises it by three.
                                    fluid.Revision++;
                                    result[index] = true;
                                    // Formats with the invariant culture, so 0.25 is always sent
                                    // as "0.25", whatever decimal separator the server's own
                                    // culture uses.
                                    currentPropertyNames.Add(UpdateBipCellValue, values[index].ToString(CultureInfo.InvariantCulture));
                                    currentPropertyNames.Add(ComponentPairKey, componentPairKey);
                                    currentPropertyNames.Add(BipParameterName, parameter);
                                    currentPropertyNames.Add(MethodName, methodName);
                                    itemMessages[index] = new ItemMsg
                                                              {
                                                                  Name = fluidName,
                                                                  ItemType = FluidType,
                                                                  Strings = currentPropertyNames,
                                                                  ObjectId = fluid.ObjectId
                                                              };
                                }
                            }
                        }

                        // DirtyItems contains only the accepted parameters. If none was accepted
                        // the array is empty and the method still returns Success, with all false
                        // flags in the result.
                        var unitOfWorkMessage = new UnitOfWorkMsg
                                                    {
                                                        Namespace = library.PrimaryKey.Namespace,
                                                        NameKey = fluid.OriginalFullName,
                                                        ItemType = FluidType,
                                                        TopObjectId = fluid.TopObject.ObjectId,
                                                        ObjectId = fluid.ObjectId,
                                                        DirtyItems = itemMessages.Where(a => a != null).ToArray()
                                                    };

                        // Called on the fluid itself with its own ObjectId before the analysis
                        // runs, in the same way as the other modifying handlers here.
                        fluid.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluid.ObjectId);

                        // return success when all the updates are done else returns failure response
                        return Task.FromResult(
                            ReturnHelper.AsModificationChange(
                                new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(result)),
                                DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluid, session, currentLibraryRevision, unitOfWorkMessage, simulationManager)));
                    }
                }

                // Reached when the fluid isn't found, when the name and value counts differ, or
                // when any part of the component key is not a component of the fluid. In each case
                // the reply carries the all-false result array.
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(result)));
            }
            catch (Exception exception)
            {
                // Only the exception message is logged here. The caller receives the result array
                // as it stood when the exception was thrown.
                LogUtilities.LogError("Server: UpdateInteractionParameters API failed " + exception.Message);
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(result)));
            }
        }

        /// <summary>
        /// Joins the names with the "#" separator, for example ["A","B","C"] becomes "A#B#C".
        /// ValidateComponent splits on the same separator to check each name.
        /// </summary>
        private static string GetComponentPairKey(string[] components)
        {
            return string.Join(componentSeparator, components);
        }

        /// <summary>
        /// Process Blend method to process fluid blends
        /// 
        /// </summary>
        /// <param name="session">SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="cancellationToken">reference for async/await call cancellation</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> ProcessBlend(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Accepts either two or three parameters. Index 1 holds the fluid name and the
            // optional index 2 holds the blend name.
            ApiValidator.ValidateNumberOfParametersToBeBetween(request.Parameters.Length, 2, 3);
            ApiValidator.ValidateForString(request.Parameters[1], out string fluidName, FluidName);
            // Stays null when the third parameter is absent or null, and the library call then
            // receives a null blend name.
            string blendName = null;
            if (request.Parameters.Length > 2 && request.Parameters[2] != null)
            {
                ApiValidator.ValidateForString(request.Parameters[2], out blendName, "blendName");
            }

            // Captured before ProcessBlend changes the library, so the analysis receives the
            // revision from before the blend was processed.
            var currentLibraryRevision = library.Revision;

            try
            {
                // A false status still goes through the unit of work and the analysis; it only
                // changes the reply state to Error.
                var (processStatus, fluidType, blend) = library.ProcessBlend(fluidName, blendName);
                // Builds the unit of work and also applies it to the fluid type before the
                // analysis call below.
                var unitOfWorkMessage = GenerateUoWForProcessingBlend(request, library, fluidName, fluidType, blend);

                // return success when all the updates are done else returns failure response
                return Task.FromResult
                    (ReturnHelper.AsModificationChange(
                        new Response(
                            processStatus ? StatusMsg.State.Success : StatusMsg.State.Error,
                            OperationState.Completed, JsonConvert.SerializeObject(processStatus)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluidType, session, currentLibraryRevision, unitOfWorkMessage, simulationManager)));
            }
            catch (Exception exception)
            {
                LogUtilities.LogError("Server: ProcessBlend API failed " + exception.Message);
                // Any exception, including one raised while building the unit of work, produces an
                // error whose payload is the text "False".
                return Task.FromResult(ReturnHelper.AsError(bool.FalseString));
            }
        }

        /// <summary>
        /// Generates >U of w for processing blend.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="library">The library.</param>
        /// <param name="fluidName">Name of the fluid.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <param name="blend">The blend.</param>
        /// <returns>UoW message</returns>
        private static UnitOfWorkMsg GenerateUoWForProcessingBlend(Request request, ILibrary library, string fluidName, IFluidType fluidType, IBlend blend)
        {
            // Starts from an empty dirty list, so the blend item added next is the first and only
            // dirty item.
            var unitOfWorkMessage = GenerateUoW(request, library, fluidName, fluidType, new List<ItemMsg>());
            // Must come before the next two lines, because they reach the blend item through index
            // 0 of DirtyItems.
            unitOfWorkMessage.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blend));
            // Adds a ProcessAssay key with an empty string and a BlendAlreadyProcessed flag set to
            // true to the blend's item message.
            unitOfWorkMessage.DirtyItems[0].Strings.Add("ProcessAssay", string.Empty);
            unitOfWorkMessage.DirtyItems[0].AddBool("BlendAlreadyProcessed", true);
            // Applies the finished unit of work to the fluid type, so the caller only has to pass
            // the returned message on to the analysis.
            FluidUpdateMethods.UpdateFromUnitOfWork(fluidType, unitOfWorkMessage);
            return unitOfWorkMessage;
        }

        /// <summary>
        /// Add Component method to invoke FluidType's AddComponent method to add a component
        /// </summary>
        /// <param name="session">Current SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">Current Simulation Manager</param>
        /// <param name="cancellationToken">reference for async/await call cancellation</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> AddComponent(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            try
            {
                // Expects exactly six parameters. Index 1 holds the fluid, index 2 the databank
                // name (null for petro components), 3 the component names, 4 the full names and 5
                // the optional CAS numbers. All of these checks sit inside the try, so failures
                // come back as error responses.
                ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 6);
                // Resolves and validates the fluid type from index 1. Failures throw into the
                // catch below.
                FluidTypeApiValidator.ValidateAndGetFluidType(library, request.Parameters[1], out var fluidType);
                ApiValidator.ValidateForStringArray(request.Parameters[3], out var componentNames);
                // Captured before any component is added, so the analysis compares against the
                // revision as it was before this request.
                var currentRevision = library.Revision;

                // Returns one new-item message per requested name and a matching status array.
                // Library components whose lookup fails get a false status.
                GetItemMessageForAddingComponent(fluidType, componentNames, request, out ItemMsg[] itemMsgs, out var additionStatus);
                // Raised once per request, no matter how many components are added.
                fluidType.Revision++;

                // Unlike the update handlers, the components go into NewItems, because they are
                // additions rather than edits to existing items.
                var uow = new UnitOfWorkMsg
                        {
                            Namespace = library.PrimaryKey.Namespace,
                            NameKey = fluidType.OriginalFullName,
                            ItemType = FluidType,
                            TopObjectId = fluidType.TopObject.ObjectId,
                            ObjectId = fluidType.ObjectId,
                            NewItems = itemMsgs
                        };
                fluidType.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluidType.ObjectId);
                // Applies the new items to the fluid type before the analysis call below.
                FluidUpdateMethods.UpdateFromUnitOfWork(fluidType, uow);

                return Task.FromResult(
                    ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(additionStatus)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluidType, session, currentRevision, uow, simulationManager)));
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e, "Server: Failed to Add Component");
                var errMsg = "Server: Failed to Add Component, reason : " + e.Message;
                // The error payload is a serialized Response object carrying an UnhandledException
                // state and the exception message.
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(new Response(StatusMsg.State.Error, OperationState.UnhandledException, errMsg))));
            }
        }

        /// <summary>
        /// Update the labels of existing components.
        /// </summary>
        /// <param name="session">SimCentral Session.</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdateComponentData(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            try
            {
                // Expects exactly five parameters. Index 1 holds the fluid, 2 the component names,
                // 3 the attribute name, 4 the values as strings, paired with the names by
                // position.
                ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 5);
                FluidTypeApiValidator.ValidateAndGetFluidType(library, request.Parameters[1], out var fluidType);
                ApiValidator.ValidateForStringArray(request.Parameters[2], out var componentNames);
                ApiValidator.ValidateForString(request.Parameters[3], out var attribute, HenrysSolute);
                ApiValidator.ValidateForStringArray(request.Parameters[4], out var parameterValues);
                // Starts with every flag false. This is the array returned when the attribute is
                // not supported.
                var updateStatus = new bool[componentNames.Length];
                // Only HenrysSolute is handled, matched case-insensitively. Any other attribute
                // returns a read-only success with all-false flags and changes nothing.
                if (!HenrysSolute.Equals(attribute, StringComparison.OrdinalIgnoreCase))
                {
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(updateStatus)));
                }

                // Captured before the revision bump and the unit of work, so the analysis receives
                // the revision from before the update.
                var currentRevision = library.Revision;

                fluidType.Revision++;

                // The helper builds one dirty item per requested name and returns per-name status
                // through updateStatusParameter. That status, not the earlier all-false array, is
                // what the reply serializes.
                var uow = new UnitOfWorkMsg
                              {
                                  Namespace = library.PrimaryKey.Namespace,
                                  NameKey = fluidType.OriginalFullName,
                                  ItemType = FluidType,
                                  TopObjectId = fluidType.TopObject.ObjectId,
                                  ObjectId = fluidType.ObjectId,
                                  DirtyItems = GenerateItemMsgForUpdatingComponentData(fluidType, componentNames, parameterValues, out var updateStatusParameter)
                              };

                fluidType.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluidType.ObjectId);
                // Applies the Henry's solute changes to the fluid type before the analysis.
                FluidUpdateMethods.UpdateFromUnitOfWork(fluidType, uow);

                return Task.FromResult(
                    ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(updateStatusParameter)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluidType, session, currentRevision, uow, simulationManager)));
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e, "Server: Failed to Update Component Data");
                var errMsg = "Server: Failed to Update Component Data, reason : " + e.Message;
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(new Response(StatusMsg.State.Error, OperationState.UnhandledException, errMsg))));
            }
        }

        /// <summary>
        /// Builds one dirty item per component name and pairs each name with the value at the same
        /// position. A values array shorter than the names array throws IndexOutOfRangeException,
        /// which UpdateComponentData catches and reports as an error.
        /// </summary>
        private static ItemMsg[] GenerateItemMsgForUpdatingComponentData(IFluidType fluidType, string[] componentNames, string[] parameterValues, out bool[] updateStatus)
        {
            var itemMessages = new ItemMsg[componentNames.Length];
            updateStatus = new bool[componentNames.Length];

            for (var i = 0; i < componentNames.Length; i++)
            {
                // Any text that bool.TryParse rejects becomes false. For example "True" sets the
                // flag, but "yes" or an empty string clears it.
                _ = bool.TryParse(parameterValues[i], out var attributeValue);
                // The item carries the fluid's ObjectId, not the component's. The component is
                // identified by Name.
                itemMessages[i] = new ItemMsg
                                  {
                                      Name = componentNames[i],
                                      ItemType = FluidComponent,
                                      ObjectId = fluidType.ObjectId,
                                      Bools = new Dictionary<string, bool>(StringComparer.Ordinal)
                                              {
                                                  { HenrysSolute, attributeValue }
                                              }
                                  };
                // Each component is reported as true only when it exists in the fluid.
                updateStatus[i] = fluidType.AllFluidComponentDictionary.TryGetSimObject(componentNames[i], out _);
            }

            return itemMessages;
        }

        /// <summary>
        /// Gets the arguments for the lambda function requestProcessor used by the Ask method.
        /// </summary>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <param name="componentNames">The component names.</param>
        /// <param name="request"></param>
        /// <param name="itemMsgs">The item MSGS.</param>
        /// <param name="additionStatus">The addition status.</param>
        private static void GetItemMessageForAddingComponent(IFluidType fluidType, string[] componentNames, Request request, out ItemMsg[] itemMsgs, out bool[] additionStatus)
        {
            // Builds one new-item message per requested name. Each starts with Name and FullName
            // both set to the requested name.
            itemMsgs = new ItemMsg[componentNames.Length];
            additionStatus = new bool[componentNames.Length];

            for (var i = 0; i < componentNames.Length; i++)
            {
                // The component type comes from index 2 of the request for every item. A null
                // databank name gives Petro items, and any other value gives Library items.
                itemMsgs[i] = new ItemMsg
                                  {
                                      Name = fluidType.Name,
                                      ItemType = FluidComponent,
                                      ObjectId = fluidType.ObjectId,
                                      Strings = new Dictionary<string, string>
                                                {
                                                    {Name, componentNames[i]},{FullName, componentNames[i]},
                                                    {CompType, request.Parameters[2] == null ? Petro : Library}
                                                },
                                      Bools = new Dictionary<string, bool>()
                                  };
                // Starts as true for every item. For library components
                // ValidateAndAddLibraryComponents resets it to false and sets it true again only
                // when the databank lookup succeeds.
                additionStatus[i] = true;
            }

            // Since every item shares the same CompType, this is either true for all items or for
            // none of them.
            if (itemMsgs.Any(a => a.Strings.ContainsValue(Library)))
            {
                ValidateAndAddLibraryComponents(componentNames, request, itemMsgs, additionStatus);
            }
        }

        /// <summary>
        /// Validates and add components from library to add fluid.
        /// </summary>
        private static void ValidateAndAddLibraryComponents(string[] componentNames, Request request, ItemMsg[] itemMsgs, bool[] additionStatus)
        {
            // Reads the databank name from index 2 and the full names from index 4. Both are
            // needed only on the library path.
            ApiValidator.ValidateForString(request.Parameters[2], out var dataBankName, DataBankName);
            ApiValidator.ValidateForStringArray(request.Parameters[4], out var fullNames);
            // An unknown databank throws ArgumentException, which AddComponent turns into an error
            // response, so no component is added.
            if (!repository.Value.Databanks.ContainsKey(dataBankName))
            {
                throw new ArgumentException("data bank " + dataBankName + " doesn't exists", nameof(dataBankName));
            }

            // CAS numbers are optional. A null at index 5 leaves this array null, and every lookup
            // then uses names.
            string[] casNumbers = null;
            if (request.Parameters[5] != null)
            {
                ApiValidator.ValidateForStringArray(request.Parameters[5], out casNumbers);
            }

            // Reads the component list of the chosen databank through Item2.Value, which is a
            // tuple member exposing a lazy value.
            var databank = repository.Value.Databanks[dataBankName];
            for (var i = 0; i < componentNames.Length; i++)
            {
                // Each library component starts as failed and becomes true only when a databank
                // entry matches.
                additionStatus[i] = false;
                // ElementAtOrDefault returns null past the end of the array, so CAS number and
                // full-name arrays shorter than the names array are tolerated.
                var casNumber = casNumbers?.ElementAtOrDefault(i);
                var fullName = fullNames.ElementAtOrDefault(i);
                // A non-empty full name takes priority over the requested name for the name
                // lookup. For example, name "C1" with full name "METHANE" looks up "METHANE".
                var componentName = string.IsNullOrEmpty(fullName) ? componentNames[i] : fullName;
                // A non-empty CAS number decides the lookup on its own, and the name is then
                // ignored. Both comparisons are case-insensitive, and the first matching entry
                // wins.
                var fluidCompInfo = !string.IsNullOrEmpty(casNumber)
                                        ? databank.Item2.Value.FirstOrDefault(item => item.Casn.Equals(casNumber, StringComparison.OrdinalIgnoreCase))
                                        : databank.Item2.Value.FirstOrDefault(item => item.LibName.Equals(componentName, StringComparison.OrdinalIgnoreCase));

                if (fluidCompInfo != null)
                {
                    var strings = itemMsgs[i].Strings;
                    // FullName already exists in the dictionary, so it is overwritten with the
                    // databank value. The other keys are new and are added.
                    strings[FullName] = fluidCompInfo.FullName;
                    strings.Add(LibraryName, fluidCompInfo.LibName);
                    strings.Add(Bank, fluidCompInfo.Bank);
                    strings.Add(Formula, fluidCompInfo.Formula);
                    strings.Add(CasNum, fluidCompInfo.Casn);
                    // The Henry's solute flag comes from the databank entry, not from the request.
                    itemMsgs[i].Bools.Add(HenrysSolute, fluidCompInfo.Hsol);
                    additionStatus[i] = true;
                }
            }
        }

        /// <summary>
        /// Update the petro characterization properties (NBP, SPGR, MW) for components.
        /// </summary>
        /// <param name="session">SimCentral Session.</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object. True if successful, False if failure.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdatePetroComponent(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Expects exactly six parameters. Index 1 holds the fluid name, 2 the component names,
            // 3 the NBP values, 4 the SPGR values and 5 the MW values. These checks run outside
            // the try, so their failures propagate to the caller.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 6);
            ApiValidator.ValidateForString(request.Parameters[1], out var fluidName, FluidName);
            ApiValidator.ValidateForStringArray(request.Parameters[2], out var componentNames);
            ApiValidator.ValidateForDoubleArray(request.Parameters[3], out var nbpValues);
            ApiValidator.ValidateForDoubleArray(request.Parameters[4], out var spgrValues);
            ApiValidator.ValidateForDoubleArray(request.Parameters[5], out var mwValues);

            var componentCount = componentNames.Length;
            // The arrays are paired by position. For example, two names with two NBP values but
            // one MW value are rejected before the library is touched.
            if (nbpValues.Length != componentCount || spgrValues.Length != componentCount || mwValues.Length != componentCount)
            {
                var okMessage = "Server: UpdatePetroComponent API failed - Component names, NBP, SPGR, and MW arrays must have the same length";
                LogUtilities.LogError(okMessage);
                return Task.FromResult(ReturnHelper.AsError(okMessage));
            }

            // Captured before any change is applied, so the analysis gets the revision from before
            // this request.
            var currentLibraryRevision = library.Revision;

            try
            {
                // Returns whether the fluid exists, the fluid itself, one dirty item per component
                // that was found, and a per-name flag array.
                var (found, fluid, dirtyItems, additions) = ProcessPetroComponentUpdates(library, fluidName, componentNames, nbpValues, spgrValues, mwValues, componentCount);

                if (!found)
                {
                    LogUtilities.LogError("Server: UpdatePetroComponent API failed - Fluid {0} doesn't exist in library", fluidName);
                    return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(additions)));
                }

                // When none of the named components exists in the fluid, nothing is changed. The
                // call returns a read-only success with all-false flags.
                if (dirtyItems.Count == 0)
                {
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(additions)));
                }

                // Raised only when at least one component will be updated, because the empty case
                // returned above.
                fluid.Revision++;

                // GenerateUoW derives the namespace and name key from the library kind and, for
                // simulations, from index 0 of the request.
                var uow = GenerateUoW(request, library, fluidName, fluid, dirtyItems);
                fluid.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluid.ObjectId);
                // Applies the petro property changes to the fluid before the analysis call below.
                FluidUpdateMethods.UpdateFromUnitOfWork(fluid, uow);

                return Task.FromResult(
                    ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(additions)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluid, session, currentLibraryRevision, uow, simulationManager)));
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e, "Server: UpdatePetroComponent API failed");
                var errMsg = "Server: UpdatePetroComponent API failed, reason: " + e.Message;
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(errMsg)));
            }
        }

        private static (bool found, IFluidType fluidType, List<ItemMsg> dirtyItems, bool[] additions) ProcessPetroComponentUpdates(
            ILibrary library, string fluidName, string[] componentNames, double[] nbpValues, double[] spgrValues, double[] mwValues, int componentCount)
        {
            // One flag per requested name, all false until their component is found.
            bool[] additions = new bool[componentCount];
            // A missing fluid gives null and the not-found result. A child that isn't an
            // IFluidType makes the cast throw into the caller's catch.
            var fluid = (IFluidType)library.GetChildByName(fluidName);
            if (fluid == null)
            {
                return (false, null, null, additions);
            }

            var dirtyItems = new List<ItemMsg>(componentCount);
            for (var i = 0; i < componentCount; i++)
            {
                var componentName = componentNames[i];
                // A name that isn't a component of the fluid is skipped with a warning. Its flag
                // stays false and no dirty item is added for it.
                if (!fluid.AllFluidComponentDictionary.TryGetSimObject(componentName, out var fluidComponent))
                {
                    LogUtilities.LogWarning("Server: UpdatePetroComponent - Component '{0}' not found in fluid '{1}'", componentName, fluidName);
                    continue;
                }

                // Uses the PetroNBP, PetroSG and PetroMW keys. The SPGR input is sent under
                // PetroSG.
                var properties = new Dictionary<string, double>
                {
                    { PetroNBP, nbpValues[i] },
                    { PetroSG, spgrValues[i] },
                    { PetroMW, mwValues[i] }
                };

                // Unlike the Henry's solute update, the item carries the component's own ObjectId.
                var itemMsg = new ItemMsg
                {
                    Name = componentName,
                    ItemType = FluidComponent,
                    ObjectId = fluidComponent.ObjectId,
                    Doubles = properties
                };

                dirtyItems.Add(itemMsg);
                // For example, names ["P1","P2"] where only P1 exists give [true,false] and a
                // single dirty item.
                additions[i] = true;
            }

            return (true, fluid, dirtyItems, additions);
        }

        /// <summary>
        /// Update one or more method data properties of a fluid type.
        /// This API explicitly supports the "setModelNameForConversion" request but is not limited to it.
        /// It can also be used to change any fluid-level method data (e.g. KvisMethodName, TCondMethodName, SurfTensMethodName).
        /// Component-level methods (e.g. PetroNBP, PetroMW, PetroSG) are not supported here;
        /// use UpdatePetroComponent for those.
        /// </summary>
        /// <param name="session">SimCentral Session.</param>
        /// <param name="request">Request Object with parameters: [0] = Namespace (System/Library), [1] = FluidName, [2] = ParameterNames (method data sub-key name, e.g. "SetModelNameForConversion"), [3] = ParameterValues (value to set).</param>
        /// <param name="library">Current SimCentral Library.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object. True if successful, False if failure.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> UpdateFluidMethodData(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            // Expects exactly four parameters. Index 1 holds the fluid name, 2 the method data
            // item name and 3 the value as text. These checks run outside the try block.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 4);
            ApiValidator.ValidateForString(request.Parameters[1], out var fluidName, FluidName);
            ApiValidator.ValidateForString(request.Parameters[2], out var parameterName, ParameterNames);
            ApiValidator.ValidateForString(request.Parameters[3], out var parameterValue, ParameterValues);

            // Captured before the method data changes, so the analysis receives the revision from
            // before this request.
            var currentLibraryRevision = library.Revision;

            try
            {
                var (found, fluid, dirtyItems, additions) = ProcessFluidMethodDataUpdates(library, fluidName, parameterName, parameterValue);

                if (!found)
                {
                    LogUtilities.LogError("Server: UpdateFluidMethodData API failed - Fluid {0} doesn't exist in library", fluidName);
                    return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(additions)));
                }

                // Reached when the fluid has no item with the requested name. The fluid is left
                // unchanged and the flag array [false] is returned as a read-only success.
                if (dirtyItems.Count == 0)
                {
                    LogUtilities.LogWarning("Server: UpdateFluidMethodData - No updates made for parameter '{0}' in fluid '{1}'", parameterName, fluidName);
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(additions)));
                }

                // Raised only when a dirty item was produced.
                fluid.Revision++;

                // Builds the unit of work with the single FluidDataValue item, using the same
                // namespace and name-key rules as the petro update.
                var uow = GenerateUoW(request, library, fluidName, fluid, dirtyItems);
                fluid.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluid.ObjectId);
                FluidUpdateMethods.UpdateFromUnitOfWork(fluid, uow);

                return Task.FromResult(
                    ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(additions)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluid, session, currentLibraryRevision, uow, simulationManager)));
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e, "Server: UpdateFluidMethodData API failed");
                var errMsg = "Server: UpdateFluidMethodData API failed, reason: " + e.Message;
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(errMsg)));
            }
        }

        private static (bool found, IFluidType fluidType, List<ItemMsg> dirtyItems, bool[] additions) ProcessFluidMethodDataUpdates(
            ILibrary library, string fluidName, string parameterName, string parameterValue)
        {
            // Holds a single flag, because this path updates exactly one named item.
            bool[] additions = new bool[1];
            // The boolean result is ignored. When the lookup fails, child is expected to be null,
            // and the null check below then reports the fluid as not found.
            library.TryGetChildByName(fluidName, out var child);
            var fluid = (IFluidType)child;
            if (fluid == null)
            {
                return (false, null, null, additions);
            }

            var dirtyItems = new List<ItemMsg>(1);
            // Looks the name up among the fluid's own child objects, so only items owned by the
            // fluid can be changed here.
            if (!fluid.TryGetSimObject(parameterName, out var parameterObj))
            {
                LogUtilities.LogWarning("Server: UpdateFluidMethodData - Parameter '{0}' not found in fluid '{1}'", parameterName, fluidName);
                return (true, fluid, dirtyItems, additions);
            }

            // The value is treated as a switch when the item's control is OffOn, or when the text
            // is "yes" or "no" in any case, even for items with other controls.
            var isBooleanLike = ((IFluidDisplayItem)parameterObj).Control == FluidDisplayItemTemplateControlType.OffOn
                                || Yes.Equals(parameterValue, StringComparison.OrdinalIgnoreCase)
                                || No.Equals(parameterValue, StringComparison.OrdinalIgnoreCase);

            Dictionary<string, double> doubles = null;
            Dictionary<string, string> strings = null;
            if (isBooleanLike)
            {
                // Only "yes" maps to 1.0, and every other value maps to 0.0. For example, "Yes"
                // gives 1.0, while "no" or "on" on an OffOn item gives 0.0.
                var boolValue = Yes.Equals(parameterValue, StringComparison.OrdinalIgnoreCase) ? 1.0 : 0.0;
                doubles = new Dictionary<string, double>
                {
                    { NumericValue, boolValue }
                };
            }
            else
            {
                // Any other value is sent unchanged as text under TextValue. Exactly one of
                // Doubles or Strings is set on the item, and the other stays null.
                strings = new Dictionary<string, string>
                {
                    { TextValue, parameterValue }
                };
            }

            // The item uses the found item's own ObjectId with type FluidDataValue, not the
            // fluid's ObjectId.
            var itemMsg = new ItemMsg
            {
                Name = parameterName,
                ItemType = "FluidDataValue",
                ObjectId = parameterObj.ObjectId,
                Doubles = doubles,
                Strings = strings
            };

            dirtyItems.Add(itemMsg);
            additions[0] = true;

            return (true, fluid, dirtyItems, additions);
        }

        /// <summary>
        /// Generates >U of w.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="library">The library.</param>
        /// <param name="fluidName">Name of the fluid.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <param name="dirtyItems">The dirty items.</param>
        /// <returns>UoW message</returns>
        internal static UnitOfWorkMsg GenerateUoW(Request request, ILibrary library, string fluidName, IFluidType fluidType, List<ItemMsg> dirtyItems)
        {
            var unitOfWorkMessage = new UnitOfWorkMsg();
            // Library-owned fluids use the Lib prefix, and any other key namespace uses the Sim
            // prefix.
            unitOfWorkMessage.Namespace = library.KeyNamespace.Equals(NamespaceKey.KeyNamespace.Library) ? NamespaceKey.NamespacePrefix.Lib : NamespaceKey.NamespacePrefix.Sim;
            // For a library named "L" and a fluid "F" the key is "L.F". In a simulation where
            // index 0 of the request is "S" the key is "S.Models.F".
            unitOfWorkMessage.NameKey = library.KeyNamespace.Equals(NamespaceKey.KeyNamespace.Library) ? library.Name + "." + fluidName : request.Parameters[0]?.ToString() + "." + Models + "." + fluidName;
            unitOfWorkMessage.ItemType = FluidType;
            unitOfWorkMessage.TopObjectId = fluidType.TopObject.ObjectId;
            unitOfWorkMessage.ObjectId = fluidType.ObjectId;
            // Copies the list into an array, so later changes to the caller's list don't reach the
            // message.
            unitOfWorkMessage.DirtyItems = dirtyItems.ToArray();
            return unitOfWorkMessage;
        }

        /// <summary>
        /// Read Temperature Dependent Property of the component for that fluid.
        /// </summary>
        /// <param name="session">SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> ReadTempDependentOverride(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            try
            {
                // Expects five parameters. The using block disposes the provider even when reading
                // throws.
                using (var fluidTypeThermoProvider = ValidateTemperatureDependentOverrideRequest(request, library, out var attribute))
                {
                    // Reads the requested attributes in the order given. Any attribute without a
                    // matching property on the data stays null in the JSON array.
                    ReadTemperatureDependentProperty(request, library, out var attributeValues, attribute, fluidTypeThermoProvider);
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(attributeValues)));
                }
            }
            catch (Exception e)
            {
                // This read-only path logs and returns only the message text. The clear and update
                // paths wrap their message in a Response.
                var errMsg = "Failed to Read Temperature Dependent Override, reason : " + e.Message;
                LogUtilities.LogError(errMsg);
                return Task.FromResult(ReturnHelper.AsError(JsonConvert.SerializeObject(errMsg)));
            }
        }

        /// <summary>
        /// Clear Temperature Dependent Property of the component for that fluid.
        /// </summary>
        /// <param name="session">SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object. True if successful, False if failure.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static async Task<DirectAccessMethodReturnValue> ClearTempDependentOverride(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            try
            {
                // Uses the same five-parameter layout as the read path, and the named attributes
                // are the ones to clear.
                using (var fluidTypeThermoProvider = ValidateTemperatureDependentOverrideRequest(request, library, out var attributes))
                {
                    // Rejects any attribute that FluidTypeApiValidator treats as restricted,
                    // before anything is changed.
                    FluidTypeApiValidator.ValidateRestrictedAttributes(attributes);
                    // Captured after validation but before the override is cleared, so the
                    // analysis gets the revision from before the change.
                    var currentLibraryRevision = library.Revision;
                    var fluidType = fluidTypeThermoProvider.FluidType;
                    // Passes an all-null value array of the same length. Each named attribute is
                    // therefore reset, and its status flag follows whether a value remains.
                    UpdateTemperatureDependentOverride(attributes, new object[attributes.Length], fluidTypeThermoProvider);
                    fluidType.Revision++;

                    // The values read here are discarded. The call is needed because it stores the
                    // refreshed data on the provider, and AnalyzeAndSolveLibrary sends that stored
                    // data.
                    ReadTemperatureDependentProperty(request, library, out _, attributes, fluidTypeThermoProvider);

                    return await AnalyzeAndSolveLibrary(session, request, library, simulationManager, (FluidTypeModel)fluidType, currentLibraryRevision, fluidTypeThermoProvider).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                var errMsg = "Failed to Clear Temperature Dependent Override, reason : " + e.Message;
                LogUtilities.LogError(errMsg);
                return ReturnHelper.AsError(JsonConvert.SerializeObject(new Response(StatusMsg.State.Error, OperationState.UnhandledException, errMsg)));
            }
        }

        /// <summary>
        /// Update Temperature Dependent Property of the component for that fluid.
        /// </summary>
        /// <param name="session">SimCentral Session</param>
        /// <param name="request">Request Object with parameters to support API.</param>
        /// <param name="library">Current SimCentral Library</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>DirectAccessMethodReturnValue object. True if successful, False if failure.</returns>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static async Task<DirectAccessMethodReturnValue> UpdateTempDependentOverride(
            ISimSessionInternal session,
            [NotNull] Request request,
            ILibrary library,
            ISimulationManager simulationManager,
            CancellationToken cancellationToken)
        {
            try
            {
                // Expects six parameters. Index 5 holds the new values, paired by position with
                // the attributes at index 4.
                using (var fluidTypeThermoProvider = ValidateTemperatureDependentOverrideRequest(request, library, out var attributes, 6))
                {
                    FluidTypeApiValidator.ValidateRestrictedAttributes(attributes);
                    var fluidType = fluidTypeThermoProvider.FluidType;
                    // Checks each value's type and range for its attribute and returns them as
                    // typed objects for UpdateTemperatureDependentOverride to cast.
                    FluidTypeApiValidator.ValidateTypeAndRangeOfValueForAttributes(attributes, request.Parameters[5], out var attributeValues, fluidTypeThermoProvider);
                    // Captured after validation and before the override is written, so the
                    // analysis receives the revision from before the change.
                    var currentLibraryRevision = library.Revision;
                    UpdateTemperatureDependentOverride(attributes, attributeValues, fluidTypeThermoProvider);
                    fluidType.Revision++;

                    // Passes no attributes, so nothing is returned. The call still stores the
                    // refreshed data on the provider for the analysis that follows.
                    ReadTemperatureDependentProperty(request, library, out _, Array.Empty<string>(), fluidTypeThermoProvider);

                    return await AnalyzeAndSolveLibrary(session, request, library, simulationManager, (FluidTypeModel)fluidType, currentLibraryRevision, fluidTypeThermoProvider).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                var errMsg = "Failed to Update Temperature Dependent Override, reason : " + e.Message;
                LogUtilities.LogError(errMsg);
                return ReturnHelper.AsError(JsonConvert.SerializeObject(new Response(StatusMsg.State.Error, OperationState.UnhandledException, errMsg)));
            }
        }

        /// <summary>
        /// Reads the temperature dependent property.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="library">The library.</param>
        /// <param name="attributeValues">The attribute values.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="fluidTypeThermoProvider">The fluid type thermo provider.</param>
        private static void ReadTemperatureDependentProperty(Request request, ILibrary library, out object[] attributeValues, string[] attributes, FluidTypeThermoProvider fluidTypeThermoProvider)
        {
            // Sized to the requested attributes. An attribute left unread stays null in the
            // output.
            attributeValues = new object[attributes.Length];
            var fluidType = fluidTypeThermoProvider.FluidType;
            // If the provider reports the fluid type as outdated, fresh thermo data is fetched.
            // Otherwise the provider's cached thermo data is used.
            var thermoData = fluidTypeThermoProvider.IsFluidTypeOutDated ? fluidTypeThermoProvider.ThermoDataHelper.GetThermoData(fluidType) : fluidTypeThermoProvider.ThermoData;
            var temperatureDependentProperties = ((FluidTypeModel)fluidType).GetTemperatureDependentProperty(
                new[] { fluidTypeThermoProvider.ComponentName },
                fluidTypeThermoProvider.TemperatureDependentProperty,
                thermoData);
            // When no data comes back for the component, every output stays null and the
            // provider's TemperatureDependentData keeps its earlier value.
            if (temperatureDependentProperties.Any())
            {
                var temperatureDependentData = temperatureDependentProperties[0];

                // Stores the first entry on the provider. Both the clear and update handlers
                // depend on this for the data that AnalyzeAndSolveLibrary sends.
                fluidTypeThermoProvider.TemperatureDependentData = temperatureDependentData;

                var type = temperatureDependentData.GetType();

                PropertyInfo coeffsProperty = null;
                List<double> coefficient = null;
                for (var index = 0; index < attributes.Length; index++)
                {
                    // Maps the request attribute to the property name it corresponds to on the
                    // data object.
                    FluidTypeModel.OverrideAttributes.TryGetValue(attributes[index], out var corrAttribute);
                    if (corrAttribute.StartsWith("Coeffs"))
                    {
                        // The Coeffs list is read by reflection only once, the first time a
                        // coefficient attribute is seen, and is reused for the rest of the loop.
                        if (coeffsProperty == null)
                        {
                            coeffsProperty = type.GetProperty("Coeffs");
                            coefficient = (List<double>)coeffsProperty.GetValue(temperatureDependentData, null);
                        }

                        // Picks the coefficient at the position GetOverridenCoeffIndex gives for
                        // this attribute. The helper throws when the list is too short.
                        attributeValues[index] = GetCoeffsValueIfExists(coefficient, attributes[index], corrAttribute, fluidType);
                    }

                    // A property whose name matches the mapped attribute is read by reflection.
                    // Its value replaces anything set for this slot above.
                    var property = type.GetProperty(corrAttribute);
                    if (property != null)
                    {
                        var value = property.GetValue(temperatureDependentData);
                        attributeValues[index] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Analyzes the and evaluates the library.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="request">The request.</param>
        /// <param name="library">The library.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <param name="oldRevision">The old revision.</param>
        /// <param name="fluidTypeThermoProvider">The fluid type thermo provider.</param>
        /// <returns>DirectAccessMethodReturnValue object</returns>
        private static Task<DirectAccessMethodReturnValue> AnalyzeAndSolveLibrary(ISimSessionInternal session, Request request, ILibrary library, ISimulationManager simulationManager, IFluidType fluidType, int oldRevision, FluidTypeThermoProvider fluidTypeThermoProvider)
        {
            // Builds the table layout for the "Temperature Dependent" group from the provider's
            // thermo data.
            var customDataTable = fluidType.GetCompDataTableFormat("Temperature Dependent", fluidTypeThermoProvider.TemperatureDependentProperty, fluidTypeThermoProvider.ThermoData);
            // Wraps the single TemperatureDependentData entry, which was refreshed by the caller's
            // last read, together with the property list and table for that group.
            var temperatureDependentProperty =
                new AggregatedThermoData<ThermoProperty, IThermoPropertyData>
                    ("Temperature Dependent", fluidType.GetPropertyList("Temperature Dependent", fluidTypeThermoProvider.ThermoData), customDataTable, new IThermoPropertyData[] { fluidTypeThermoProvider.TemperatureDependentData });
            // An empty "Constants" group. It is serialized alongside the temperature dependent
            // group as the first element of a two-element array.
            var fixedProperty =
                new AggregatedThermoData<FixedProperty, SummaryProperty>("Constants", Array.Empty<FixedProperty>(), Array.Empty<Ixvoto.Utilities.ThermoData.PropertyColumnData>(), Array.Empty<SummaryProperty>());
            // Sends one dirty item for the fluid. It carries the serialized groups under
            // TemperatureDependentProperty and sets the overridden flag to true.
            var unitOfWorkMessage = new UnitOfWorkMsg
            {
                Namespace = library.PrimaryKey.Namespace,
                NameKey = fluidType.OriginalFullName,
                ItemType = FluidType,
                TopObjectId = fluidType.TopObject.ObjectId,
                ObjectId = fluidType.ObjectId,
                DirtyItems = new[]
                {
                    new ItemMsg
                    {
                        Name = fluidType.Name,
                        ItemType = FluidType,
                        ObjectId = fluidType.ObjectId,
                        Strings =
                            new Dictionary<string, string>
                            {
                                { "TemperatureDependentProperty", new JsonUtil().GetJsonString(new object[] { fixedProperty, temperatureDependentProperty }) },
                            },
                        Bools =
                            new Dictionary<string, bool>
                            {
                                { IsTemperatureDependentPropertyOverridden, true }
                            }
                    }
                }
            };

            // Called on the fluid itself with its own ObjectId before the analysis, as in the
            // other modifying handlers.
            fluidType.UpdateReference(SimulationReferenceSupport.PropagationReason.NameChange, SimulationReferenceSupport.PropagationTarget.Self, fluidType.ObjectId);

            // The modification-change value returned by the analysis is serialized with
            // JsonConvert. That JSON string is then returned as the payload of a read-only
            // success.
            return Task.FromResult(
                ReturnHelper.AsSuccessfulReadOnlyRequest(
                    JsonConvert.SerializeObject(ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(bool.TrueString)),
                        DirectAccessUtilMethods.AnalyzeSolveLibraryAndSimulation(library, fluidType, session, oldRevision, unitOfWorkMessage, simulationManager)))));
        }

        /// <summary>
        /// Gets the value of coefficient at a given index if possible.
        /// </summary>
        /// <param name="coefficients">The coefficients.</param>
        /// <param name="coefficient">The coefficient.</param>
        /// <param name="attribute">The corr attribute.</param>
        /// <param name="fluidType">Type of the fluid.</param>
        /// <returns>
        /// Coefficient value
        /// </returns>
        private static double GetCoeffsValueIfExists(IEnumerable<double> coefficients, string coefficient, string attribute, IFluidType fluidType)
        {
            // The position comes from GetOverridenCoeffIndex, which is given the mapped attribute
            // name.
            var index = fluidType.GetOverridenCoeffIndex(attribute);
            // For example, with three coefficients, index 2 returns the third one, while index 3
            // throws IndexOutOfRangeException. An empty list always throws.
            if (!coefficients.Any() || coefficients.Count() <= index)
            {
                throw new IndexOutOfRangeException("Coeff " + coefficient + " cannot be read. Does it exists ?");
            }

            return coefficients.ElementAt(index);
        }

        /// <summary>
        /// Updates the temperature dependent override.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="attributeValues">The attribute values.</param>
        /// <param name="fluidTypeThermoProvider">The fluid type thermo provider.</param>
        private static void UpdateTemperatureDependentOverride(string[] attributes, object[] attributeValues, FluidTypeThermoProvider fluidTypeThermoProvider)
        {
            // When the provider has no data to edit, the method makes no change at all.
            var temperatureDependentData = fluidTypeThermoProvider.GetTemperatureDependentData();
            if (temperatureDependentData != null)
            {
                for (var index = 0; index < attributes.Length; index++)
                {
                    var parameter = attributes[index];
                    // The switch compares lowercase names, so "TMin" and "tmin" take the same
                    // branch.
                    var parameterInLowerCase = parameter.ToLowerInvariant();
                    switch (parameterInLowerCase)
                    {
                        // Matches the correlation, tmin, tmax and logtype constants. Any other
                        // name, including "tc" and "units", goes to the default branch.
                        case correlation:
                            // A null value unboxes to an empty int?, which clears the equation and
                            // its status flag.
                            temperatureDependentData.Equation =  (int?)attributeValues[index];
                            temperatureDependentData.EqStatus = temperatureDependentData.Equation.HasValue;
                            break;
                        case tmin:
                            // The value goes through FluidTypeModel.TemperatureConversion with
                            // TempUnit.K. The status flag follows whether the converted value has
                            // a value.
                            temperatureDependentData.TMin = FluidTypeModel.TemperatureConversion(TempUnit.K, (double?)attributeValues[index]);
                            temperatureDependentData.TminStatus = temperatureDependentData.TMin.HasValue;
                            break;
                        case tmax:
                            // Applies the same conversion and status rule as TMin, here for the
                            // upper bound.
                            temperatureDependentData.TMax = FluidTypeModel.TemperatureConversion(TempUnit.K, (double?)attributeValues[index]);
                            temperatureDependentData.TmaxStatus = temperatureDependentData.TMax.HasValue;
                            break;
                        case logtype:
                            // Cleared first, so a null value leaves the log form unset and its
                            // status false.
                            temperatureDependentData.Log = null;
                            if (attributeValues[index] != null)
                            {
                                Enum.TryParse(attributeValues[index].ToString(), true, out LogForm enumResult);
                                temperatureDependentData.Log = enumResult;
                            }

                            temperatureDependentData.LogStatus = temperatureDependentData.Log.HasValue;
                            break;
                        // Every attribute not matched above is passed to SetCoefficientValues.
                        // That helper changes data only when the mapped name starts with "coeffs".
                        default:
                            SetCoefficientValues(attributeValues, fluidTypeThermoProvider, temperatureDependentData, index, parameter);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the coefficient values.
        /// </summary>
        /// <param name="attributeValues">The attribute values.</param>
        /// <param name="fluidTypeThermoProvider">The fluid type thermo provider.</param>
        /// <param name="data">The data.</param>
        /// <param name="i">The i.</param>
        /// <param name="attribute">The attribute.</param>
        private static void SetCoefficientValues(object[] attributeValues, FluidTypeThermoProvider fluidTypeThermoProvider, TemperatureDependentOverriddenData data, int i, string attribute)
        {
            // Maps the request attribute to the name it corresponds to on the data, using the same
            // table as the read path.
            FluidTypeModel.OverrideAttributes.TryGetValue(attribute, out var corrAttributeName);
            // The comparison ignores case, so both "Coeffs" and "coeffs" prefixes are accepted.
            if (corrAttributeName.StartsWith(coeffs, StringComparison.OrdinalIgnoreCase))
            {
                var index = fluidTypeThermoProvider.FluidType.GetOverridenCoeffIndex(corrAttributeName);
                // A negative index means no coefficient position was found, and the value is then
                // ignored.
                if (index >= 0)
                {
                    if (attributeValues[i] == null)
                    {
                        // A null value calls Remove with the index. The status flag is cleared
                        // only when Remove reports that something was removed.
                        if (data.Coeffs.Remove(index))
                        {
                            data.CoeffStatus[index] = false;
                        }
                    }
                    else
                    {
                        // A non-null value must be boxed as a double, because the unbox cast
                        // throws for any other boxed type. The value is written at the index and
                        // its status flag is set.
                        data.Coeffs[index] = (double)attributeValues[i];
                        data.CoeffStatus[index] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the temperature dependent override request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="library">The library.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="numberOfParameters">The number of parameters. Default is 5</param>
        /// <returns>Calculated value for the given attribute.</returns>
        private static FluidTypeThermoProvider ValidateTemperatureDependentOverrideRequest(Request request, ILibrary library, out string[] attributes, int numberOfParameters = 5)
        {
            // Five parameters by default, or six for the update path, which adds the values at
            // index 5.
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, numberOfParameters);
            // Creates the disposable provider from the fluid name at index 1. From here on the
            // provider is owned by this method until it is returned.
            var fluidTypeThermoProvider = FluidTypeApiValidator.ValidateForFluidName(library, request.Parameters[1]);
            try
            {
                // Index 2 holds the property name, 3 the component and 4 the attribute list. Each
                // check throws on invalid input.
                FluidTypeApiValidator.ValidateForFluidTypeTemperatureDependentPropertyName(fluidTypeThermoProvider, request.Parameters[2]);
                FluidTypeApiValidator.ValidateComponentForFluidType(fluidTypeThermoProvider, request.Parameters[3]);
                FluidTypeApiValidator.ValidateAttributesForFluidType(request.Parameters[4], out attributes);
            }
            catch
            {
                // Disposes the provider before rethrowing, because the caller's using block never
                // receives it when validation fails.
                fluidTypeThermoProvider?.Dispose();
                throw;
            }

            return fluidTypeThermoProvider;
        }

        /// <summary>
        /// Returns true only when every part of the key names a component of the fluid, compared
        /// case-insensitively.
        /// </summary>
        private static bool ValidateComponent(ISet<string> componentNames, string componentPairKey)
        {
            // Splits on "#" and keeps empty parts. An empty part matches only if the fluid has a
            // component with an empty name.
            string[] keys = componentPairKey.Split(new[] { componentSeparator }, StringSplitOptions.None);
            for (int i = 0; i < keys.Length; i++)
            {
                var component = keys[i];
                // For example, "A#B" against components {"a","b","c"} passes, while "A#D" fails at
                // "D".
                if (!componentNames.Any(a => a.Equals(component, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
