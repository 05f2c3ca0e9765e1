/*
 * Export handler for profile objects, built on the general ExportSimObject base rather than the
 * thermo-diagram one. It lists the profiles of the simulation's public main flowsheet and turns a
 * chosen profile into the stream that its GenerateExcelFile returns.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Managers;

using JetBrains.Annotations;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export Handler for Profile SimObject
    /// </summary>
    [Export(typeof(IExportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportProfileCmdHandler : ExportSimObject<Profile>
    {
        public override string ObjectType => SimObjectTypeStrings.Profile;

        protected override IEnumerable<Profile> GetSimObjects(ISimulation simulation)
        {
            return simulation.MainFlowsheet.Profiles;
        }

        protected override Stream GetExport(Profile profile, IReadOnlyDictionary<string, string> options) 
        {
            // The options map is ignored, so every request yields the same Excel output whatever
            // format it asks for.
            return profile.GenerateExcelFile();
        }
    }
}
