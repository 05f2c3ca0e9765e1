/*
 * Builds one snapshot manager per test over a real Simulation that holds a solved Base snapshot,
 * and records every unit of work the access mock receives. The access mock is reachable both
 * through the model's ClientDataAccess and through ServerFactory. Tests either change the
 * simulation's Snapshots collection and compare the rows, or run commands on rows picked by name
 * and compare the recorded messages. The message service mock supplies the answer to the delete
 * confirmation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.SnapShots;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The Snapshot Manager pane over the active simulation: its rows follow the simulation's
    /// snapshots and its commands on the selected rows reach the server as units of work.
    /// </summary>
    [Collection("ServerFactory")]
    public class SnapshotManagerTests
    {
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();
        private readonly Mock<IDisplayMessageService> messages = new Mock<IDisplayMessageService>();
        private readonly Simulation simulation;
        /// <summary>
        /// Keeps messages in the order they were sent, so the asserts can compare names by
        /// position.
        /// </summary>
        private readonly List<UnitOfWorkMsg> sent = new List<UnitOfWorkMsg>();
        private readonly SnapshotManagerViewModel manager;

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with only Base and an
        /// empty sent list.
        /// </summary>
        public SnapshotManagerTests()
        {
            this.model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            this.simulation = new Simulation("Sim1", 7, this.model.Object);
            // IsSolved lets Base pass the revert check that the Unsolved snapshot fails.
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Base") { IsSolved = true });
            this.model.SetupGet(m => m.ActiveSimulation).Returns(this.simulation);
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(this.sent.Add).Returns(Task.CompletedTask);
            this.model.SetupGet(m => m.ClientDataAccess).Returns(access.Object);
            ServerFactory.Register(access.Object, this.model.Object);
            this.manager = new SnapshotManagerViewModel(this.model.Object, this.messages.Object, new Mock<IMonitoringService>().Object);
        }

        /// <summary>
        /// Returns matching rows in the manager's order, not in the order the names are given.
        /// </summary>
        private List<SnapshotViewModel> Rows(params string[] names) => this.manager.Snapshots.Where(r => names.Contains(r.Name)).ToList();

        [Fact]
        public void RowsFollowTheSimulationsSnapshots()
        {
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Second"));
            Assert.Equal(new[] { "Base", "Second" }, this.manager.Snapshots.Select(r => r.Name));

            // Removing a snapshot from the model removes its row as well.
            this.simulation.Snapshots.Remove(this.simulation.Snapshots[0]);
            Assert.Equal("Second", Assert.Single(this.manager.Snapshots).Name);

            // After CleanUp the rows stay empty and a newly added snapshot adds no row.
            this.manager.CleanUp();
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Third"));
            Assert.Empty(this.manager.Snapshots);
        }

        [Fact]
        public void DeleteSendsTheSelectedSnapshotsOnlyOnceTheUserSaysYes()
        {
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Second"));
            var rows = this.Rows("Base", "Second");
            // The first answer is No, so the first Execute must send nothing.
            this.messages.Setup(m => m.DisplayMessage(It.IsAny<string>(), It.IsAny<string>(), MessageBoxButton.YesNo, MessageBoxImage.Question)).Returns(MessageBoxResult.No);
            // An empty selection keeps the command disabled.
            Assert.False(this.manager.DeleteCommand.CanExecute(new List<SnapshotViewModel>()));

            this.manager.DeleteCommand.Execute(rows);
            Assert.Empty(this.sent);

            this.messages.Setup(m => m.DisplayMessage(It.IsAny<string>(), It.IsAny<string>(), MessageBoxButton.YesNo, MessageBoxImage.Question)).Returns(MessageBoxResult.Yes);
            this.manager.DeleteCommand.Execute(rows);

            // SelectMany flattens the removed items, so this holds whether the two deletions come
            // in one message or in several.
            Assert.Equal(new[] { "Base", "Second" }, this.sent.SelectMany(w => w.RemovedItems).Select(i => i.Name));
            Assert.All(this.sent.SelectMany(w => w.RemovedItems), i => Assert.Equal("Snapshot", i.ItemType));
        }

        [Fact]
        public void RevertAndOverwriteTakeOneSnapshotThatFitsAndSendTheFlagsTheServerReads()
        {
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Unsolved"));
            // Revert is refused for a single unsolved row, and for two rows when one of them is
            // unsolved.
            Assert.False(this.manager.RevertCommand.CanExecute(this.Rows("Unsolved")));
            Assert.False(this.manager.RevertCommand.CanExecute(this.Rows("Base", "Unsolved")));

            this.manager.RevertCommand.Execute(this.Rows("Base"));
            this.manager.OverwriteCommand.Execute(this.Rows("Base"));

            // Each command sends one message with one dirty item that carries exactly one bool
            // flag; Revert's message comes first because Revert ran first.
            Assert.Equal(new[] { "IsRevert", "IsOverwriteSnapshot" }, this.sent.Select(w => Assert.Single(w.DirtyItems).Bools.Keys.Single()));
            Assert.All(this.sent, w => Assert.Equal("Base", w.DirtyItems[0].Name));
        }
    }
}
