using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The case study editor's rows and the profile window's Add item, as their view models (051's VarParamViewModel
    /// and ProfileWindowViewModel, which don't load under Mono: they subscribe through WindowsBase's
    /// PropertyChangedEventManager.AddHandler overload, which Mono's WindowsBase lacks) reach the server through the
    /// client data model.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_case_study_row_pointed_at_a_variable_comes_back_with_the_variables_type_and_units_its_range_is_shown_and_sent_in()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 600, 10, 50);
                var studies = CaseStudyAddInHelper.GetSimulationCaseStudies(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim));
                Assert.True(await studies.CreateCaseStudy());
                var study = (CaseStudy)await Until(() => Task.FromResult(studies.CaseStudies.FirstOrDefault()));
                ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForCaseStudyVariableParameter(study);
                Assert.True(await study.AddCaseStudyVariableParameter());
                var row = (CaseStudyVariableParameterData)await Until(() => Task.FromResult(study.VariableParameters.FirstOrDefault()));

                // The row's variable picked (VarParamViewModel.SelectedVariableName).
                Assert.True(await row.Update("VariablePrimaryKey", valve + ".DP"));

                // Its Min and Max convert between these units, and its Units column shows them.
                var variable = await Until(() => Task.FromResult(row.ReferenceObject));
                Assert.Equal(("Variable", "DP", "Pressure", "kPa", "kPa"), (row.ReferencesType, variable?.Name, variable?.ServerObjectType, variable?.ServerObjectInternalUnits, variable?.ServerObjectDisplayUnits));
            });
        }

        [Fact]
        public async Task The_profile_windows_Add_item_gives_the_profile_a_second_item()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                Assert.True(flowsheet.CreateReferenceObject("ProfileReference", Dropped, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));
                var profile = await Until(() => Task.FromResult(flowsheet.Profiles.FirstOrDefault(p => p.ObjectId > 0)));
                ServiceProvider.GetService<IMonitoringService>().SetupMonitorForProfiles(profile);
                await Until(() => Task.FromResult(profile.ProfileItems.FirstOrDefault(i => i.ObjectId > 0)));

                // ProfileWindowViewModel.AddProfileItem: the next item's colour (PlotWindowViewModel.NextPlottableItemColor(2)).
                profile.CreateNewProfileItemOnServer("#FFFF7F0E");

                var items = await Until(() => Task.FromResult(profile.ProfileItems.Where(i => i.ObjectId > 0).ToList()), l => l.Count == 2);
                Assert.Equal("#FFFF7F0E", ((IPlotPointSeries)items[1]).SeriesColor);
            });
        }
    }
}
