/*
 * An assay fluid component: three distillation data collections (gravity, molecular weight and
 * temperature) plus preview data shown as a table and as a JSON plot.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IAssayType : IFluidComponentBase
    {

        SimObjectCollection<DistillationGravity> DistillationGravities { get; }

        SimObjectCollection<DistillationMolecularWeight> DistillationMolecularWeights { get; }

        SimObjectCollection<DistillationTemperature> DistillationTemperatures { get; }

        /// <summary>
        /// Both preview members can be set, unlike the distillation collections, which are only
        /// read through their getters.
        /// </summary>
        TableAggregateData AssayPreviewTableAggregateData { get; set; }

        JObject AssayPreviewPlotData { get; set; }
    }
}
