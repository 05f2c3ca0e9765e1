using System.Globalization;
using SimCentral.Client.Shared.Helpers;
using Xunit;

namespace SimCentral.Client.Shared.Tests
{
    /// <summary>
    /// The check a typed variable or parameter reference name gets before it is sent to the server:
    /// inside an index only letters, digits and _ + - = * may stand.
    /// </summary>
    public class ReferenceNameTests
    {
        [Fact]
        public void AnIndexHoldingASpecialCharacterIsRefused()
        {
            Assert.False(new ReferenceNameValidationRule().Validate("S1.Composition[a;b]", CultureInfo.InvariantCulture).IsValid);
        }
    }
}
