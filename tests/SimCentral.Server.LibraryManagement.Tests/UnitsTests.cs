/*
 * Checks the unit-of-measure services: the standard slates and conversions between their units,
 * the system variable types with their units, and editing a custom slate through units of work.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.LibraryManagement.Tests
{
    public class UnitsTests : Session
    {
        [Fact]
        public void StandardSlatesAreListedAndAValueConvertsBetweenTheirUnits()
        {
            // Keyed by slate name; ToDictionary throws on a duplicate name.
            var slates = ServiceProvider.Instance.GetService<IUomManager>().SlatesWithVariableTypes.ToDictionary(s => s.Name);

            Assert.Equal(new[] { "English", "Metric", "SI" }, slates.Keys.OrderBy(n => n));
            Assert.True(slates.Values.All(s => s.IsStandardSlate));
            var english = slates["English"].VariableTypes;
            var metric = slates["Metric"].VariableTypes;
            // The results fix the direction: the value is read in the second slate's unit and
            // returned in the first slate's unit, so 100 becomes 212 as Celsius to Fahrenheit. The
            // last argument is the number of decimal places compared.
            Assert.Equal(14.503773773, UomConverter.Convert(english["Pressure"], metric["Pressure"], 1, "Pressure"), 6);
            Assert.Equal(212, UomConverter.Convert(english["Temperature"], metric["Temperature"], 100, "Temperature"), 9);
        }

        [Fact]
        public void VariableTypesAreListedWithTheirUnits()
        {
            var types = SystemVariableTypes.VariableTypes;

            Assert.Subset(new HashSet<string>(types.Keys), new HashSet<string> { "MassFlow", "Pressure", "Temperature", "Time", "Mass_Density" });
            Assert.Equal("kPa", types["Pressure"].InternalUnit);
            Assert.Equal("Mass Flow", types["MassFlow"].DisplayName);
            Assert.Equal(new[] { "K", "C", "F", "R" }, types["Temperature"].UomDisplayUnits.Select(u => u.Name));
        }

        [Fact]
        public void ASlateEditSetsBothThePressureAndTheAnnualBasis()
        {
            var uom = ServiceProvider.Instance.GetService<IUomManager>();
            var created = new UnitOfWorkMsg { NewItems = new[] { new ItemMsg { ItemType = "UomSlate" } } };
            uom.UpdateFromUnitOfWork(created);
            // The manager fills CleanItems on the message it was given, so the new slate's name is
            // read from there.
            var name = created.CleanItems.Single().Name;

            // A dirty item of a custom slate that carries both bases.
            var bases = new Dictionary<string, double> { { "PBasisValue", 100 }, { "AnnualBasisValue", 8000 } };
            // Both bases travel in one dirty item's Doubles. Each must be applied for both checks
            // below to pass.
            uom.UpdateFromUnitOfWork(new UnitOfWorkMsg { DirtyItems = new[] { new ItemMsg { ItemType = "UomSlate", Name = name, Doubles = bases } } });

            var slate = uom.FetchSlate(name);
            Assert.Equal(100, slate.PBasisValue);
            Assert.Equal(8000, slate.AnnualBasisValue);
        }
    }
}
