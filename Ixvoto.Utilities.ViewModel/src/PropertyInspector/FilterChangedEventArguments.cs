namespace Ixvoto.Utilities.ViewModel.PropertyInspector
{
    /// <summary>
    /// Published when the property inspector's filter changes: which model it shows, and whether
    /// only favourites or only specified-overridden rows are shown.
    /// </summary>
    public class FilterChangedEventArguments
    {
        public string ModelPrimaryKey { get; set; }

        public bool IsFavoriteEnabled { get; set; }

        public bool IsSpecifiedOverridden { get; set; }
    }
}
