namespace SimCentral.Client.ViewModel.Utilities
{
    /// <summary>
    /// What a simulation file dialog is opened for (the operation numbers
    /// <see cref="ApplicationUtilities.GetSimFileName"/> takes).
    /// </summary>
    public static class FileDialogMode
    {
        public const int Export = (int)ApplicationUtilities.OperationType.Export;

        public const int Import = (int)ApplicationUtilities.OperationType.Import;
    }
}
