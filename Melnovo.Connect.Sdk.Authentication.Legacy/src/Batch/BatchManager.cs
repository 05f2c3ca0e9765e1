using System;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Batch
{
	/// <summary>
	/// The entry class for generating refresh tokens and accessing batch login, or view and manage existing tokens.
	/// </summary>
	public class BatchManager
	{
		private readonly MelnovoConnectServiceBase _service;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="service">Optional. The MelnovoConnectService to use for interactions.</param>
		public BatchManager(MelnovoConnectServiceBase service = null)
		{
			// Falls back to the shared service instance, so all managers built without an argument
			// use the same service.
			_service = service ?? MelnovoConnectService.Instance;
		}

		/// <summary>
		/// Generates a new refresh token for the client specified.
		/// </summary>
		/// <param name="details">Details that identify the client for which to obtain a refresh token.</param>
		/// <returns>True if successful.</returns>
		public bool GenerateRefreshToken(ClientDetails details)
		{
			if (details == null)
			{
				// Checked before any service call so no request is sent for a missing client.
				throw new ArgumentNullException("details");
			}

			var message = new GetTokenRequest
			{
				ClientDetails = details,
				AuthRefreshTokens = false
			};

			var response = _service.GetAccessToken(message);
			// A null response and an unsuccessful one are both reported as false with nothing
			// stored.
			if (response != null && response.AuthenticationData.Success)
			{
				// Replaces any stored token with the same client and empty context, so each client
				// keeps at most one batch token.
				BatchTokens.AddOrReplace(
					new BatchToken()
					{
						Client = details.ClientId,
						Context = null,
						RefreshToken = response.AuthenticationData.RefreshToken,
						AccessToken = response.AuthenticationData.AccessToken,
						CreatedAt = DateTime.Now
					},
					_service);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Retrieves the tokens for the specified client.
		/// </summary>
		/// <param name="details">Details that identify the client for which to obtain a refresh token.</param>
		/// <returns>A BatchToken containing details. Null if not found.</returns>
		public BatchToken GetToken(ClientDetails details)
		{
			if (details == null)
			{
				throw new ArgumentNullException("details");
			}

			// Always loads the current list through the service rather than caching, so tokens
			// saved elsewhere are seen.
			var tokens = BatchTokens.ReadFromFile(_service);
			if (tokens == null)
			{
				return null;
			}

			// Batch tokens are stored with a null context, so the lookup uses null to match them.
			var token = tokens.Find(details.ClientId, null);
			if (token == null)
			{
				return null;
			}

			return token;
		}

		/// <summary>
		/// Retrieves the refresh token for the specfied client.
		/// </summary>
		/// <param name="details">Details that identify the client for which to obtain a refresh token.</param>
		/// <returns>A refresh token string. Null if not found.</returns>
		public string GetRefreshToken(ClientDetails details)
		{
			var batchToken = GetToken(details);
			return batchToken?.RefreshToken;
		}

		/// <summary>
		/// Retrieves an active token or refreshes the token already in the controlling process.
		/// </summary>
		/// <param name="details">Details that identify the client for which to obtain a refresh token.</param>
		/// <returns>Authentication data indicating the results of the operation.</returns>
		public GetTokenResponse RequestAccessToken(ClientDetails details)
		{
			return RequestAccessToken(details, null);
		}

		/// <summary>
		/// Retrieves an active token or refreshes the token already in the controlling process.
		/// </summary>
		/// <param name="details">Details that identify the client for which to obtain a refresh token.</param>
		/// <param name="connectionId">The shared connection ID, if applicable. Optional.</param>
		/// <returns>Authentication data indicating the results of the operation.</returns>
		public GetTokenResponse RequestAccessToken(ClientDetails details, string connectionId)
		{
			var token = GetToken(details);
			// Both tokens must be present; a stored entry missing either one falls through to the
			// error response.
			if (token != null && !string.IsNullOrEmpty(token.RefreshToken) && !string.IsNullOrEmpty(token.AccessToken))
			{
				var tokenRequest = new AttachTokenRequest()
				{
					RefreshToken = token.RefreshToken,
					AccessToken = token.AccessToken,
					ClientDetails = details,
					ConnectionId = connectionId
				};

				return _service.AttachToken(tokenRequest);
			}

			// Throws NullReferenceException if details is null, because GetToken has already
			// thrown ArgumentNullException before this point.
			var errorMessage = $"No stored credentials found for client '{details.ClientId}'.";
			var data = new AuthenticationData()
			{
				Success = false,
				ErrorMessage = errorMessage
			};
			return new GetTokenResponse()
			{
				AuthenticationData = data
			};
		}
	}
}
