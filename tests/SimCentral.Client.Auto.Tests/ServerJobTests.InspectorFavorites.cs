/*
 * Checks that turning the inspector's Favorite filter on narrows the variable grid to the starred
 * rows, and that turning it off brings all rows back. The test builds a specified valve simulation
 * and then makes an inspector and a grid that share one MessageBus. It stars DP through its grid
 * row and waits until the data model's variable reports the star. It then flips IsFavoriteEnabled
 * and reads the grid's rows at once, with no wait, so the change has to reach the grid through the
 * shared bus.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Test.API;
using SimCentral.Client.ViewModel.PropertyInspector;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The property inspector's Favorite filter (051 ModelPropertyInspectorViewModel and its VariableInspectorViewModel).
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_valves_inspector_with_its_Favorite_filter_on_lists_only_DP_its_favorite_and_off_lists_all_rows_again()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                var model = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Submodels.Single(m => m.Name == valve);

                // As 047's PropertyInspectorPane makes the inspector and 050's ModelPropertyInspectorView fills its grid.
                var bus = new MessageBus();
                var inspector = new ModelPropertyInspectorViewModel(ServerFactory.ClientDataModel, bus, model, Monitoring());
                var grid = new VariableInspectorViewModel(ServerFactory.ClientDataModel, bus, Monitoring(), new DummyDispatcherInvoke());
                grid.PopulateVariables(model);
                // Each row is keyed as owner name, a dot, then variable name, and the keys are
                // sorted, so the comparisons do not depend on the grid's own row order.
                string[] Rows() => grid.VariableViewModels.Select(row => row.Variable.Owner.Name + "." + row.Variable.Name).OrderBy(name => name).ToArray();
                string[] all = { "In.P", "In.W", "Out.P", "Out.W", valve + ".DP" };
                Assert.Equal(all, await Until(() => Task.FromResult(Rows()), rows => rows.Length == 5));

                // DP's star.
                grid.VariableViewModels.Single(row => row.Variable.Name == "DP").IsFavorite = true;
                // The wait is on the model's variable and not on the row, so the filter is only
                // turned on once the star has reached the data model.
                await Until(() => Task.FromResult(model.Variables.Single(v => v.Name == "DP").IsFavorite), favorite => favorite);

                // As the inspector's Favorite filter sets it: it tells the grid.
                inspector.IsFavoriteEnabled = true;
                Assert.Equal(new[] { valve + ".DP" }, Rows());

                inspector.IsFavoriteEnabled = false;
                Assert.Equal(all, Rows());
            });
        }
    }
}
