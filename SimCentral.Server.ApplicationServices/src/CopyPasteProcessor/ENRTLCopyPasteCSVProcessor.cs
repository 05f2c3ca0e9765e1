/*
 * eNRTL processor: it is chosen when the request's type string is "eNRTL". Apart from the pair
 * size it takes everything from MethodDataCopyPasteCSVProcessor.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor {
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ENRTLCopyPasteCSVProcessor : MethodDataCopyPasteCSVProcessor {
        public override string ProcessorType => "eNRTL";

        [ImportingConstructor]
        public ENRTLCopyPasteCSVProcessor(ISimulationManager simulationManager) : base(simulationManager) { }

        /// <summary>
        /// The pair size is CorrelationNumber + 1, except that 0 gives 3. So 2 gives 3, 5 gives 6
        /// and 0 gives 3. The value comes from the first dirty item's ints.
        /// </summary>
        protected override int GetNumberOfComponentsInPair() {
            var correlationNumber = UnitOfWorkMsg.DirtyItems[0].Ints["CorrelationNumber"];
            var numberOfConstsInAset = correlationNumber + 1;
            if (correlationNumber.Equals(0)) {
                numberOfConstsInAset = 3;
            }
            return numberOfConstsInAset;
        }
    }
}
