namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A variable of a model or equation.
    /// </summary>
    public class Variable : SimObject, IInternalVariable
    {
        public Variable(ISimObject owner, ItemMsg item)
            : base(owner, item.Name, "Variable", item)
        {
        }

        public Variable(ISimObject owner, string name)
            : base(owner, name, "Variable")
        {
        }
    }
}
