namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// A profile plot: the values of variables along the models of a flowsheet.
    /// </summary>
    public class Profile : Plot, IInternalProfile
    {
        public Profile(ISimObject owner, string name)
            : base(owner, name, "Profile")
        {
        }
    }
}
