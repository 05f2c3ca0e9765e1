/*
 * Each test builds a snapshot ribbon group over a mock data model whose ActiveSimulation is a real
 * Simulation, and keeps the last unit of work the access mock received through ServerFactory. The
 * group's commands stay disabled until the model raises PropertyChanged for ActiveSimulation, so
 * ActivatedGroup checks that and then raises the event. Tests then run a command and read the
 * captured message, or record the property names the group raises when the simulation's last saved
 * snapshot name changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.SnapShots;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The snapshot ribbon group over the active simulation: its commands reach the server as the
    /// simulation's units of work. (The pane services are not needed by these commands; their
    /// interface names WPF's PresentationFramework, which Mono lacks.)
    /// </summary>
    [Collection("ServerFactory")]
    public class SnapshotsGroupTests
    {
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();
        private readonly Simulation simulation;
        /// <summary>
        /// Overwritten on each send and null until the first one.
        /// </summary>
        private UnitOfWorkMsg sent;

        public SnapshotsGroupTests()
        {
            this.model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            this.simulation = new Simulation("Sim1", 7, this.model.Object);
            this.model.SetupGet(m => m.ActiveSimulation).Returns(this.simulation);
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => this.sent = w).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, this.model.Object);
        }

        private SnapshotsGroupViewModel ActivatedGroup()
        {
            var group = new SnapshotsGroupViewModel(null, this.model.Object);
            // The model already returns a simulation, yet the add command stays disabled until the
            // event below is raised.
            Assert.False(group.AddSnapshotCommand.CanExecute(null));
            // Tests that need snapshot state on the simulation set it before calling this method.
            this.model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs("ActiveSimulation"));
            return group;
        }

        [Fact]
        public void AddAsksTheServerForANewSnapshotOfTheActiveSimulation()
        {
            var group = this.ActivatedGroup();

            Assert.True(group.AddSnapshotCommand.CanExecute(null));
            group.AddSnapshotCommand.Execute(null);

            // 7 is the object id the simulation was created with.
            Assert.Equal(7, this.sent.ObjectId);
            Assert.Equal("Snapshot", Assert.Single(this.sent.NewItems).ItemType);
        }

        [Fact]
        public void RevertSendsTheLastSavedSnapshotOfTheModeWithTheFlagTheServerReads()
        {
            // Base is solved and recorded as the last saved or reverted snapshot before
            // activation, and together these enable the revert button.
            this.simulation.Snapshots.Add(new Snapshot(this.simulation, "Base") { IsSolved = true });
            this.simulation.LastSavedOrRevertedSnapshotName = "Base";
            var group = this.ActivatedGroup();

            Assert.True(group.IsSnapshotRevertButtonEnabled);
            group.RevertSnapshotCommand.Execute(null);

            ItemMsg item = Assert.Single(this.sent.DirtyItems);
            Assert.Equal("Snapshot", item.ItemType);
            Assert.Equal("Base", item.Name);
            Assert.True(item.Bools["IsRevert"]);
        }

        [Fact]
        public void ANewLastSavedSnapshotAlsoRefreshesTheRevertTooltip()
        {
            var group = this.ActivatedGroup();
            var raised = new List<string>();
            group.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Set after activation, so the group must follow the simulation itself and not only
            // the model's event.
            this.simulation.LastSavedOrRevertedSnapshotName = "Base";

            Assert.Contains("IsSnapshotRevertButtonEnabled", raised);
            Assert.Contains("RevertToolTip", raised);
        }
    }
}
