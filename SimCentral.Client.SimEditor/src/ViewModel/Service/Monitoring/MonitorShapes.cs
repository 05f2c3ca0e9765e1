/*
 * Turns each flowsheet shape into a diagram node and chooses a text-box view model or a general
 * shape view model from the shape's name.
 */
using System.ComponentModel.Composition;

using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorShapes : MonitoringCollection<ISimShape>
    {
        protected override INode CreateNode(ISimShape instance)
        {
            // Contains is an ordinal, case-sensitive match anywhere in the name. "Textbox_2"
            // yields a text box, while "textbox_2" or "Rectangle_1" yields a plain shape. Both
            // constructors take the resource dictionary before the writer.
            return instance.Name.Contains("Textbox_") ? new SimTextBoxViewModel(instance, ServerMonitoringContext.ResourceDictionary, ServerMonitoringContext.Writer)  
                                                      : new SimShapeViewModel (instance, ServerMonitoringContext.ResourceDictionary, ServerMonitoringContext.Writer);
        }

        public override SimObjectCollection<ISimShape> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.GetShapes();
        }
    }
}
