/*
 * Reports the canvas background color as a string variant, and returns it only when the color has
 * changed. The color comes from a model, or from the main flowsheet when a simulation is passed.
 * The base class Validate runs first, and any other kind of object yields null.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromModelColorStrategyV2 : ModelStrategyBaseV2, IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);

            switch (simObject)
            {
                // This case is tested first, so an object that is both a model and a simulation is
                // read as a model.
                case IModelBase model:
                    return ReadValue(model, itemDescription);

                case ISimulation simulation:
                    // A simulation is represented by its main flowsheet's color.
                    return ReadValue(simulation.MainFlowsheet, itemDescription);
            }

            return null;
        }

        private static Variant ReadValue(IModelBase model, ItemDescriptionV2 itemDescription)
        {
            // A null model, such as a simulation with no main flowsheet, or a null color becomes
            // an empty string, so the comparison and the variant never carry null.
            var backgroundColor = model?.CanvasBackgroundColor == null ?
                string.Empty :
                model.CanvasBackgroundColor;

            return !VariantComparer.IsLastValueChanged(itemDescription, backgroundColor)
                ? null
                : VariantFactory.MakeVariantValue(backgroundColor);
        }
    }
}
