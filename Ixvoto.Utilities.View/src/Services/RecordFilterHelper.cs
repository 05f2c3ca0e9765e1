using System;
using System.Linq;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;

namespace Ixvoto.Utilities.Services
{
    /// <summary>
    /// Filters a grid's rows by the models they belong to.
    /// </summary>
    public static class RecordFilterHelper
    {
        private const string ModelNameField = "ModelName";

        /// <summary>
        /// Shows in every field layout of the grid only the rows whose model is one of the
        /// comma-joined names (e.g. "M1,M2"); an empty filter shows all rows again.
        /// </summary>
        public static void ApplyFilter(XamDataGrid grid, string filterData)
        {
            foreach (var fieldLayout in grid.FieldLayouts)
            {
                foreach (var old in fieldLayout.RecordFilters.Where(f => f.FieldName == ModelNameField).ToList())
                {
                    fieldLayout.RecordFilters.Remove(old);
                }

                if (string.IsNullOrEmpty(filterData))
                {
                    continue;
                }

                var recordFilter = new RecordFilter { FieldName = ModelNameField, Field = fieldLayout.Fields[ModelNameField] };
                recordFilter.Conditions.LogicalOperator = LogicalOperator.Or;
                foreach (var name in filterData.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    recordFilter.Conditions.Add(new ComparisonCondition(ComparisonOperator.Equals, name));
                }

                fieldLayout.RecordFilters.Add(recordFilter);
            }
        }
    }
}
