namespace SimCentral.Client.ViewModel.SnapShots
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Filters the snapshot comparer's rows by its model, name, units and difference filters: each
    /// filter keeps the rows whose text contains it, ignoring case (an empty filter keeps all).
    /// Each Apply call takes the comparer's current filters again.
    /// </summary>
    public class SnapshotComparerFilterManager
    {
        private readonly SnapshotComparerViewModel comparer;

        public SnapshotComparerFilterManager(SnapshotComparerViewModel comparer)
        {
            this.comparer = comparer;
        }

        public void ApplyModelFilter() => this.Refresh();

        public void ApplyNameFilter() => this.Refresh();

        public void ApplyUnitsFilter() => this.Refresh();

        public void ApplyDifferenceValueFilter() => this.Refresh();

        private static bool Matches(string text, string filter) =>
            string.IsNullOrEmpty(filter) || (text ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;

        private bool Filter(object item)
        {
            var row = (SnapshotCompareResultViewModel)item;
            return Matches(row.Model, this.comparer.ModelFilter)
                && Matches(row.Name, this.comparer.NameFilter)
                && Matches(row.Units, this.comparer.UnitsFilter)
                && Matches(row.DifferenceValue?.ToString(CultureInfo.CurrentCulture), this.comparer.DifferenceValueFilter);
        }

        private void Refresh()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(this.comparer.SnapshotCompareResults);
            view.Filter = this.Filter;
            view.Refresh();
        }
    }
}
