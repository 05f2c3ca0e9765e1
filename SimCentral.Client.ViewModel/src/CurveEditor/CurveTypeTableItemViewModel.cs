namespace SimCentral.Client.ViewModel.CurveEditor
{
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;

    /// <summary>
    /// One row of the curve editor's table (and one point of its chart), in display units, with the
    /// curve table it belongs to.
    /// </summary>
    public class CurveTypeTableItemViewModel : NotificationObject
    {
        private double independentValue;

        private double dependentValue;

        public CurveTypeTableItemViewModel(CurveTypeTable activeCurveTypeTable)
        {
            this.ActiveCurveTypeTable = activeCurveTypeTable;
        }

        public CurveTypeTable ActiveCurveTypeTable { get; }

        public double IndependentValue
        {
            get => this.independentValue;
            set
            {
                this.independentValue = value;
                this.OnPropertyChanged();
            }
        }

        public double DependentValue
        {
            get => this.dependentValue;
            set
            {
                this.dependentValue = value;
                this.OnPropertyChanged();
            }
        }
    }
}
