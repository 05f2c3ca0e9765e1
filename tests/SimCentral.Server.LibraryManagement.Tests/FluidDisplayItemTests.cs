/*
 * Checks that a fluid display item parses a saved number the same way whatever the thread's
 * current culture is.
 */
using System.Globalization;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using Xunit;

namespace SimCentral.Server.LibraryManagement.Tests
{
    public class FluidDisplayItemTests
    {
        [Fact]
        public void ANumberSavedInALibraryIsReadBackUnderACommaDecimalLocale()
        {
            var item = new FluidDisplayItem(null, new FluidDisplayItemTemplate("Properties", "Factor", 1));
            var culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so a culture-dependent
            // parse of "2.5" would not yield 2.5. The finally block restores the culture for later
            // tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The value as the library file holds it (written by XElement, invariant).
                item.ProcessValueParameterFromXml("2.5");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(2.5, item.NumericValue);
        }
    }
}
