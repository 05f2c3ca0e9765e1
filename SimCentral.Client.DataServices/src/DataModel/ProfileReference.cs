namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A graphical object that only refers to a profile (as <see cref="TrendReference"/> does
    /// to a trend). It adds no state.
    /// </summary>
    public class ProfileReference : GraphicalObject, IPlotReference
    {
        public ProfileReference(ISimObject owner, string name)
            : base(owner, name, "ProfileReference")
        {
        }
    }
}
