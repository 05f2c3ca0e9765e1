using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces.Resources
{
    /// <summary>
    /// The units-of-measure slates: the standard ones and the user's own.
    /// </summary>
    public interface IUomRepository
    {
        XDocument LoadUomSlates();

        XDocument LoadCustomUomSlates();

        bool IsCustomUomExists();

        void SaveUomSlates(string uomData);

        void EnsureCusUomFileExists();
    }
}
