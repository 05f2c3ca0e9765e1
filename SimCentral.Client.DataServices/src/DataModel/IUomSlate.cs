/*
 * Declares a units-of-measure slate that raises property-change notifications. It holds a name and
 * lowercase name, a description, slate type, category, owner, monitor, and a map from variable
 * types to strings. It also carries a PBasis value with its display unit and an annual basis
 * value, processes a dirty item message and supports pre-delete.
 */
using System.ComponentModel;
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IUomSlate : INotifyPropertyChanged
    {
        string Name { get; set; }

        string LowercaseName { get; set; }

        string Description { get; set; }

        string SlateType { get; set; }

        string Category { get; set; }

        string Owner { get; set; }

        IMonitor Monitor { get; set; }

        Dictionary<string, string> VariableTypes { get; }

        double PBasisValue { get; set; }

        double AnnualBasisValue { get; set; }

        string PBasisDisplayUnit { get; set; }

	    void ProcessDirtyItemMsg(Messages.ItemMsg item);

	    void PreDelete();
    }
}
