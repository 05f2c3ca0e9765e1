namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using IDataAndIBrowseAttributes;
    using Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// A thermodynamic diagram of a flowsheet (binary or ternary phase diagram), drawn on the flowsheet's
    /// canvas as a graphical object of its own.
    /// </summary>
    public abstract class ThermoDiagram : GraphicalObject, IThermoDiagram
    {
        private Newtonsoft.Json.Linq.JArray plotData = new Newtonsoft.Json.Linq.JArray();
        private string title;
        private string temperatureUom;
        private string pressureUom;
        private int numberOfEvaluationPoints;
        private ReportOptions reportOption;

        protected ThermoDiagram(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// The diagram's plot (the diagrams' views redraw on its change), empty until the server's first one
        /// comes as the diagram's IData value (<see cref="ProcessIDataUpdate(RuntimeData{object})"/>).
        /// </summary>
        public Newtonsoft.Json.Linq.JArray PlotData
        {
            get { return plotData; }
            set { SetProperty(ref plotData, value); }
        }

        /// <summary>The diagram's title, as the server gives it.</summary>
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>The display unit of the diagram's temperatures, as the server gives it.</summary>
        public string TemperatureUom
        {
            get { return temperatureUom; }
            set { SetProperty(ref temperatureUom, value); }
        }

        /// <summary>The display unit of the diagram's pressures, as the server gives it.</summary>
        public string PressureUom
        {
            get { return pressureUom; }
            set { SetProperty(ref pressureUom, value); }
        }

        public int NumberOfEvaluationPoints
        {
            get { return numberOfEvaluationPoints; }
            set { SetProperty(ref numberOfEvaluationPoints, value); }
        }

        public ReportOptions ReportOption
        {
            get { return reportOption; }
            set { SetProperty(ref reportOption, value); }
        }

        /// <summary>
        /// Subscribes the diagram's plot, which the server sends as its value, and asks for it at once.
        /// </summary>
        public virtual void SubscribeIDataPoints()
        {
            this.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.VALUE, preFetch: true);
        }

        /// <summary>
        /// The server's plot of the diagram (the JSON array of its charts) becomes <see cref="PlotData"/>.
        /// </summary>
        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            if (runtimeData.Value is string plot)
            {
                PlotData = Newtonsoft.Json.Linq.JArray.Parse(plot);
            }
        }

        /// <summary>
        /// Ends the subscriptions of the diagram's values.
        /// </summary>
        public virtual void UnSubscribeIDataPoints()
        {
            this.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }
    }
}
