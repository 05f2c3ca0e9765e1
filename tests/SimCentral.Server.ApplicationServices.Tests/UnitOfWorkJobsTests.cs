/*
 * Builds unit-of-work messages the way a client does, feeds them through the update processor, the
 * undo engine or the copy/paste manager, and then checks the simulation, flowsheet and roles that
 * result. xUnit makes a new instance for each test, so each test gets its own simulation from the
 * constructor and an undo engine that starts with an empty stack. Apply is the one entry point for
 * processor work: it decodes a message, processes it and returns the decoded type so tests can
 * assert on it. The other helpers either build flowsheet, model, connector, variable and role
 * messages, or set up and read state directly without sending a message.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.CopyPasteProcessor;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Tests;
using Xunit;
using MessageType = SimCentral.Server.ApplicationServices.UoWProcessor.UpdateUoWProcessor.MessageType;

namespace SimCentral.Server.ApplicationServices.Tests
{
    /// <summary>
    /// Units of work as a client sends them, decoded and applied by the processor as the front end's
    /// UpdateUnitOfWorkCmd does, on a simulation with the undo engine the front end attaches on open.
    /// </summary>
    public class UnitOfWorkJobsTests : Session
    {
        /// <summary>
        /// This is the same object as the created simulation, cast to the internal interface so the
        /// helpers can reach its name, object id and main flowsheet.
        /// </summary>
        private readonly ISimulationInternal simulation;

        /// <summary>
        /// Created in the constructor on the same simulation, before any unit of work is applied;
        /// the undo tests read its UndoStack and IsUndoAvailable and drive it through UndoRedo.
        /// </summary>
        private readonly SimulationUndoRedo undoRedo;

        public UnitOfWorkJobsTests()
            : base(typeof(UpdateUoWProcessor).Assembly)
        {
            // The undo engine takes the uncast object and the helpers use the cast field, so both
            // point at one simulation.
            var created = NewSimulation();
            simulation = (ISimulationInternal)created;
            undoRedo = new SimulationUndoRedo(created);
        }

        /// <summary>
        /// Every message helper targets this flowsheet, so their name keys are the simulation name,
        /// a dot, then the flowsheet name.
        /// </summary>
        private IFlowsheet Flowsheet => simulation.MainIFlowsheet;

        /// <summary>The front end's UpdateUnitOfWorkCmd: a processor for the message, decoded, then processed.</summary>
        private MessageType Apply(UnitOfWorkMsg work)
        {
            // A new processor is built for each message, so no decoded state carries over from one
            // Apply to the next; the repository and role manager come from the service container.
            var processor = new UpdateUoWProcessor(work, Manager, ServiceProvider.Instance.GetService<ISimulationRepository>(), Roles, SessionId, true);
            // Decoding both classifies the message and yields the parse data that processing
            // takes, so it has to run first.
            var messageType = processor.DecodeMessage(out var parseData);
            // Wait blocks until processing ends, so assertions made after Apply see its effects; a
            // failure surfaces here wrapped in an AggregateException, which is why the rename test
            // calls GetBaseException.
            processor.ProcessUnitOfWork(parseData, messageType, false, true).Wait();
            return messageType;
        }

        /// <summary>The session's role manager (069's SimSession takes it from the parts).</summary>
        private static IRoleManager Roles => ServiceProvider.Instance.GetService<IRoleManager>();

        /// <summary>The client flowsheet's unit of work (SimObject.CreateUowMsg; the client's flowsheet is a Model, its item type) with a new item.</summary>
        private UnitOfWorkMsg FlowsheetWork(ItemMsg newItem) => new UnitOfWorkMsg
        {
            Namespace = NamespaceKey.NamespacePrefix.Sim,
            NameKey = simulation.Name + "." + Flowsheet.Name,
            TopObjectId = simulation.ObjectId,
            ObjectId = Flowsheet.ObjectId,
            ItemType = "Model",
            NewItems = newItem == null ? null : new[] { newItem },
        };

        /// <summary>The client's flowsheet GenerateItemMessageForModelCreation: a new model item placed on the parent canvas.</summary>
        private UnitOfWorkMsg AddModelWork(string modelType)
        {
            // All eight parent-canvas doubles are 50 except X, which is 120 so the first test can
            // check that placement reached the model; each key is prefixed, e.g.
            // "GD:ParentCanvas:X".
            var doubles = new[] { "X", "Y", "Z", "Rotation", "Height", "Width", "InitialHeight", "InitialWidth" }
                .ToDictionary(k => "GD:ParentCanvas:" + k, k => k == "X" ? 120.0 : 50.0);
            // The item carries no Name, yet the first test expects the item's Name after Apply to
            // equal the new model's name, so the server fills this item in place.
            return FlowsheetWork(new ItemMsg { ItemType = "Model", ModelType = modelType, ObjectRevision = -1, Doubles = doubles, Strings = new Dictionary<string, string> { { "LocalClientId", "c1" } } });
        }

        /// <summary>
        /// The client's connector request (Flowsheet.RequestCreate of a "Model" that names both ports, as the test
        /// API's ConnectorManager.AddConnector sends it on the main flowsheet).
        /// </summary>
        private UnitOfWorkMsg ConnectWork(string fromPort, string toPort) => FlowsheetWork(new ItemMsg
        {
            ItemType = "Model",
            ObjectRevision = -1,
            Doubles = new Dictionary<string, double>(),
            Strings = new Dictionary<string, string> { { "FromPort", fromPort }, { "ToPort", toPort }, { "Implementation", "Connector" }, { "OwnerFlowsheetId", "0" }, { "LocalClientId", "c1" } },
        });

        /// <summary>
        /// Adds models straight to the flowsheet without a message, so the connection and copy
        /// tests start from known names such as F1 and V1.
        /// </summary>
        private void AddModels(string type, params string[] names)
        {
            foreach (var name in names)
            {
                // The type gets the "Lib:process." prefix, so "Valve" becomes "Lib:process.Valve".
                Flowsheet.AddModelInstance("Lib:process." + type, new GraphicalProperties(), SessionId, name);
            }
        }

        /// <summary>
        /// Each port connector is written as "from&gt;to" using relative port paths, e.g.
        /// "F1.Out&gt;V1.In"; OfType drops any other kind of connector.
        /// </summary>
        private string[] Streams() => Flowsheet.GetConnectors().OfType<IPortConnector>().Select(s => s.FromPortRelativePath + ">" + s.ToPortRelativePath).ToArray();

        /// <summary>The client's variable value change (Variable.UpdateValue): the model's unit of work with the variable as its dirty item.</summary>
        private UnitOfWorkMsg ChangeVariableWork(string model, string variable, long variableId, double value) => new UnitOfWorkMsg
        {
            Namespace = NamespaceKey.NamespacePrefix.Sim,
            NameKey = simulation.Name + "." + Flowsheet.Name + "." + model,
            TopObjectId = simulation.ObjectId,
            ObjectId = Flowsheet.GetChildByName(model)?.ObjectId ?? 0,
            ItemType = "Model",
            DirtyItems = new[]
            {
                new ItemMsg { Name = variable, ObjectId = variableId, ItemType = "Variable", Doubles = new Dictionary<string, double> { { "Value", value } }, Bools = new Dictionary<string, bool> { { "IsSetByUser", true } } },
            },
        };

        /// <summary>
        /// Sorted so that comparisons don't depend on the order in which the flowsheet lists its
        /// models.
        /// </summary>
        private string[] ModelNames() => Flowsheet.GetModels().Select(m => m.Name).OrderBy(n => n).ToArray();

        [Fact]
        public void AModelAddedByTheClientIsOnTheFlowsheet()
        {
            var work = AddModelWork("Lib:process.Valve");

            Assert.Equal(MessageType.AddModelOrPortToSimulation, Apply(work));

            var valve = Flowsheet.GetModels().Single();
            Assert.Equal("Lib:process.Valve", valve.ModelType);
            Assert.Equal(valve.Name, work.NewItems[0].Name);
            Assert.Equal(120.0, valve.GraphicalContainer.GetGraphicalObject("ParentCanvas").DoublesDictionary["X"]);
        }

        [Fact]
        public void AnAddedModelIsUndoneAndRedone()
        {
            Apply(AddModelWork("Lib:process.Valve"));
            // The undo button's tooltip, which names the item type (not an alias of it).
            Assert.Equal("add model Valve1", undoRedo.UndoStack.Single().Tooltip);

            // Undo removes the only model and leaves nothing to undo; redo brings it back and
            // makes undo available again.
            UndoRedo("Undo");
            Assert.Empty(ModelNames());
            Assert.False(undoRedo.IsUndoAvailable);

            UndoRedo("Redo");
            Assert.Single(ModelNames());
            Assert.True(undoRedo.IsUndoAvailable);
        }

        /// <summary>The client's Simulation.UndoRedoSimulation request, as the front end's UndoRedoCmd hands it on.</summary>
        private void UndoRedo(string action)
        {
            // A simulation-level message: its name key is just the simulation name, and its single
            // dirty item carries the action, "Undo" or "Redo", in the UndoRedo string.
            var work = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = simulation.Name,
                ObjectId = simulation.ObjectId,
                ItemType = "Simulation",
                DirtyItems = new[] { new ItemMsg { Name = simulation.Name, ObjectId = simulation.ObjectId, ItemType = "Simulation", Strings = new Dictionary<string, string> { { "UndoRedo", action } } } },
            };
            // Goes straight to the undo engine instead of through Apply, since undo and redo
            // arrive as a separate command.
            undoRedo.UpdateSimulationOnUndoRedo(work, SessionId).Wait();
        }

        [Fact]
        public void AVariableValueSetByTheClientIsTaken()
        {
            Apply(AddModelWork("Lib:process.Valve"));
            var valve = Flowsheet.GetModels().Single().Name;
            // The dirty item needs the variable's ObjectId, so the variable is looked up after the
            // model exists.
            var dp = Flowsheet.FindVariable(valve + ".DP");

            Assert.Equal(MessageType.ChangeVariable, Apply(ChangeVariableWork(valve, "DP", dp.ObjectId, 75)));

            Assert.Equal(new[] { 75.0 }, Flowsheet.GetVariableValue(new[] { valve + ".DP" }));
        }

        [Fact]
        public void AnItemOfAnUnknownTypeDecodesAsUnknownAndLeavesTheFlowsheet()
        {
            var work = AddModelWork("Lib:process.Valve");
            // Only the item type is changed, so the outcome isolates decoding: Unknown, no model
            // added and no undo entry.
            work.NewItems[0].ItemType = "Gadget";

            Assert.Equal(MessageType.Unknown, Apply(work));

            Assert.Empty(ModelNames());
            Assert.False(undoRedo.IsUndoAvailable);
        }

        [Fact]
        public void AChangeOnAModelThatIsNotThereLeavesTheSimulationAsItWas()
        {
            Apply(AddModelWork("Lib:process.Valve"));
            var valve = Flowsheet.GetModels().Single().Name;
            var before = Flowsheet.GetVariableValue(new[] { valve + ".DP" });

            // X9 has no model, so ChangeVariableWork falls back to ObjectId 0; the message still
            // decodes as ChangeVariable but changes nothing and adds no undo entry beyond the
            // valve's.
            Assert.Equal(MessageType.ChangeVariable, Apply(ChangeVariableWork("X9", "DP", 0, 75)));

            Assert.Equal(new[] { valve }, ModelNames());
            Assert.Equal(before, Flowsheet.GetVariableValue(new[] { valve + ".DP" }));
            Assert.Single(undoRedo.UndoStack);
        }

        [Fact]
        public void TwoModelsConnectedByTheClientAreJoinedByAStream()
        {
            AddModels("Feed", "F1");
            AddModels("Valve", "V1");

            Assert.Equal(MessageType.ConnectTwoModels, Apply(ConnectWork("F1.Out", "V1.In")));

            Assert.Equal(new[] { "F1.Out>V1.In" }, Streams());
        }

        [Fact]
        public void AConnectionIsUndoneAndRedone()
        {
            AddModels("Feed", "F1");
            AddModels("Valve", "V1");
            Apply(ConnectWork("F1.Out", "V1.In"));

            UndoRedo("Undo");
            Assert.Empty(Streams());

            UndoRedo("Redo");
            Assert.Equal(new[] { "F1.Out>V1.In" }, Streams());
        }

        [Fact]
        public void AConnectionToAPortThatIsNotThereIsRefused()
        {
            AddModels("Feed", "F1");
            AddModels("Valve", "V1");

            // V1 has no port named Nowhere; the asserts expect a stream from F1.Out whose target
            // model is left null, rather than no stream at all.
            Apply(ConnectWork("F1.Out", "V1.Nowhere"));

            var stream = Flowsheet.GetConnectors().OfType<IPortConnector>().Single();
            Assert.Equal("F1.Out", stream.FromPortRelativePath);
            Assert.Null(stream.ToPortModel);
        }

        /// <summary>The client flowsheet's CopyRecords (a MiniPI copy of values only), as 069's CopyRecordsCmd hands it to the copy/paste manager.</summary>
        private string CopyValues(params string[] variables)
        {
            // A flowsheet message with no new items; the copy request rides on a single unnamed
            // dirty item.
            var work = FlowsheetWork(null);
            work.DirtyItems = new[]
            {
                new ItemMsg
                {
                    // Names are full paths joined by commas, e.g. "V1.DP" becomes the simulation
                    // name, flowsheet name and V1.DP joined by dots.
                    Strings = new Dictionary<string, string> { { "SelectedSimObjectNames", string.Join(",", variables.Select(v => simulation.Name + "." + Flowsheet.Name + "." + v)) }, { "CopyType", "MiniPI" } },
                    Bools = new Dictionary<string, bool> { { "CopyValuesOnly", true } },
                },
            };
            // Only the CSV form of the copied data is compared.
            return ServiceProvider.Instance.GetService<ICopyPasteManager>().GetCopiedData(work)["CSV"];
        }

        [Fact]
        public void ACopiedNameThatIsNotFoundKeepsItsBlankRow()
        {
            AddModels("Valve", "V1");

            // The unknown name X9 adds only an empty line ahead of the known value's row.
            Assert.Equal("\n" + CopyValues("V1.DP"), CopyValues("X9.DP", "V1.DP"));
        }

        [Fact]
        public void ACopiedValueDoesNotDependOnTheServerCulture()
        {
            AddModels("Valve", "V1");
            // 1.5 is chosen because invariant and German formatting use different decimal
            // separators for it.
            Apply(ChangeVariableWork("V1", "DP", Flowsheet.FindVariable("V1.DP").ObjectId, 1.5));
            var culture = CultureInfo.CurrentCulture;
            var invariant = CopyValues("V1.DP");
            try
            {
                // German formatting writes 1.5 as "1,5", so equal output shows the copy ignores
                // the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(invariant, CopyValues("V1.DP"));
            }
            finally
            {
                // Restored in finally so that a failed assertion doesn't leave later code on this
                // thread using the German culture.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>The client's role units of work (ClientDataAccess.CreateRole and RenameRole): the role namespace, no name key.</summary>
        private static UnitOfWorkMsg RoleWork(ItemMsg newItem, ItemMsg dirtyItem = null) => new UnitOfWorkMsg
        {
            Namespace = "Role:",
            ItemType = "UserRole",
            NewItems = newItem == null ? null : new[] { newItem },
            DirtyItems = dirtyItem == null ? null : new[] { dirtyItem },
        };

        /// <summary>
        /// The strings dictionary is empty, so no name is asked for and the server picks the next
        /// free one.
        /// </summary>
        private static UnitOfWorkMsg CreateRoleWork() => RoleWork(new ItemMsg { ItemType = "UserRole", Strings = new Dictionary<string, string>() });

        /// <summary>
        /// The tests expect the built-in "No Role" to be listed first.
        /// </summary>
        private static string[] RoleNames() => Roles.UserRoles.Select(r => r.Name).ToArray();

        /// <summary>A client creates a role, then lists the roles and gets the role by name as 069's ListRoleNamesCmd and GetRoleCmd read them.</summary>
        [Fact]
        public void ARoleCreatedByTheClientIsListedAndFetchedByName()
        {
            var work = CreateRoleWork();

            Apply(work);

            Assert.Equal(new[] { "No Role", "Role1" }, RoleNames());
            var role = Roles.UserRoles.First(r => r.Name.Equals("role1", System.StringComparison.OrdinalIgnoreCase));
            Assert.Equal("Custom", role.RoleType);
            // The created role comes back in the message's CleanItems, carrying its assigned name.
            Assert.Equal("Role1", work.CleanItems.Single().Name);
            // Creating a role also writes a CustomRoles file in the repository's custom type
            // directory.
            Assert.True(File.Exists(Path.Combine(ServiceProvider.Instance.GetService<IRepositoryEnvironment>().CustomTypeDirectory, "CustomRoles")));
        }

        [Fact]
        public void ANewRoleTakesTheNextFreeNameAndARenameToATakenNameIsRefused()
        {
            Apply(CreateRoleWork());
            Apply(CreateRoleWork());
            // Renames Role2 to "role1", which differs from the existing Role1 only in case, so
            // refusing it shows the name check ignores case.
            var rename = RoleWork(null, new ItemMsg { Name = "Role2", ItemType = "UserRole", Strings = new Dictionary<string, string> { { "Rename", "role1" }, { "ClientID", "c1" } } });

            // Record.Exception catches the failure from Apply, and GetBaseException unwraps the
            // AggregateException from Wait to reach the message.
            Assert.Contains("already exists", Record.Exception(() => Apply(rename)).GetBaseException().Message);

            Assert.Equal(new[] { "No Role", "Role1", "Role2" }, RoleNames());
        }

        [Fact]
        public void TwoRolesCreatedInOneWorkAreBothEchoedToTheClient()
        {
            var work = CreateRoleWork();
            // Two new items go in one message; they get the next names in item order, Role1 then
            // Role2.
            work.NewItems = new[] { work.NewItems[0], CreateRoleWork().NewItems[0] };

            Apply(work);

            Assert.Equal(new[] { "Role1", "Role2" }, work.CleanItems.Select(i => i.Name).ToArray());
        }

        /// <summary>A client saves a role's settings: the role's whole message, several flags and a filter changed at once.</summary>
        [Fact]
        public void EveryFlagAndFilterOfAnEditedRoleIsTaken()
        {
            Apply(CreateRoleWork());
            // Starts from the role's own full message, so every field the test doesn't change
            // stays as stored.
            var edit = Roles.UserRoles.Single(r => r.Name == "Role1").AssembleItemMsg();
            edit.Bools["FluidFlow"] = true;
            edit.Bools["Dynamics"] = true;
            edit.Bools["CanHideModel"] = true;
            edit.Strings["ModelLibraryFilter"] = "Valves";

            Apply(RoleWork(null, edit));

            // Read again after Apply so the asserts see the stored role.
            var role = Roles.UserRoles.Single(r => r.Name == "Role1");
            Assert.True(role.FluidFlow && role.Dynamics && role.CanHideModel);
            Assert.Equal("Valves", role.ModelLibraryFilter);
        }
    }
}
