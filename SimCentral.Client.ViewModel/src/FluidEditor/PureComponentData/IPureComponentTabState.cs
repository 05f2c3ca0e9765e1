namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    /// <summary>
    /// Used to identify pure Component group
    /// </summary>
    public interface IPureComponentTabState
    {
        /// <summary>
        /// This read-only string is used to tell pure component groups apart.
        /// </summary>
        string PureComponentGroup { get; }
      
        void Refresh();
    }
}
