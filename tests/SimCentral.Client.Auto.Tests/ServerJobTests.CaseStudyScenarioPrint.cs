using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A case study's variable parameters and results, a scenario's commands and Run, and the print settings, as the
    /// desktop's editors and Print group reach the server and read them back through the client data model.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_case_study_with_a_manipulated_and_a_result_parameter_runs_and_the_client_holds_its_samples()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 600, 10, 50);
                var studies = CaseStudyAddInHelper.GetSimulationCaseStudies(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim));
                Assert.True(await studies.CreateCaseStudy());
                var study = (CaseStudy)await Until(() => Task.FromResult(studies.CaseStudies.FirstOrDefault()));

                // As the case study editor: its monitor, then two parameters added and set.
                ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForCaseStudyVariableParameter(study);
                Assert.True(await study.AddCaseStudyVariableParameter());
                Assert.True(await study.AddCaseStudyVariableParameter());
                var parameters = (await Until(() => Task.FromResult(study.VariableParameters.ToArray()), p => p.Length == 2)).Cast<CaseStudyVariableParameterData>().ToArray();
                foreach (var (name, value) in new[] { ("VariablePrimaryKey", (object)(valve + ".DP")), ("IsManipulated", true), ("Minimum", 20.0), ("Maximum", 80.0), ("Steps", 4) })
                {
                    Assert.True(await parameters[0].Update(name, value));
                }

                Assert.True(await parameters[1].Update("VariablePrimaryKey", valve + ".Out.P"));
                await Until(() => Task.FromResult(parameters), p => p[0].Steps == 4 && p[1].VariablePrimaryKey == valve + ".Out.P");

                _ = Task.Run(() => study.Update("RunState", CaseStudyRunState.Update));

                await Until(() => Task.FromResult(study), s => s.RunState == CaseStudyRunState.RunAllConverged && s.CaseSamplesRunPercentage == 100);
                Assert.Equal((CaseStudyRunState.RunAllConverged, 100.0), (study.RunState, study.CaseSamplesRunPercentage));
                Assert.Equal(new[] { "20 580", "35 565", "50 550", "65 535", "80 520" }, study.CaseStudyAggregateData.Rows.Skip(1).Select(r => r.Cells[3].Value + " " + r.Cells[4].Value));
            });
        }
    }
}
