namespace SimCentral.Client.DataServices.DataModel.Templates
{
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A port template of a model in a library.
    /// </summary>
    public class PortTemplate : Model
    {
        public PortTemplate(ISimObject owner, ItemMsg item)
            : base(owner, item)
        {
        }
    }
}
