/*
 * Wraps a databank's metadata as string key-value pairs, set once in the constructor; the property
 * itself is never reassigned afterwards.
 */
using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class DatabankInfo : IDatabankInfo
    {
        public IDictionary<string, string> Metadata { get; }

        public DatabankInfo(IDictionary<string, string> metadata = null)
        {
            // If no dictionary is passed, Metadata stays null rather than empty; a passed
            // dictionary is stored by reference, so later changes to it show here.
            this.Metadata = metadata;
        }
    }
}
