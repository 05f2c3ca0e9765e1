/*
 * A named group of property data, with its property definitions and the attribute definitions that
 * make up the component data table format; every list is read-only to callers.
 */
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using System.Collections.Generic;
using System.Linq;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IAggregatePropertyData
    {

        IReadOnlyList<IPropertyData> AttributeData { get; }

        IReadOnlyList<IPropertyDefinition> PropertyList { get; }

        string Group { get; }

        IReadOnlyList<IAttributeDefinition> CompDataTableFormat { get; }
    }
}
