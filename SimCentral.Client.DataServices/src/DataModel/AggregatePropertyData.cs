/*
 * Bundles one property group's data for a consumer of IAggregatePropertyData. The group name,
 * editability flag, property definitions and table column format are stored as passed in. Each raw
 * JSON object of thermo data is wrapped in a GenericPropertyData. All five arguments go through
 * the argument checks before any property is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class AggregatePropertyData : IAggregatePropertyData
    {
        /// <summary>
        /// The List parameters are typed on the concrete definition classes but are exposed through
        /// interface-typed lists, which works because IReadOnlyList is covariant.
        /// </summary>
        public AggregatePropertyData(string group,
                                    IReadOnlyList<PropertyDefinition> propertyList,
                                    IReadOnlyList<AttributeDefinition> compDataTableFormat,
                                    IReadOnlyList<JObject> thermoPropertyData,
                                    bool isEditable)
        {
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(group, nameof(group), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(isEditable, nameof(isEditable), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(propertyList, nameof(propertyList), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(compDataTableFormat, nameof(compDataTableFormat), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(thermoPropertyData, nameof(thermoPropertyData), string.Empty);
            this.Group = group;
            this.IsEditable = isEditable;
            this.PropertyList = propertyList;
            this.CompDataTableFormat = compDataTableFormat;
            // ToArray copies the wrapped items at once, so adding or removing objects in the
            // caller's list later does not change AttributeData.
            this.AttributeData = thermoPropertyData.Select(a => new GenericPropertyData(a)).ToArray();
        }

        /// <summary>
        /// Get-only, so all these values are fixed once construction finishes.
        /// </summary>
        public string Group { get; }
        public bool IsEditable { get; }
        public IReadOnlyList<IPropertyDefinition> PropertyList { get; }
        public IReadOnlyList<IAttributeDefinition> CompDataTableFormat { get; }
        public IReadOnlyList<IPropertyData> AttributeData { get; }
    }
}
