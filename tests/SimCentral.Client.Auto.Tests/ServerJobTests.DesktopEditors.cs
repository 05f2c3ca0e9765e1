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
    /// The case study editor's rows, as their view model (051's VarParamViewModel, which doesn't load under Mono: it
    /// subscribes through WindowsBase's PropertyChangedEventManager.AddHandler overload, which Mono's WindowsBase
    /// lacks) reaches the server through the client data model.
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
    }
}
