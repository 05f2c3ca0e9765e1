using System;
using System.Globalization;
using System.Threading.Tasks;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataConnector.Model.Model
{
    /// <summary>
    /// A tag mapping's tag as the historian holds it: UpdateFullyAsync reads the tag anew through
    /// its tag collection and writes the value it read to the mapping.
    /// </summary>
    public class TagMappingHistoryData
    {
        private readonly TagMapping tagMapping;

        public TagMappingHistoryData(TagMapping tagMapping)
        {
            this.tagMapping = tagMapping;
        }

        /// <summary>
        /// True when the historian gave the tag's value with good quality.
        /// </summary>
        public ValueTask<bool> UpdateFullyAsync(IClientDataAccess clientDataAccess)
        {
            return new ValueTask<bool>(Task.Run(() =>
            {
                VQTTag tag = ((TagCollection)this.tagMapping.Owner).ReadTag(this.tagMapping.Tag.FullName);
                if (tag.Quality != Quality.Good || !tag.Value.HasValue)
                {
                    return false;
                }

                return this.tagMapping.Update(this.tagMapping.Key, tag.Value.Value.ToString(CultureInfo.InvariantCulture)).Result;
            }));
        }
    }
}
