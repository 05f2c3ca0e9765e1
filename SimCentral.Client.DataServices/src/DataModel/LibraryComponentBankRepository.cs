/*
 * Keeps one shared dictionary of databanks, keyed by name, each holding its information and
 * component list. Server records enter only through ProcessEntity. An old record removes the
 * entry. A record without components only makes sure the name exists. A full record replaces the
 * entry and notifies listeners. AddDatabank leaves an existing entry alone, so repeated list
 * records keep components that are already loaded.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// The server's component databanks as the client knows them: the databank list monitor adds
    /// or removes a databank by name; a databank's detail monitor brings its information and
    /// components, told to listeners by the databank's name.
    /// </summary>
    [Export(typeof(ILibraryComponentBankRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibraryComponentBankRepository : ILibraryComponentBankRepository
    {
        private readonly MonitorOwner monitoring;

        public LibraryComponentBankRepository()
        {
            monitoring = new MonitorOwner(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableDictionary<string, (IDatabankInfo, IReadOnlyCollection<ILibraryComponentInfo> components)> Databanks { get; } =
            new ObservableDictionary<string, (IDatabankInfo, IReadOnlyCollection<ILibraryComponentInfo> components)>();

        public IMonitoredObject Monitoring => monitoring;

        public bool IsMonitoringSet() => true;

        public string Name { get; set; } = "Databanks";

        public Abstract.IContainer Container => null;

        public void AddDatabank(string databankName)
        {
            if (!Databanks.ContainsKey(databankName))
            {
                // A placeholder with empty metadata and zero components, which stays until the
                // databank's detail record replaces it.
                Databanks.Add(databankName, (new DatabankInfo(new Dictionary<string, string>()), new ILibraryComponentInfo[0]));
            }
        }

        public void ProcessEntity(EntityParser entity, bool isOldItem)
        {
            var databankName = entity.GetPropertyValue<string>("Name");
            if (isOldItem)
            {
                Databanks.Remove(databankName);
                return;
            }

            // The list's record holds the name only; the detail record the information and components.
            if (!entity.IsPropertyExist("ComponentInfos"))
            {
                // Uses AddDatabank's existence check, so a list record never overwrites details
                // that were already filled in.
                AddDatabank(databankName);
                return;
            }

            var info = entity.GetPropertyValue<DatabankInfo>("DatabankInfo");
            // The indexer adds or replaces the entry. A record with no DatabankInfo gets empty
            // metadata rather than a null info.
            Databanks[databankName] = (new DatabankInfo(info?.Metadata ?? new Dictionary<string, string>()),
                entity.GetPropertyValue<List<LibraryComponentInfo>>("ComponentInfos"));
            // Raised only on this detail path, and the property name is the databank's name, not a
            // member name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(databankName));
        }

        public void SetupIBrowseForDatabank(string databankName)
        {
            // Hands this repository to the browse setup, so that setup works from the same shared
            // dictionary.
            BrowseDatabankAttributes.SetupIBrowseForDatabank(this, databankName);
        }
    }
}
