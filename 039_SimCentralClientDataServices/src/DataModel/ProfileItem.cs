namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// One series of a profile.
    /// </summary>
    public class ProfileItem : PlotPointSeries, IProfileItem
    {
        public ProfileItem(IPlot profile, string name)
            : base(profile, name, "ProfileItem")
        {
        }
    }
}
