/*
 * Adds int settings (composition basis, report type, configuration basis) and a fluid-component
 * value to the thermo diagram change payload. All of them are read from the wrapped message's
 * Doubles and Ints by key.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    public class ChangeThermoDiagramDataExtended : ChangeThermoDiagramData, IChangeThermoDiagramDataExtended
    {
        public ChangeThermoDiagramDataExtended(string simName, string curveName, ItemMsg msg) : base(simName, curveName, msg)
        {
        }

        public int? CompositionBasis => GetInt("CompositionBasis");
        public int? FluidReportType => GetInt("FluidReportType");
        public int? ConfigurationBasis => GetInt("ConfigurationBasis");


        /// <summary>
        /// Finds the first double whose key contains "FluidComponents:" and returns the text after
        /// the first colon with its value. For example, "FluidComponents:Water" = 0.4 gives
        /// ("Water", 0.4). It returns null when Doubles is null or no key matches.
        /// </summary>
        public (string, double)? GetFluidComponentNameAndValue()
        {
            if (ItemMsgWithPayload.Doubles != null)
            {
                var doubleValue = ItemMsgWithPayload.Doubles
                    .FirstOrDefault(a => a.Key.Contains("FluidComponents:"));

                // FirstOrDefault yields a pair with a null key when nothing matches, and this
                // check catches that case.
                if (!string.IsNullOrEmpty(doubleValue.Key))
                {
                    return (doubleValue.Key.Split(':')[1], doubleValue.Value);
                }
            }

            return null;
        }
    }
}
