/*
 * Exposes databank metadata as string key-value pairs through a getter-only property.
 */
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDatabankInfo
    {
        IDictionary<string, string> Metadata { get; }
    }
}
