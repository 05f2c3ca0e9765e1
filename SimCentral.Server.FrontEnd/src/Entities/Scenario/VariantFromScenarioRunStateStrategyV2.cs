/*
 * Turns a scenario's run state into a variant that holds the state's declared name. The browse
 * JSON and the direct-access replies use the same text form.
 */
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.FrontEnd.IDataImplementation;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;

    public class VariantFromScenarioRunStateStrategyV2 : IVariantStrategyV2<Scenario>
    {
        public Variant GetVariant(Scenario scenario, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // A null scenario yields a null variant instead of throwing. itemDescription and
            // lockValue are not used here.
            return scenario == null
                ? null
                : VariantFactory.MakeVariantValue(scenario.RunState.ToDeclaredName());
        }

        public string GetObjectType(Scenario scenario)
        {
            // The null-conditional gives a null type string for a null scenario.
            return scenario?.ItemTypeString;
        }
    }
}
