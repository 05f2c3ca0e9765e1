namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams
{
    using System;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IData;
    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// A thermo diagram's value (heat curve, phase envelope, BVLE, ternary): its plot, the JSON array of
    /// <see cref="IInternalThermoDiagrams.GeneratePlotData"/> that the client's diagrams draw; null while it
    /// is the one last sent.
    /// </summary>
    [CLSCompliant(false)]
    public class VariantFromThermoDiagramStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (!(simObject is IInternalThermoDiagrams diagram) || itemDescription.Property != SupportedKeywords.VALUE)
            {
                return null;
            }

            var plot = new JsonUtil().GetJsonString(diagram.GeneratePlotData());
            return VariantComparer.IsLastValueChanged(itemDescription, plot) ? VariantFactory.MakeVariantValue(plot) : null;
        }

        public string GetObjectType(ISimObject simObject) => simObject.ItemTypeString;
    }
}
