/*
 * Adds an extension method to IFlowsheet that finds one of its tables by name.
 */
using System;
using System.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Table.EditorExtensions
{
    /// <summary>
    /// Extensions class to get table item from flowsheet
    /// </summary>
    public static class TableExtension
    {
        public static ITable GetTable(this IFlowsheet flowsheet, string tableName)
        {
            // The match is ordinal, so case-sensitive. The first match wins on duplicate names,
            // and null is returned when none match.
            return flowsheet.GetTables().
                FirstOrDefault(m => m.Name.Equals(
                   tableName, StringComparison.Ordinal));
        }
    }
}
