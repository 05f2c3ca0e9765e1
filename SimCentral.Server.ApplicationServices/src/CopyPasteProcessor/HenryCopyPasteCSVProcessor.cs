/*
 * Henry processor: it is chosen when the request's type string is "Henry" and adds no behaviour to
 * MethodDataCopyPasteCSVProcessor beyond that type name.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor {
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HenryCopyPasteCSVProcessor : MethodDataCopyPasteCSVProcessor {
        public override string ProcessorType => "Henry";

        [ImportingConstructor]
        public HenryCopyPasteCSVProcessor(ISimulationManager simulationManager) : base(simulationManager) { }
    }
}
