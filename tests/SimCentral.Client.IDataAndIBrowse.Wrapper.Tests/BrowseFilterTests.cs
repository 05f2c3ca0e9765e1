using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common;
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
            var client = new IBrowseHierarchiesClient(new FailingBrowseService());

            ArchestrAResult result = client.GetChangedNodes(Guid.NewGuid(), out _, out _, out _, out _, out _, out _);

            Assert.False(result.Success);
        }

        private static void AssertSelects(FilterExpression leaf, string attribute, string value)
        {
            Assert.True(leaf.IsLeafNode);
            Assert.Equal(attribute, leaf.FilterData.Name);
            Assert.Equal(BrowseFilterOperator.Equal, leaf.FilterData.FilterValue.Operator);
            Assert.Equal(value, leaf.FilterData.FilterValue.Value[0].GetString());
        }

        /// <summary>A browse service that answers the change poll with a failure and no changes.</summary>
        private sealed class FailingBrowseService : IBrowseHierarchiesProxyWrapper
        {
            public ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted)
            {
                (isInitialResult, indexOfFirstEntityWithinTotalResults, totalEntityCount, added, updated, deleted) = (false, 0, 0, null, null, null);
                return new ArchestrAResult { Success = false };
            }

            public bool IsConnected => true;
            public BrowseHierarchiesChannelProxy V3InnerProxy => null;
            public ArchestraRelationshipCollection GetRelationships() => throw new NotSupportedException();
            public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult) => throw new NotSupportedException();
            public ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult) => throw new NotSupportedException();
            public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity) => throw new NotSupportedException();
            public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters) => throw new NotSupportedException();
            public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters) => throw new NotSupportedException();
            public ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters) => throw new NotSupportedException();
            public ArchestrAResult SelectBrowseFilter(BrowseFilter filter) => throw new NotSupportedException();
            public ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute) => throw new NotSupportedException();
            public ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity) => throw new NotSupportedException();
            public ArchestrAResult ActivateSession(string securityToken) => throw new NotSupportedException();
            public ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount) => throw new NotSupportedException();
            public ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber) => throw new NotSupportedException();
            public ArchestrAResult UnregisterFilter(Guid filterId) => throw new NotSupportedException();
            public void Connect() => throw new NotSupportedException();
            public void Disconnect() => throw new NotSupportedException();
            public void DisconnectAndClearProxy() => throw new NotSupportedException();
            public void Close() => throw new NotSupportedException();
        }
    }
}
