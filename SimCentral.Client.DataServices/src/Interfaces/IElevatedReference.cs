/*
 * Extends a data reference with grouping, a key for the referenced object, a reference manager, an
 * orphan flag, an engineering type, error details, badge tooltip text and an array submodel group
 * name.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IElevatedReference : IDataReference, IGroupable
    {
        string ReferencedObjectPrimaryKey { get; }

        ReferenceManager ReferenceManager { get; }

        bool IsOrphan { get; }

        EngineeringType VariableEngType { get; }

        IErrorInfoCollection ErrorList { get; }

        string BadgeTooltip { get; }

        string ArraySubmodelGroupName { get; }

        /// <summary>
        /// Consumes a parsed entity; IGroup declares the same signature.
        /// </summary>
        void ProcessEntity(EntityParser entity);
    }
}
