/*
 * A graphical object of type "TrendReference" implementing IPlotReference; all its behaviour comes
 * from GraphicalObject.
 */
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Client.DataServices.DataModel
{
    [HelpReferenceMapping("TrendReference", "#3994", "Trends")]
    public class TrendReference : GraphicalObject, IPlotReference
    {
        public TrendReference(string name, ISimObject owner) : base(owner, name, "TrendReference") { }
    }
}
