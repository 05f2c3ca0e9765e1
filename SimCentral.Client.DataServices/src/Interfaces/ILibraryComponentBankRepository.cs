using System.Collections.Generic;
using System.ComponentModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Ixvoto.Utilities;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>Representation of an repository of component bank entries in the model library.</summary>
    public interface ILibraryComponentBankRepository : IContainerObject, INotifyPropertyChanged
    {
        /// <summary>All component bank databanks known to this repository.</summary>
        /// <value>
        ///   <para>All the component bank databanks contained in this repository, keyed on bank name.</para>
        ///   <para>Within each databank, info on the databank is accessible, as well as the collection of known components contained within the databank.</para>
        /// </value>
        /// <remarks><para>Any modifications to the databank dictionary itself will automatically issue notifications to the entity server.</para></remarks>
        ObservableDictionary<string, (IDatabankInfo, IReadOnlyCollection<ILibraryComponentInfo> components)> Databanks { get; }

        /// <summary>Add a databank to the repository.</summary>
        /// <param name="databankName">The name of the databank to add.</param>
        void AddDatabank(string databankName);

        /// <summary>Process an entity that contains a databank description and/or component list.</summary>
        /// <param name="entity"></param>
        void ProcessEntity(EntityParser entity, bool isOldItem);

        /// <summary>Set up the repository to use IBrowse for a particular databank.</summary>
        /// <param name="databankName">The name of the databank to set up IBrowse for.</param>
        void SetupIBrowseForDatabank(string databankName);
    }
}
