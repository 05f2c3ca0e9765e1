using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Tests
{
    public class BrowseFilterTests
    {
        [Fact]
        public void FilterRegisteredForASimulationModelSelectsThatSimulationDataTypeAndObject()
        {
            Filter filter = "S1".Make("Model", "42");

            FilterExpression criteria = EntityMapper.FilterConvertor(filter.FilterCriteria);

            // The browse service reads the simulation and data type from the left side and the object
            // key from the right side, all three joined with And.
            Assert.Equal(FilterOperator.And, criteria.FilterOperator);
            Assert.Equal(FilterOperator.And, criteria.FilterElementLeftOperand.FilterOperator);
            AssertSelects(criteria.FilterElementLeftOperand.FilterElementLeftOperand, "SimName", "S1");
            AssertSelects(criteria.FilterElementLeftOperand.FilterElementRightOperand, "DataType", "Model");
            AssertSelects(criteria.FilterElementRightOperand, "ObjectKey", "42");
        }

        private static void AssertSelects(FilterExpression leaf, string attribute, string value)
        {
            Assert.True(leaf.IsLeafNode);
            Assert.Equal(attribute, leaf.FilterData.Name);
            Assert.Equal(BrowseFilterOperator.Equal, leaf.FilterData.FilterValue.Operator);
            Assert.Equal(value, leaf.FilterData.FilterValue.Value[0].GetString());
        }
    }
}
