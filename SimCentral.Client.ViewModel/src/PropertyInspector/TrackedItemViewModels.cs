namespace SimCentral.Client.ViewModel.PropertyInspector
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>An inspector row that stands for one model element.</summary>
    public interface IAssociatedModelElementProvider
    {
        IModelElement AssociatedModelElement { get; }
    }

    /// <summary>
    /// Changes an inspector's item view models together with the dictionary that tracks them by
    /// object id, so the two always hold the same rows.
    /// </summary>
    public static class TrackedItemViewModels
    {
        public static void Add<T>(this ObservableRangeCollection<T> items, IDictionary<long, T> track, (long Id, T ViewModel) item)
        {
            track[item.Id] = item.ViewModel;
            items.Add(item.ViewModel);
        }

        /// <summary>Adds the rows whose ids are not tracked yet, with one change notification.</summary>
        public static void AddRange<T>(this ObservableRangeCollection<T> items, IDictionary<long, T> track, IEnumerable<(long Id, T ViewModel)> newItems)
        {
            var added = new List<T>();
            foreach (var item in newItems.Where(i => !track.ContainsKey(i.Id)))
            {
                track[item.Id] = item.ViewModel;
                added.Add(item.ViewModel);
            }

            items.AddRange(added);
        }

        public static void Remove<T>(this ObservableRangeCollection<T> items, IDictionary<long, T> track, long id)
        {
            if (track.TryGetValue(id, out var viewModel))
            {
                track.Remove(id);
                items.Remove(viewModel);
            }
        }

        public static void Clear<T>(this ObservableRangeCollection<T> items, IDictionary<long, T> track)
        {
            track.Clear();
            items.Clear();
        }
    }
}
