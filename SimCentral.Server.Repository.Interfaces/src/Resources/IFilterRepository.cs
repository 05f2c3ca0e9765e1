using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces.Resources
{
    /// <summary>
    /// The filters: the standard ones and the user's own.
    /// </summary>
    public interface IFilterRepository
    {
        XElement LoadFilters();

        XDocument LoadCustomFilters();

        XElement LoadFilterDetails(string filterType, string filterName);

        bool IsCustomFilterExists();

        void SaveFilters(string filterData);

        void EnsureCusFilterFileExists();
    }
}
