using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Print
{
    /// <summary>
    /// The print settings kept with a flowsheet (PrintInfo).
    /// </summary>
    public interface IPrintInfo : ISimObject
    {
        string FlowSheetName { get; }

        string PageSize { get; set; }

        double PageScale { get; set; }

        bool IsLandscapeOrientation { get; set; }

        bool ShowPageBreak { get; set; }

        bool IsSinglePage { get; set; }
    }
}
