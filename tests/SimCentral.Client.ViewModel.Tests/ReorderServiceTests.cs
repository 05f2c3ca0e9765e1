/*
 * Tests ReorderService over a single list keyed "Rows" of six mocked items with SequenceIds 1..6.
 * Each test selects rows with SetSelectedItems, runs a move command with the list's key, and reads
 * the SequenceIds back in the list's original order.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using Moq;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The reorder service's moves over a list of rows numbered 1..6, with the selection as a grid hands it over.
    /// </summary>
    public class ReorderServiceTests
    {
        /// <summary>
        /// The list keeps its original order, so each asserted position is the original row and its
        /// value is the new SequenceId.
        /// </summary>
        private List<IReorderServiceCollectionItem> rows;
        private ReorderService service;

        public ReorderServiceTests() => this.Rows(null);

        /// <summary>Rows 1..6, each with the given object whose sequence is kept (none, or one that is no sim object).</summary>
        private void Rows(ISequencible sequenceIdObject)
        {
            // SetupProperty starts each SequenceId at its row number and keeps whatever the
            // service writes into it.
            this.rows = Enumerable.Range(1, 6).Select(i =>
            {
                var row = new Mock<IReorderServiceCollectionItem>();
                row.SetupProperty(r => r.SequenceId, i);
                row.SetupGet(r => r.SequenceIdObject).Returns(sequenceIdObject);
                return row.Object;
            }).ToList();
            // CanProcessMoveRequest is set true so that the move commands act.
            this.service = new ReorderService(new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> { { "Rows", this.rows } }) { CanProcessMoveRequest = true };
        }

        [Fact]
        public void MovingUpTwoApartRowsSwapsEachWithTheRowAboveIt()
        {
            this.service.SetSelectedItems("Rows", new[] { this.rows[2], this.rows[4] });
            this.service.MoveUpCommand.Execute("Rows");
            // Rows 3 and 5 become 2 and 4, and the rows above them, 2 and 4, drop to 3 and 5,
            // while 1 and 6 stay.
            Assert.Equal(new[] { 1, 3, 2, 5, 4, 6 }, this.rows.Select(r => r.SequenceId));
        }

        [Fact]
        public void MovingTwoApartRowsFirstShiftsTheRowBetweenThemToo()
        {
            this.service.SetSelectedItems("Rows", new[] { this.rows[2], this.rows[4] });
            this.service.MoveFirstCommand.Execute("Rows");
            // Rows 3 and 5 become 1 and 2, and rows 1, 2 and 4 shift down to 3, 4 and 5, so the
            // row between them moves too.
            Assert.Equal(new[] { 3, 4, 1, 5, 2, 6 }, this.rows.Select(r => r.SequenceId));
        }

        [Fact]
        public void MovingDownRowsThatAreNoSimObjectsRenumbersThem()
        {
            // The rows are rebuilt so that each carries a mocked ISequencible as its sequence
            // object.
            this.Rows(Mock.Of<ISequencible>());
            this.service.SetSelectedItems("Rows", new[] { this.rows[1] });
            this.service.MoveDownCommand.Execute("Rows");
            // Row 2 moves down to 3 and row 3 takes 2.
            Assert.Equal(new[] { 1, 3, 2, 4, 5, 6 }, this.rows.Select(r => r.SequenceId));
        }
    }
}
