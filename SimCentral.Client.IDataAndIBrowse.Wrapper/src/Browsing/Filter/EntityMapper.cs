using System.Linq;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Turns a filter into the expression the browse service registers: a compound expression
    /// becomes a node joining its two sides with And or Or, an inequality becomes a leaf that
    /// names the attribute, the operator and the operands (typed by ValueConverter).
    /// </summary>
    public static class EntityMapper
    {
        public static FilterExpression FilterConvertor(FilterEntity entity)
        {
            var compound = entity as CompoundExpression;
            if (compound != null)
            {
                return new FilterExpression
                {
                    FilterElementLeftOperand = FilterConvertor(compound.Left),
                    FilterElementRightOperand = FilterConvertor(compound.Right),
                    FilterOperator = compound.Operator == BinaryOperator.And ? FilterOperator.And : FilterOperator.Or,
                };
            }

            var inequality = entity as InequalityExpression;
            if (inequality == null)
            {
                return null;
            }

            var values = new ValueCollection();
            foreach (object operand in inequality.Operands ?? Enumerable.Empty<object>())
            {
                values.Add(new Value { Item = operand, DataType = ValueConverter.GetDataType(operand) });
            }

            return new FilterExpression
            {
                IsLeafNode = true,
                FilterData = new FilterCriteria
                {
                    Name = inequality.Attribute,
                    FilterValue = new BrowseFilterValue { Operator = (BrowseFilterOperator)inequality.Operator, Value = values },
                },
            };
        }
    }
}
