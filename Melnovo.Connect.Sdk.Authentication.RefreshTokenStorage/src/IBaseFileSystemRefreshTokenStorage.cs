namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
    /// <summary>
    /// A refresh token storage kept in files, one per application id.
    /// </summary>
    public interface IBaseFileSystemRefreshTokenStorage : IRefreshTokenStorage
    {
    }
}
