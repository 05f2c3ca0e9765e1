/*
 * Messages that carry client details also carry a connection id through the base interface.
 */
namespace Melnovo.Connect.Sdk.Authentication.Legacy.Message
{
	public interface IClientDetailsMessage : IConnectionMessage
	{
		ClientDetails ClientDetails { get; set; }
		bool AuthRefreshTokens { get; set; }
	}

	public interface IConnectionMessage
	{
		string ConnectionId { get; }
	}
}
