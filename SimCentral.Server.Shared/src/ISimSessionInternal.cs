namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A client's session on the server, as the server's own parts reach it.
    /// </summary>
    public interface ISimSessionInternal
    {
        int SessionId { get; }

        SessionDetail GetSessionDetail();

        bool CheckOutBaseLicense(out string userMessage);

        string Ping(string p);

        string Diagnostics(string options);

        bool IsFeatureLicensedWithThrottle(CalnoRa.Lic.Id prodId, out string userMessage);

        bool IsFeatureLicensed(CalnoRa.Lic.Id prodId, out string userMessage);
    }
}
