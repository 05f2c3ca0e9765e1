namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// provides a cleanup interface for Model and Viewmodel
    /// </summary>
    public interface ICleanable
    {
        /// <summary>
        /// Implementers must release both the model side and the view model side.
        /// </summary>
        void CleanUp();
        void ViewModelCleanup();
    }
}
