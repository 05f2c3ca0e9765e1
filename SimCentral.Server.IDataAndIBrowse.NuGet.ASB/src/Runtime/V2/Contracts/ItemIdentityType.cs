namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts
{
    /// <summary>
    /// How an ItemIdentity names its item, as carried in ItemIdentity.Type.
    /// </summary>
    public enum ItemIdentityType : ushort
    {
        NameOnly = 0,
        IdOnly = 1,
        NameId = 2,
    }
}
