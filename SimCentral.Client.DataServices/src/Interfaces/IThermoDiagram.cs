namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IThermoDiagram : IGraphicalObject, IThermoDiagramBase, IDataPointsEntity
    {
        void OnCleanupCalled();

        /// <summary>The diagram's title.</summary>
        string Title { get; }

        /// <summary>The display unit of the diagram's temperatures.</summary>
        string TemperatureUom { get; }

        /// <summary>The display unit of the diagram's pressures.</summary>
        string PressureUom { get; }

        int NumberOfEvaluationPoints { get; }

        ReportOptions ReportOption { get; }
    }
}
