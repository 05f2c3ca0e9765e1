/*
 * Checks that arithmetic parsed by ExpressionParser compiles to a function that gives the expected
 * integer.
 */
using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using Xunit;

namespace SimCentral.Server.LibraryManagement.Tests
{
    public class ExpressionParserTests
    {
        [Fact]
        public void SubtractionsAndAdditionsAreEvaluatedFromLeftToRight()
        {
            // An array dimension or iterator expression as a model author types it.
            var dimension = new ExpressionParser(new ExpressionLexer("10 - 3 + 2")).BuildArithExpression().Compile();

            // Left to right gives (10 - 3) + 2 = 9, while grouping from the right would give 10 -
            // (3 + 2) = 5. No names appear, so an empty map is enough.
            Assert.Equal(9, dimension(new Dictionary<string, ISimObjectInConditionExpressions>()));
        }
    }
}
