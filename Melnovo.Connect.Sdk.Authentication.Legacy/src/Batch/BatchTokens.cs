/*
 * Keeps per-client tokens as a list that is loaded through the service's LoadTokens and saved
 * through SaveTokens, so each read gives a fresh snapshot and each change saves the whole list. A
 * token's target is its client plus its context. AddOrReplace reads the current list, puts the new
 * token in place of the entry with the same target or appends it, then saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Batch
{
	// maintains the container to encapsulate batch tokens, and API exposure
	public class BatchToken
	{
		public BatchToken() { }

		public string Client { get; set; }
		public string Context { get; set; }
		public string Key { get; set; }
		/// <summary>
		/// RefreshToken is the same value as Key, so Remove matches entries by their refresh token.
		/// </summary>
		public string RefreshToken { get => Key; set => Key = value; }
		public string AccessToken { get; set; }
		public DateTime CreatedAt { get; set; }

		public bool HasSameTarget(BatchToken other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}
			return Client == other.Client && MatchContexts(Context, other.Context);
		}

		private bool MatchContexts(string left, string right)
		{
			// A null context and an empty context count as equal, so a token stored with a null
			// context is found by a lookup with "".
			return left == right || (string.IsNullOrEmpty(left) && string.IsNullOrEmpty(right));
		}
	}

	public class BatchTokens
	{
		private readonly List<BatchToken> _tokens = new List<BatchToken>();

		public BatchTokens(MelnovoConnectServiceBase service = null)
		{
			Service = service ?? MelnovoConnectService.Instance;
		}

		public BatchTokens(IEnumerable<BatchToken> tokens, MelnovoConnectServiceBase service = null) : this(service)
		{
			if (tokens != null)
			{
				_tokens.AddRange(tokens);
			}
		}

		public IEnumerable<BatchToken> Tokens { get => _tokens; }
		internal MelnovoConnectServiceBase Service { get; set; }

		// Loads the list of tokens through the service.
		public static BatchTokens ReadFromFile(MelnovoConnectServiceBase service = null)
		{
			if (service == null)
			{
				service = MelnovoConnectService.Instance;
			}
			return new BatchTokens(service.LoadTokens(), service);
		}

		// Finds the token with the given target (client and context).
		public BatchToken Find(string clientId, string context)
		{
			// A temporary token is built only to reuse the target rule; the first match in list
			// order is returned, or null if nothing matches.
			return Tokens.FirstOrDefault(t => t.HasSameTarget(new BatchToken() { Client = clientId, Context = context }));
		}

		internal void Remove(string token)
		{
			// Every entry with this key is removed, and the list is saved only when at least one
			// entry went.
			if (_tokens.RemoveAll(x => x.Key == token) > 0)
			{
				WriteToFile();
			}
		}

		internal static void AddOrReplace(BatchToken token, MelnovoConnectServiceBase service = null)
		{
			BatchTokens tokens = ReadFromFile(service);
			if (tokens == null)
			{
				tokens = new BatchTokens(service);
			}

			// Only the first entry with the same target is replaced, in its old position; any
			// later duplicates stay.
			var index = tokens._tokens.FindIndex(t => token.HasSameTarget(t));
			if (index >= 0)
			{
				tokens._tokens[index] = token;
			}
			else
			{
				tokens._tokens.Add(token);
			}
			tokens.WriteToFile();
		}

		private void WriteToFile()
		{
			// Saves through the service set in the constructor, which is the given service or the
			// shared instance.
			Service.SaveTokens(Tokens);
		}
	}

}
