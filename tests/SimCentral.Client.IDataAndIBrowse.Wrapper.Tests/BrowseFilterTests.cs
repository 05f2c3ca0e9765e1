/*
 * Two tests of the wrapper's browsing layer. The first builds a Filter with the Make extension on
 * a simulation name, converts its criteria with EntityMapper.FilterConvertor and checks the
 * resulting FilterExpression tree: And(And(SimName=S1, DataType=Model), ObjectKey=42). The second
 * shows that IBrowseHierarchiesClient, over a mocked proxy wrapper, passes a failed
 * GetChangedNodes result back to its caller.
 */
using System;
using Moq;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Tests
{
    public class BrowseFilterTests
    {
        [Fact]
        public void FilterRegisteredForASimulationModelSelectsThatSimulationDataTypeAndObject()
        {
            // The receiver "S1" becomes the simulation name, "Model" the data type and "42" the
            // object key.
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

        [Fact]
        public void TheChangesOfARegisteredFilterReportTheServicesFailure()
        {
            bool isInitial;
            uint first, total;
            EntityInfoCollection added, updated;
            StringCollection deleted;
            var service = new Mock<IBrowseHierarchiesProxyWrapper>();
            // Moq needs variables for the out arguments of the setup. It.IsAny<Guid> matches any
            // connection id, and every call returns Success = false.
            service.Setup(s => s.GetChangedNodes(It.IsAny<Guid>(), out isInitial, out first, out total, out added, out updated, out deleted)).Returns(new ArchestrAResult { Success = false });
            var client = new IBrowseHierarchiesClient(service.Object);

            // The out values are discarded because only the returned result is checked.
            ArchestrAResult result = client.GetChangedNodes(Guid.NewGuid(), out _, out _, out _, out _, out _, out _);

            Assert.False(result.Success);
        }

        /// <summary>
        /// Asserts that a node is a leaf comparing one attribute for equality with one string
        /// value.
        /// </summary>
        private static void AssertSelects(FilterExpression leaf, string attribute, string value)
        {
            Assert.True(leaf.IsLeafNode);
            Assert.Equal(attribute, leaf.FilterData.Name);
            Assert.Equal(BrowseFilterOperator.Equal, leaf.FilterData.FilterValue.Operator);
            // Only the first value of the leaf is checked.
            Assert.Equal(value, leaf.FilterData.FilterValue.Value[0].GetString());
        }
    }
}
