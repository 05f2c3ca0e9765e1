/*
 * Exposes a copy-paste CSV processor for the "PSRK_Alpha" type through MEF, with all processing
 * inherited from the method-data base class.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// Exported as ICopyPasteProcessor; the non-shared policy gives each import a fresh instance.
    /// </summary>
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PSRKAlphaCopyPasteCSVProcessor : MethodDataCopyPasteCSVProcessor
    {
        public override string ProcessorType
        {
            get { return "PSRK_Alpha"; }
        }

        [ImportingConstructor]
        public PSRKAlphaCopyPasteCSVProcessor(ISimulationManager simulationManager)
            : base(simulationManager)
        {
        }
    }
}
