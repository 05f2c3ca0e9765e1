namespace Ixvoto.Utilities.ViewModel.PropertyInspector
{
    /// <summary>
    /// Published when the variables of a model have been checked for badges: whether any of them
    /// has an input error or warning or is not solved.
    /// </summary>
    public class RefreshBadgesEventArguments
    {
        public long ModelObjectId { get; set; }

        public bool IsVariablesInputError { get; set; }

        public bool IsVariablesInputWarning { get; set; }

        public bool IsVariablesNotSolved { get; set; }
    }
}
