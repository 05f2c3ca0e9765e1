using SimCentral.Client.Shell.Helpers;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The notification job's formatter: the server's list of model types a simulation misses
    /// becomes the message the user reads (library types sorted, repeats dropped, a count per
    /// library from five types on, a simulation type by its last name part).
    /// </summary>
    public class MissingModelTypesMessageTests
    {
        [Fact]
        public void MissingTypesAreListedSortedOnceAndCountedPerLibrary()
        {
            var message = MissingModelTypesService.FormatMissingTypesContentMessage(
                "Lib:Pkg.E;Lib:Pkg.A;Lib:Pkg.C;Lib:Pkg.B;Lib:Pkg.D;Lib:Pkg.A;Lib:Other.Valve;Flow.Sim.Pump;;");

            Assert.Contains("5 model types from Pkg", message);
            Assert.DoesNotContain("model types from Other", message);
            Assert.Contains("Other.Valve, Pkg.A, Pkg.B, Pkg.C, Pkg.D, Pkg.E", message);
            Assert.Contains(": Pump", message);
        }

        [Fact]
        public void UnlicensedLibrariesAreNamedWithTheLicencesTheyNeed()
        {
            var message = MissingModelTypesService.FormatMissingTypesContentMessage(
                "Unlicensed\tModels\tLib:Pkg.Valve;Unlicensed\tFluids\tLib:Oil.Crude");

            Assert.Contains(": Oil, Pkg", message);
            Assert.EndsWith(": Fluids, Models", message);
        }
    }
}
