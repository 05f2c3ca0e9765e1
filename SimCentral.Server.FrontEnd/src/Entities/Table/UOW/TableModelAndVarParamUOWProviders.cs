/*
 * Two unit-of-work providers that reuse TableItemUOWProvider's behavior. They differ only in the
 * item-type string, "TableModel" or "TableVarParam", that they register for.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.ComponentModel.Composition;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{    
    /// <summary>
    /// Each class is exported as its own IUOWProvider, and ItemType tells them apart.
    /// </summary>
    [Export(typeof(IUOWProvider))]
    public class TableModelUOWProvider : TableItemUOWProvider
    {            
        public override string ItemType => "TableModel";
    }

    [Export(typeof(IUOWProvider))]
    public class TableVarParamUOWProvider : TableItemUOWProvider
    {
        public override string ItemType => "TableVarParam";        
    }
}
