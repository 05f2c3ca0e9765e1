using System;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.PipeTable.Tests
{
    public class PipeTableEquationSetTests
    {
        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType with the library's parameters,
        /// CreateEquationSet, then the size option, schedule and the variables D, DOther, PipeD, Thk, ThkOth.
        /// </summary>
        private static IExternalEquationSet CreateSet(string[] parameters, string size, string schedule, double pipeD)
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.Ok, main.CreateEquationSetType("PipeTable", parameters, out var type));
            Assert.Equal(Severity.Ok, type.CreateEquationSet("Pipe1", out var set));
            Assert.Equal(Severity.Ok, set.SetParameterValues(new object[] { size, schedule, "" }));
            Assert.Equal(Severity.Ok, set.SetAllVariableValues(new[] { 0.0, 0.0, pipeD, 0.0, 0.0 }));
            return set;
        }

        private static double[] Residuals(IExternalEquationSet set)
        {
            Assert.Equal(Severity.Ok, set.GetEquationResidual(0, out var d, false));
            Assert.Equal(Severity.Ok, set.GetEquationResidual(1, out var thk, false));
            return new[] { d, thk };
        }

        [Fact]
        public void NextLargerNpsPipePicksTheSchedule40PipeAboveTheRequiredDiameter()
        {
            var set = CreateSet(new[] { "Revision=1", "Standard=NPS" }, "NextLargerNPS", "40", 0.030);

            // ASME B36.10M schedule 40: 3/4in is 26.7 mm across, 1in is 33.4 mm with a 3.38 mm wall.
            Assert.Equal(new[] { -0.0334, -0.00338 }, Residuals(set));
            Assert.Equal(Severity.Ok, set.GetParameterValue(2, out var chosen));
            Assert.Equal("1in", chosen);

            // D - Dia(PipeD) and Thk - Thk(PipeD): unit slopes in D, PipeD and Thk.
            var derivatives = new double[3];
            Assert.Equal(Severity.Ok, set.GetEquationDerivatives(0, derivatives));
            Assert.Equal(new[] { 1.0, 0.0, 1.0 }, derivatives);
            Assert.Equal(Severity.Ok, set.GetEquationDerivatives(1, derivatives));
            Assert.Equal(new[] { 1.0, 1.0, 0.0 }, derivatives);

            set.SetVariableValue(0, 0.0334);
            set.SetVariableValue(3, 0.00338);
            Assert.Equal(new[] { 0.0, 0.0 }, Residuals(set));
        }

        [Fact]
        public void AStandardReadsItsOwnTable()
        {
            // DIN 2448 DN50, 60.3 x 2.9 mm, through the standard's own next-larger option.
            var din = CreateSet(new[] { "Revision=1", "Standard=DIN" }, "NextLargerDIN", "Normal", 0.050);
            Assert.Equal(new[] { -0.0603, -0.0029 }, Residuals(din));

            // A size of the standard's table: GOST 3262 DN25 ordinary, 33.5 x 3.2 mm.
            Assert.Equal(new[] { -0.0335, -0.0032 }, Residuals(CreateSet(new[] { "Revision=1", "Standard=GOST" }, "1in", "Ordinary", 0.0)));

            // Revision 0 (no Revision parameter) reads the NPS table.
            Assert.Equal(new[] { -0.0334, -0.00338 }, Residuals(CreateSet(new[] { "Path=." }, "1in", "40", 0.0)));
        }

        [Fact]
        public void AnUnknownSizeOrScheduleIsAnError()
        {
            var set = CreateSet(new[] { "Revision=1", "Standard=NPS" }, "3.75in", "40", 0.0);
            Assert.Equal(Severity.Error, set.GetEquationResidual(0, out var residual, false));
            Assert.Equal(double.PositiveInfinity, residual);
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("3.75in is invalid Size for Sch 40", message);

            set.SetParameterValue(1, "41");
            Assert.Equal(Severity.Error, set.GetEquationResidual(1, out residual, false));
            set.GetErrorInformation(out message);
            Assert.Contains("Invalid Schedule 41", message);
        }
    }
}
