using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// Base for the method data grids of a fluid (interaction parameters of the method named by
    /// ProcessorType): a row is a component set key ("A#B") followed by its parameter values, tab
    /// separated. A paste overrides the parameters of the selected sets, in order.
    /// </summary>
    public abstract class MethodDataCopyPasteCSVProcessor : CopyPasteProcessor
    {
        protected MethodDataCopyPasteCSVProcessor(ISimulationManager simulationManager) : base(simulationManager)
        {
        }

        /// <summary>
        /// The number of values a row holds per set; by default every parameter the message names.
        /// </summary>
        protected virtual int GetNumberOfComponentsInPair()
        {
            return GetParameterNames(null).Count;
        }

        internal override string ExtractCopyData(string[] simObjectNamesCollection, bool copyValuesOnly, string[] extraFields = null)
        {
            var fluidType = GetFluid();
            if (fluidType == null)
            {
                return string.Empty;
            }

            var rows = simObjectNamesCollection.Select(pairKey =>
            {
                var data = fluidType.OverriddenBipData.GetFluidTypeOverriddenBipDataForMethod(ProcessorType, pairKey);
                var values = GetParameterNames(data).Select(p => data == null ? string.Empty : data[p].ToString(CultureInfo.InvariantCulture));
                return string.Join("\t", new[] { pairKey }.Concat(values));
            });
            return string.Join("\n", rows);
        }

        internal override void PasteData(string selectedSimObjectNames, IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            pastedValues.ThrowIfNullArgument(nameof(pastedValues));
            AssertUtilities.IsTrue(pastedValues.ContainsKey(PasteFormat.CSV));

            var fluidType = GetFluid();
            if (fluidType == null)
            {
                return;
            }

            var pairKeys = selectedSimObjectNames.Split(',');
            var rows = pastedValues[PasteFormat.CSV].Trim('\n').Split('\n');
            foreach (var (pairKey, row) in pairKeys.Zip(rows, (k, r) => (k, r)))
            {
                var parameterNames = GetParameterNames(fluidType.OverriddenBipData.GetFluidTypeOverriddenBipDataForMethod(ProcessorType, pairKey));
                // A row copied from this grid starts with its set key, which is skipped.
                var cells = row.TrimEnd('\r').Split('\t').SkipWhile(c => c.Contains("#")).ToArray();
                var count = Math.Min(Math.Min(cells.Length, parameterNames.Count), GetNumberOfComponentsInPair());
                for (var i = 0; i < count; i++)
                {
                    if (double.TryParse(cells[i], NumberStyles.Any, CultureInfo.InvariantCulture, out var value) && !double.IsNaN(value))
                    {
                        fluidType.OverriddenBipData.OverrideBip(ProcessorType, pairKey, parameterNames[i], value);
                    }
                }
            }

            fluidType.Revision++;
            SimulationManager.Communication.NotifyClients(fluidType, UnitOfWorkMsg);
            CompileLibraryAndUpdateSimulation(fluidType);
        }

        /// <summary>
        /// The parameter names of the grid: the message's "ParameterNames" list, else those the set already overrides.
        /// </summary>
        private IList<string> GetParameterNames(FluidTypeOverriddenBipDataForMethod data)
        {
            var strings = UnitOfWorkMsg.DirtyItems[0].Strings;
            if (strings != null && strings.TryGetValue("ParameterNames", out var names))
            {
                return names.Split(',');
            }

            return data?.ParameterNames ?? new List<string>();
        }

        private IFluidType GetFluid()
        {
            // As for pure component data: the name key's last part is the fluid, the rest locate the library.
            string[] nameKey = UnitOfWorkMsg.NameKey.Split('.');
            var library = GetLibrary(nameKey);
            return library == null || !library.TryGetChildByName(nameKey.Last(), out ISimObject fluidType) ? null : fluidType as IFluidType;
        }
    }
}
