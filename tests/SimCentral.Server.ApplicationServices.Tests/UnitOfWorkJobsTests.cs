using System.Collections.Generic;
using System.Linq;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Repository.Interfaces.Resources;
using SimCentral.Server.Shared;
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
        private readonly ISimulationInternal simulation;

        private readonly SimulationUndoRedo undoRedo;

        public UnitOfWorkJobsTests()
        {
            var created = NewSimulation();
            simulation = (ISimulationInternal)created;
            undoRedo = new SimulationUndoRedo(created);
        }

        private IFlowsheet Flowsheet => simulation.MainIFlowsheet;

        /// <summary>The front end's UpdateUnitOfWorkCmd: a processor for the message, decoded, then processed.</summary>
        private MessageType Apply(UnitOfWorkMsg work)
        {
            var environment = ServiceProvider.Instance.GetService<IRepositoryEnvironment>();
            var roles = new RoleManager(new RoleFile(environment, ServiceProvider.Instance.GetService<IRoleRepository>()), ServiceProvider.Instance.GetService<INamingRuleFactory>());
            var processor = new UpdateUoWProcessor(work, Manager, ServiceProvider.Instance.GetService<ISimulationRepository>(), roles, SessionId, true);
            var messageType = processor.DecodeMessage(out var parseData);
            processor.ProcessUnitOfWork(parseData, messageType, false, true).Wait();
            return messageType;
        }

        /// <summary>The client's flowsheet GenerateItemMessageForModelCreation: a new model item placed on the parent canvas.</summary>
        private UnitOfWorkMsg AddModelWork(string modelType)
        {
            var doubles = new[] { "X", "Y", "Z", "Rotation", "Height", "Width", "InitialHeight", "InitialWidth" }
                .ToDictionary(k => "GD:ParentCanvas:" + k, k => k == "X" ? 120.0 : 50.0);
            return new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = simulation.Name + "." + Flowsheet.Name,
                TopObjectId = simulation.ObjectId,
                ObjectId = Flowsheet.ObjectId,
                ItemType = "Flowsheet",
                NewItems = new[]
                {
                    new ItemMsg { ItemType = "Model", ModelType = modelType, ObjectRevision = -1, Doubles = doubles, Strings = new Dictionary<string, string> { { "LocalClientId", "c1" } } },
                },
            };
        }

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
            var work = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = simulation.Name,
                ObjectId = simulation.ObjectId,
                ItemType = "Simulation",
                DirtyItems = new[] { new ItemMsg { Name = simulation.Name, ObjectId = simulation.ObjectId, ItemType = "Simulation", Strings = new Dictionary<string, string> { { "UndoRedo", action } } } },
            };
            undoRedo.UpdateSimulationOnUndoRedo(work, SessionId).Wait();
        }

        [Fact]
        public void AVariableValueSetByTheClientIsTaken()
        {
            Apply(AddModelWork("Lib:process.Valve"));
            var valve = Flowsheet.GetModels().Single().Name;
            var dp = Flowsheet.FindVariable(valve + ".DP");

            Assert.Equal(MessageType.ChangeVariable, Apply(ChangeVariableWork(valve, "DP", dp.ObjectId, 75)));

            Assert.Equal(new[] { 75.0 }, Flowsheet.GetVariableValue(new[] { valve + ".DP" }));
        }

        [Fact]
        public void AnItemOfAnUnknownTypeDecodesAsUnknownAndLeavesTheFlowsheet()
        {
            var work = AddModelWork("Lib:process.Valve");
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

            Assert.Equal(MessageType.ChangeVariable, Apply(ChangeVariableWork("X9", "DP", 0, 75)));

            Assert.Equal(new[] { valve }, ModelNames());
            Assert.Equal(before, Flowsheet.GetVariableValue(new[] { valve + ".DP" }));
            Assert.Single(undoRedo.UndoStack);
        }
    }
}
