using System;
using System.ComponentModel;
using Infragistics.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.ThermoDiagrams
{
    /// <summary>
    /// Shows a thermo diagram's plot in a tab of the view's tab control: the chart template the derived
    /// controller supplies, drawn from the diagram's plot data at once and again on each change of it; the
    /// tab is headed by the chart's title.
    /// </summary>
    public abstract class ThermoDiagramController : BasePlotController
    {
        private readonly XamTabControl tabControl;
        private readonly TabItemEx tab;
        private IThermoDiagramBase thermoDiagram;

        protected ThermoDiagramController(XamTabControl tabControl, IThermoDiagramBase thermoDiagram)
            : base(null)
        {
            this.tabControl = tabControl;
            this.thermoDiagram = thermoDiagram;
            var chartTemplate = CreateChartTemplate();
            chartControl = chartTemplate.ChartControl;
            tab = new TabItemEx { Content = chartTemplate };
            tabControl.Items.Add(tab);
            tabControl.SelectedItem = tab;

            if (thermoDiagram is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += ThermoDiagramPropertyChanged;
            }

            Draw();
        }

        /// <summary>The chart template of the diagram's kind (a new one on each call).</summary>
        protected abstract IThermoDiagramChartTemplate CreateChartTemplate();

        private void ThermoDiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(IThermoDiagramBase.PlotData), StringComparison.Ordinal))
            {
                Draw();
            }
        }

        private void Draw()
        {
            ParseJSon(thermoDiagram.PlotData);
            tab.Header = chartControl.Title;
        }

        /// <summary>Stops following the diagram and removes the tab.</summary>
        public override void Dispose()
        {
            if (thermoDiagram is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= ThermoDiagramPropertyChanged;
            }

            thermoDiagram = null;
            tabControl.Items.Remove(tab);
            base.Dispose();
        }
    }
}
