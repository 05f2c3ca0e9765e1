/*
 * Lists binary interaction population states. The first four carry Description texts, while
 * InvalidData and Blank have none.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System.ComponentModel;

    /// <summary>
    /// BIP Population Overview
    /// </summary>
    public enum BinaryInteractionOverview
    {
        [Description("No data")]
        NoData,
        [Description("User override")]
        UserOverridden ,
        [Description("Bank")]
        Bank,
        [Description("Filled by correlation or alternate databank")]
        Filled,
        InvalidData,
        Blank
    }
}
