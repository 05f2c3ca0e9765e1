/*
 * Drives the component list's default collection view: each Apply or Remove call sets a flag where
 * needed and reinstalls a predicate that rereads the section's filter fields, so one call reflects
 * every filter at once. Sorting through SortAndFilterOnPrimaryRecords also turns on a
 * primary-records-only condition that no method here turns off, so later refreshes keep it. When
 * the section has no component list, every method does nothing.
 */
namespace SimCentral.Client.ViewModel.FluidManager.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// Filters and sorts the component browser's list of library components by the section's
    /// filters: the bank (unless the bank filter is removed), the full name, library name, formula
    /// and CAS number (each either leading or anywhere, ignoring case), and the normal boiling point
    /// and molecular weight ranges. Each Apply call takes the section's current filters again.
    /// </summary>
    public class ComponentBrowserFilterManager
    {
        /// <summary>
        /// Bank filter value that, like an empty value, lets components of every bank through.
        /// </summary>
        private const string AllBanks = "All";

        private readonly ComponentSectionViewModel section;
        private bool isBankFilterRemoved;
        private bool primaryRecordsOnly;

        public ComponentBrowserFilterManager(ComponentSectionViewModel section)
        {
            this.section = section;
        }

        /// <summary>
        /// Default view of the section's list, the same view any control bound to that list uses;
        /// null while the section has no list.
        /// </summary>
        private ICollectionView View => this.section.Components == null ? null : CollectionViewSource.GetDefaultView(this.section.Components);

        public void ApplyBankFilter()
        {
            this.isBankFilterRemoved = false;
            this.Refresh();
        }

        public void RemoveBankFilter()
        {
            this.isBankFilterRemoved = true;
            this.Refresh();
        }

        public void ApplyFullNameFilter() => this.Refresh();

        public void ApplyLibNameFilter() => this.Refresh();

        public void ApplyFormulaFilter() => this.Refresh();

        public void ApplyCasnFilter() => this.Refresh();

        public void ApplyNbpFilter() => this.Refresh();

        public void ApplyMwFilter() => this.Refresh();

        /// <summary>Sorts the list by the field (its sort key) and keeps only the primary records.</summary>
        public void SortAndFilterOnPrimaryRecords(string sortedField)
        {
            var view = this.View;
            if (view == null)
            {
                return;
            }

            this.primaryRecordsOnly = true;
            view.SortDescriptions.Clear();
            if (!string.IsNullOrEmpty(sortedField))
            {
                // The sort uses the field's Key property: "FullName" sorts by "FullNameKey", while
                // a name already ending in "Key" is used as given.
                view.SortDescriptions.Add(new SortDescription(sortedField.EndsWith("Key", StringComparison.Ordinal) ? sortedField : sortedField + "Key", ListSortDirection.Ascending));
            }

            this.Refresh();
        }

        private void Refresh()
        {
            var view = this.View;
            if (view == null)
            {
                return;
            }

            // The predicate is replaced on each refresh; items that are not library component
            // infos are hidden.
            view.Filter = item => item is ILibraryComponentInfo component && this.Matches(component);
            view.Refresh();
        }

        private bool Matches(ILibraryComponentInfo component)
        {
            var s = this.section;
            // The bank test passes when the bank filter is removed, empty or "All", or when the
            // bank matches ignoring case.
            return (!this.primaryRecordsOnly || component.Primary)
                && (this.isBankFilterRemoved || string.IsNullOrEmpty(s.BankFilter) || s.BankFilter == AllBanks || string.Equals(component.Bank, s.BankFilter, StringComparison.OrdinalIgnoreCase))
                && MatchesText(component.FullName, s.FullNameFilter, s.FullNameLeading)
                && MatchesText(component.LibName, s.LibNameFilter, s.LibNameLeading)
                && MatchesText(component.Formula, s.FormulaFilter, s.FormulaLeading)
                && MatchesText(component.Casn, s.CasnFilter, s.CasnLeading)
                && InRange(component.Nbp, s.NbpMin, s.NbpMax)
                && InRange(component.Mw, s.MwMin, s.MwMax);
        }

        private static bool MatchesText(string value, string filter, bool leading)
        {
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }

            // A missing value counts as empty text, so it fails any non-empty filter.
            value = value ?? string.Empty;
            return leading
                ? value.StartsWith(filter, StringComparison.OrdinalIgnoreCase)
                : value.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool InRange(double? value, string min, string max)
        {
            // Bounds are parsed in the current culture; an empty or unreadable bound counts as
            // absent.
            bool hasMin = double.TryParse(min, NumberStyles.Float, CultureInfo.CurrentCulture, out double low);
            bool hasMax = double.TryParse(max, NumberStyles.Float, CultureInfo.CurrentCulture, out double high);
            if (!hasMin && !hasMax)
            {
                return true;
            }

            // With min "100" and no max, 120 passes and 80 fails; a component without a value
            // fails once any bound is set, but passes when both are absent.
            return value.HasValue && (!hasMin || value.Value >= low) && (!hasMax || value.Value <= high);
        }
    }
}
