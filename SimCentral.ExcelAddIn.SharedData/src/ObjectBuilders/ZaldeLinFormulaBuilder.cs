/*
 * Builds formula items for reads and writes: the constructor stores the formulas as Objects and
 * maps each item key to the creator that names, validates and converts that kind of item.
 * CreateObjects names the items through the base class, opens each distinct simulation once, then
 * validates each formula and retries the open for any valid formula whose simulation is not yet
 * open, turning those that still fail into invalid "#N/A" items. When a shared list of opened
 * simulations is passed in, names already in it are not opened again.
 */
using System;
using System.Collections.Generic;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators;
using System.Linq;
using SimCentral.ExcelAddIn.SharedData.Exceptions;
using Ixvoto.Utilities.Logging;

namespace SimCentral.ExcelAddIn.SharedData.ObjectBuilders
{
    public class ZaldeLinFormulaBuilder : BaseObjectBuilder<ZaldeLinFormula>
    {
        private readonly Action<string> openSimulationAction;

        internal readonly IList<string> OpenSimulations;
        /// <summary>
        /// openedSimulations may be null; then every simulation is opened on each CreateObjects
        /// call and nothing is recorded.
        /// </summary>
        internal ZaldeLinFormulaBuilder(IDataClientV2 idataClient, ZaldeLinFormula[] formulas, Action<string> openSimulationAction, IList<string> openedSimulations)
            :base(idataClient)
        {
            if (openSimulationAction == null)
            {
                throw new ArgumentNullException("openSimulationAction");
            }
            if(formulas == null)
            {
                throw new ArgumentNullException("formulas");
            }
            this.openSimulationAction = openSimulationAction;
            this.OpenSimulations = openedSimulations;
            Objects = formulas;

            // Keys must cover every formula's ItemKey, since the base CreateObjects indexes the
            // map directly and throws KeyNotFoundException for an unknown key.
            PopulateRegistryItemsCreators();
        }

        private void PopulateRegistryItemsCreators()
        {
            // A repeated key replaces the earlier creator; SCVALUE and SCSETVALUE each get their
            // own instance of the same creator type.
            base.AddRegistryItemsCreator("SCSOLSTATE", new GetSolStateRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCVALUE", new GetValueRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCDYNVALUE", new GetHistoryValueRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCUOM", new GetUomValueRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCMODELSTATE", new GetModelStateRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCSETVALUE", new GetValueRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCMODE", new GetSimulationModeRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCSNAPSHOTDESC", new GetSnapshotDescRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCMODELDESC", new GetModelDescRegistryItemsCreator());
            base.AddRegistryItemsCreator("SCSIMULATIONREVISION", new GetSimulationRevisionRegistryItemsCreator());
        }

        public override void CreateObjects()
        {
            // Runs first so every ItemName is set and the base name and id maps are cleared before
            // validation.
            base.CreateObjects();
            OpenAllSimulationForActiveFormula();
            foreach(var obj in Objects)
            {                
                // Validity is recomputed on each call, so a flag set earlier, such as by a failed
                // registration, is overwritten.
                obj.IsValid = RegistryItemsCreatorMap[obj.ItemKey].IsValidItem(obj);

                // Only InvalidSimulationException is caught; a formula that fails here is left out
                // of registration because GetItemNames keeps only valid items.
                if (obj.IsValid && !obj.IsSimulationOpend)
                {
                    try
                    {
                        openSimulationAction.Invoke(obj.SimulationName);
                        obj.IsSimulationOpend = true;
                    }
                    catch (InvalidSimulationException ex)
                    {
                        LogUtilities.WriteLine(ex);
                        obj.IsSimulationOpend = false;
                        obj.IsValid = false;
                        obj.ItemValue = "#N/A";
                    }
                }
            }
        }

        private void OpenAllSimulationForActiveFormula()
        {
            // Distinct names mean ten formulas over two simulations cause at most two opens.
            var simulationNames = Objects.Select(item => item.SimulationName).Distinct();
            foreach (var item in simulationNames)
            {
                try
                {
                    // The name is added only after the open returns, so a simulation whose open
                    // throws is not recorded and is tried again later.
                    if(OpenSimulations == null)
                    {
                        openSimulationAction.Invoke(item);
                    }
                    else if (!OpenSimulations.Contains(item))
                    {
                        openSimulationAction.Invoke(item);
                        OpenSimulations.Add(item);
                    }
                    // Marking every formula of this simulation as opened lets the CreateObjects
                    // loop skip its per-formula retry.
                    Objects.Where(sim => sim.SimulationName == item)
                        .ToList<ZaldeLinFormula>()
                        .ForEach(s =>  s.IsSimulationOpend = true);
                }
                catch (InvalidSimulationException ex)
                {
                    // Left unopened, so each valid formula of this simulation is retried
                    // individually in CreateObjects.
                    LogUtilities.WriteLine(ex);
                    Objects.Where(sim => sim.SimulationName == item)
                        .ToList<ZaldeLinFormula>()
                        .ForEach(s => s.IsSimulationOpend = false);
                }
            }
        }
    }
}
