/*
 * Settings for a tag collection from an external historian: provider, server, root, a nullable
 * flag for mapping inclusion, and a start time with a span.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    using System;
    using Ixvoto.Utilities.Utilities;

    public interface IInternalTagCollection
    {
        ExternalHistorianProviders Provider { get; set; }

        string Server { get; set; }

        string AFRoot { get; set; }

        bool? AllTagMappingsIncluded { get; set; }

        DateTime StartDateTime { get; set; }

        TimeSpan Span { get; set; }

        bool AlwaysUseCurrentDateTime { get; set; }
    }
}
