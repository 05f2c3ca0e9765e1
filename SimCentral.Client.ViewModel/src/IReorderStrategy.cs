namespace SimCentral.Client.ViewModel
{
    using Client.DataServices.Interfaces;

    /// <summary>
    /// Used to reorder model related combo/list item types, exects a specific combo/list(s) - (see LocalReferenceValidator)
    /// </summary>
    public interface IReorderStrategy
    {
        /// <summary>
        /// Can we reorder the source selected parameter/variable/reference
        /// </summary>
        /// <param name="graphicalTemplate">Source object, used to access data model information</param>
        /// <param name="dataModel">Destination client data model, used to check if the item is for a local or globlal scope</param>
        /// <returns>True if we can move, else false [we are unable to move]</returns>
        bool CanExecuteMove(ISimObject graphicalTemplate, IClientDataModel dataModel);
    }
}
