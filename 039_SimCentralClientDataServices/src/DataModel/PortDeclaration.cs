namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A port that a model declares.
    /// </summary>
    public class PortDeclaration : PortGraphicalObject, IPortDeclaration
    {
        public PortDeclaration(ISimObject owner, ItemMsg item)
            : base(owner, "Model", item)
        {
        }
    }
}
