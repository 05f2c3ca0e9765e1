namespace SimCentral.Client.DataServices.DataModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixvoto.Utilities;
	using NextGenServices.Proxy.ISimSessionService;

	/// <summary>
	/// Represents a primary key that uniquely identifies any element of a simulation or library.
	/// </summary>
	public class PrimaryKey
	{
		/// <summary>
		/// A character that separates the namespace from the rest of a primary key.
		/// </summary>
		public static readonly char NamespaceDelimiter = ':';

		/// <summary>
		/// A character that separates different levels of a primary key.
		/// </summary>
		public static readonly char PrimaryKeyDelimiterChar = '.';

		/// <summary>
		/// A string value that represents the PrimaryKeyDelimiterChar value.
		/// </summary>
		public static readonly string PrimaryKeyDelimiterString = ".";

		private readonly KeyNamespace keyNamespace;
		private readonly string[] originalLevels;
		private readonly string originalKey;

		/// <summary>
		/// Construct a PrimaryKey with the given key in string format.
		/// The supplied string must have either no prefix or the prefix
		/// must be one of the enums in KeyNamespace. For example, Sim:Plant1.Mixer1 and Lib:Pumps.Variable Pump
		/// are both legal string inputs. But, Foo:Plant1.Mixer1 is not legal.
		/// </summary>
		/// <param name="input">A full primary key string.</param>
		public PrimaryKey(
			string input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input", "The input string to Primary Key must not be null.");
			}

			// Only the first colon splits off the namespace; later colons stay in the key text.
			int delimiterIndex = input.IndexOf(PrimaryKey.NamespaceDelimiter);
			if (delimiterIndex >= 0)
			{
				string namespaceString = input.Substring(0, delimiterIndex);
				this.originalKey = input.Substring(delimiterIndex + 1);
				// Enum.TryParse is case sensitive here, so "sim:" fails while "Sim:" succeeds.
				if (!Enum.TryParse(namespaceString, out this.keyNamespace))
				{
					throw new ArgumentException("Primary key {0} needs to be one of {1}.".FormatWith(
						namespaceString,
						Enum.GetNames(typeof(KeyNamespace)).ToReadableString()));
				}
			}
			else
			{
				// With no prefix, the key belongs to the simulation namespace.
				this.keyNamespace = PrimaryKey.KeyNamespace.Sim;
				this.originalKey = input;
			}

			// An empty key such as "Sim:" has no levels and names the namespace root.
			if (this.originalKey.Length == 0)
			{
				this.originalLevels = Array.Empty<string>();
			}
			else
			{
				this.originalLevels =
					(from level in this.originalKey.Split(PrimaryKey.PrimaryKeyDelimiterChar)
					 select level).ToArray();
				this.InternOriginalLevels();
				// Splitting on dots keeps empty parts, so "A..B", ".A" or "A." are all rejected
				// here.
				if (this.originalLevels.Any(string.IsNullOrWhiteSpace))
				{
					throw new ArgumentException("Each level of the primary key {0} needs to have data.".FormatWith(this.originalKey));
				}
			}
		}

		/// <summary>
		/// Construct a PrimaryKey with the given key in string format.
		/// The key may be split between two strings. For example, CIM120 calculations have
		/// a prefix and a target key. The disparate parts may be joined together with the following method.
		/// </summary>
		/// <param name="namespacePrefix">A prefix for KeyNamespace</param>
		/// <param name="input"></param>
		public PrimaryKey(
			string namespacePrefix,
			string input)
		{
			// The prefix may carry a trailing namespace delimiter.
			if (!string.IsNullOrEmpty(namespacePrefix))
			{
				// Only the text before the first colon is kept; "Sim:" and "Sim" give the same
				// prefix.
				var delimiterIndex = namespacePrefix.IndexOf(':');
				if (delimiterIndex >= 0)
				{
					namespacePrefix = namespacePrefix.Substring(0, delimiterIndex);
				}
			}

			// Without a prefix, the key may hold the namespace itself.
			else if (!string.IsNullOrEmpty(input))
			{
				var delimiterIndex = input.IndexOf(':');
				if (delimiterIndex >= 0)
				{
					namespacePrefix = input.Substring(0, delimiterIndex);
					input = input.Substring(delimiterIndex + 1, input.Length - (delimiterIndex + 1));
				}
			}

			// Both parts empty is rejected; an empty key with a namespace prefix is allowed and
			// gives the namespace root.
			if (string.IsNullOrEmpty(namespacePrefix) && string.IsNullOrEmpty(input))
			{
				throw new ArgumentNullException("input", "The input string to Primary Key must not be null.");
			}

			if (string.IsNullOrEmpty(namespacePrefix))
			{
				namespacePrefix = "Sim";
			}

			if (!Enum.TryParse(namespacePrefix, out this.keyNamespace))
			{
				throw new ArgumentException("Primary key {0} needs to be one of {1}.".FormatWith(
					namespacePrefix,
					Enum.GetNames(typeof(KeyNamespace)).ToReadableString()));
			}

			// Null input with a valid prefix becomes an empty key and not an error.
			this.originalKey = input ?? string.Empty;
			if (string.IsNullOrEmpty(this.originalKey))
			{
				this.originalLevels = Array.Empty<string>();
			}
			else
			{
				this.originalLevels =
					(from level in this.originalKey.Split(PrimaryKey.PrimaryKeyDelimiterChar)
					 select level).ToArray();
				this.InternOriginalLevels();
				if (this.originalLevels.Any(string.IsNullOrWhiteSpace))
				{
					throw new ArgumentException("Each level of the primary key {0} needs to have data.".FormatWith(this.originalKey));
				}
			}
		}

		/// <summary>
		/// Construct a PrimaryKey using strings for each level of the key.
		/// The key may be split into several strings. For example, SimSpace and Library calculations have
		/// a namespace and several levels. The disparate parts may be joined together with the following method.
		/// </summary>
		/// <param name="keyNamespace">Used to query a value in a namespace.</param>
		/// <param name="tokens">Each level of the key..</param>
		public PrimaryKey(
			KeyNamespace keyNamespace,
			params string[] tokens)
		{
			// Null or empty tokens join to empty parts; the level check below then rejects them
			// unless the joined key is empty.
			string joinedTokens = string.Join(PrimaryKey.PrimaryKeyDelimiterString, tokens);
			// Colons are refused except where the joined key begins with "Uom:", which is matched
			// ignoring case.
			if (joinedTokens.Contains(PrimaryKey.NamespaceDelimiter) &&
				!joinedTokens.StartsWith("Uom:", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The primary key {0} may not have a namespace prefix in this constructor".FormatWith(joinedTokens));
			}

			this.keyNamespace = keyNamespace;
			this.originalKey = joinedTokens;

			if (joinedTokens.Length == 0)
			{
				this.originalLevels = Array.Empty<string>();
			}
			else
			{
				this.originalLevels =
					(from level in this.originalKey.Split(PrimaryKey.PrimaryKeyDelimiterChar)
					 select level).ToArray();
				this.InternOriginalLevels();
				if (this.originalLevels.Any(string.IsNullOrWhiteSpace))
				{
					throw new ArgumentException("Each level of the simulation {0} needs to have data.".FormatWith(this.originalKey));
				}
			}
		}

		/// <summary>
		/// Construct a child PrimaryKey using its existing parent key and suffix.
		/// For example, if parent was Sim:Plant1 and suffix was Mixer1, then the child key
		/// will be Sim:Plant1.Mixer1
		/// </summary>
		/// <param name="parent">An existing key.</param>
		/// <param name="suffix">The child suffix that is / will be added to the parent key..</param>
		public PrimaryKey(PrimaryKey parent, string suffix)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent", "The parent key for this Primary Key must not be null.");
			}

			if (suffix == null)
			{
				throw new ArgumentNullException("suffix", "The input suffix string to this Primary Key must not be null or empty.");
			}

			// A colon in the suffix is refused unless the suffix starts with "Uom:" or the sigma
			// character.
			if (suffix.Contains(PrimaryKey.NamespaceDelimiter) &&
				!suffix.StartsWith("Uom:", StringComparison.OrdinalIgnoreCase) &&
				!suffix.StartsWith("σ", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The primary key {0} may not have a namespace prefix in this constructor {1}".FormatWith(
					suffix, parent.originalKey));
			}

			if (suffix.Length > 0 && suffix[0] == PrimaryKey.PrimaryKeyDelimiterChar)
			{
				throw new ArgumentException("The primary key suffex {0} may not start with a delimiter for this constructor {1}".FormatWith(
					suffix, parent.originalKey));
			}

			this.keyNamespace = parent.keyNamespace;
			// A root parent gives the suffix alone, so no leading dot is added.
			this.originalKey = parent.originalLevels.Length == 0 ?
				suffix : parent.originalKey + PrimaryKey.PrimaryKeyDelimiterChar + suffix;
			this.originalLevels =
				(from level in this.originalKey.Split(PrimaryKey.PrimaryKeyDelimiterChar)
				 select level).ToArray();
			this.InternOriginalLevels();
			// An empty suffix on a non-root parent leaves a trailing empty level, which this check
			// rejects.
			if (this.originalLevels.Any(string.IsNullOrWhiteSpace))
			{
				throw new ArgumentException("Each level of the simulation {0} needs to have data.".FormatWith(this.originalKey));
			}
		}

		/// <summary>
		/// Only the first level is interned, because top-level names repeat across many keys.
		/// </summary>
		private void InternOriginalLevels()
		{
			if (this.originalLevels.Length > 0)
			{
				this.originalLevels[0] = string.Intern(this.originalLevels[0]);
			}
		}

		#region Enumerations
		/// <summary>
		/// This enumeration allows calculations or other special features
		/// to query values from either the Simulation or from the Library.
		/// </summary>
		public enum KeyNamespace
		{
			/// <summary>
			/// A filter like Sim:Filter:MyTemplate will apply a template named "MyTemplate".
			/// The parameters of the template are used to help filter other
			/// objections such as summary logs.
			/// </summary>
			Filter = 0,

			/// <summary>
			/// A "library" namespace that is not associated
			/// with any particular simulation.
			/// </summary>
			Lib,

			/// <summary>
			/// A "security" namespace that is not associated
			/// with any particular simulation.
			/// </summary>
			Role,

			/// <summary>
			/// A primary key in a "simulation" namespace.
			/// May be lowercase "sim".
			/// </summary>
			Sim,

			/// <summary>
			/// A "Unit of Measure" namespace that is not associated
			/// with any particular simulation.
			/// </summary>
			Uom,

			/// <summary>
			/// A "Component" namespace that contains the registered components.
			/// </summary>
			Comp,
			Simulation = Sim
		}
		#endregion

		public bool InLibraryNamespace
		{
			get { return this.keyNamespace == KeyNamespace.Lib; }
		}

		public bool InSimulationNamespace
		{
			get { return this.keyNamespace == KeyNamespace.Sim; }
		}

		public bool InUnitOfMeasureNamespace
		{
			get { return this.keyNamespace == KeyNamespace.Uom; }
		}

		/// <summary>
		/// Returns one the following values followed by a colon.
		/// Uom:, Sim:, Lib:, Role:, Filter:, Comp:
		/// </summary>
		public string Namespace
		{
			get
			{
				switch (this.keyNamespace)
				{
					case KeyNamespace.Filter: return "Filter:";
					case KeyNamespace.Lib: return "Lib:";
					case KeyNamespace.Role: return "Role:";
					case KeyNamespace.Sim: return "Sim:";
					case KeyNamespace.Uom: return "Uom:";
					case KeyNamespace.Comp: return "Comp:";
					// Reached only if keyNamespace holds a value outside the declared members.
					default: throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Returns the namespace followed by the original key.
		/// May be lowercase.
		/// </summary>
		public string FullName
		{
			get
			{
				// Formats the enum name and a colon, so an empty key gives for example "Sim:".
				return "{0}:{1}".FormatWith(keyNamespace, this.originalKey);
			}
		}

		/// <summary>
		/// Returns the first token in a key.
		/// May be lowercase.
		/// </summary>
		public string FirstName
		{
			get
			{
				if (this.originalLevels.Length == 0)
				{
					return string.Empty;
				}
				else
				{
					return this.originalLevels[0];
				}
			}
		}

		/// <summary>
		/// The last token in a key.
		/// May be lowercase.
		/// </summary>
		public string Name
		{
			get
			{
				if (this.originalLevels.Length == 0)
				{
					// A root key has no levels, so its name is the namespace text with its colon.
					return this.Namespace;
				}
				else
				{
					return this.originalLevels[this.originalLevels.Length - 1];
				}
			}
		}

		/// <summary>
		/// Returns the original PrimaryKey string, which may be lowercase.
		/// If the key's string value was "Sim:Model1.Plant1.PID1", the returned value is "Model1.Plant1.PID1".
		/// </summary>
		public string OriginalKey
		{
			get
			{
				return this.originalKey;
			}
		}

		/// <summary>
		/// Returns the tokens of the PrimaryKey, which may be lowercase.
		/// If the keys string value was "Sim:Model1.Plant1.PID1", the returned value is [Model1, Plant1, PID1].
		/// </summary>
		public IReadOnlyList<string> OriginalLevels
		{
			get
			{
				return this.originalLevels;
			}
		}

		/// <summary>
		/// Construct a joined key starting from a token located at a 0 based index.
		/// The tokens may be lowercase.
		/// </summary>
		/// <param name="startIndex">The 0 based index inside the key.</param>
		/// <returns>The joined key.</returns>
		public string GetPrimaryKeySuffix(int startIndex)
		{
			int len = this.originalLevels.Length;
			// A start index equal to the level count falls through to Skip and yields an empty
			// string, not the last level.
			if (startIndex > len)
			{
				return string.Empty;
			}

			IEnumerable<string> namesAfterIndex = this.originalLevels.Skip(startIndex);
			return string.Join(PrimaryKey.PrimaryKeyDelimiterString, namesAfterIndex);
		}

		/// <summary>
		/// Construct a joined key starting from a token located at a 0 based index.
		/// If the index equals the number of tokens, the last token is returned.
		/// The tokens may be lowercase.
		/// </summary>
		/// <param name="startIndex">The 0 based index inside the key.</param>
		/// <returns>The joined key.</returns>
		public string GetOriginalPrimaryKeySuffix(int startIndex)
		{
			int len = this.originalLevels.Length;
			if (startIndex > len)
			{
				return string.Empty;
			}

			// For example with levels [A, B, C], index 3 gives "C" and index 4 gives an empty
			// string.
			IEnumerable<string> namesAfterIndex = startIndex.Equals(len)
				? this.originalLevels.Skip(startIndex - 1)
				: this.originalLevels.Skip(startIndex);
			return string.Join(PrimaryKey.PrimaryKeyDelimiterString, namesAfterIndex);
		}

		/// <summary>
		/// Given the input primary key, return the relative suffix with respect to this key.
		/// If this key was "Sim:Plant1.Mixer2.State" and the parent argument was "Sim:Plant1", then the
		/// output would be "Mixer2.State".
		/// The string returned may be lowercase.
		/// </summary>
		/// <param name="parent">A parent key.</param>
		/// <returns>The relative path.</returns>
		public string GetRelativePath(PrimaryKey parent)
		{
			// IsParent calls on parent without a null check, so a null parent throws before this
			// message is built.
			if (!this.IsParent(parent))
			{
				throw new ArgumentException("The parent key {0} is not the parent of this primary key {1}".FormatWith(parent, this.FullName));
			}
			// For a non-root parent, the extra one skips the dot after the parent part; IsParent has
			// already ensured that dot is present.
			return parent.originalLevels.Length == 0 ?
				this.originalKey : this.originalKey.Substring(parent.originalKey.Length + 1);
		}

		/// <summary>
		/// Returns whether the input key matches or is the parent key of this active key. The input key may be lowercase.
		/// </summary>
		/// <param name="parent">The parent key.</param>
		/// <returns>Whether the parent matches this key.</returns>
		public bool IsMatchOrParent(PrimaryKey parent)
		{
			return parent.keyNamespace == this.keyNamespace &&
				(parent.originalLevels.Length == 0 ||
				 this.originalKey.Equals(parent.originalKey, StringComparison.OrdinalIgnoreCase) ||
				 this.originalKey.StartsWith(parent.originalKey + PrimaryKey.PrimaryKeyDelimiterChar, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns whether the input key is the parent key of this active key. The input key may be lowercase.
		/// </summary>
		/// <param name="parent">The parent key.</param>
		/// <returns>Whether the parent matches this key.</returns>
		public bool IsParent(PrimaryKey parent)
		{
			return parent.keyNamespace == this.keyNamespace &&
				(parent.originalLevels.Length == 0 ||
				 this.originalKey.StartsWith(parent.originalKey + PrimaryKey.PrimaryKeyDelimiterChar, StringComparison.OrdinalIgnoreCase)) &&
				this.originalKey.Length > parent.originalKey.Length;
		}

		/// <summary>
		/// Returns the full name of the key. If the key's string value
		/// was "Sim:Model1.Plant1.PID1", this method returns "Sim:Model1.Plant1.PID1".
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.FullName;
		}

		public override bool Equals(object obj)
		{
			PrimaryKey key = obj as PrimaryKey;
			if (key == null)
			{
				return false;
			}

			return this.Equals(key);
		}

		/// <summary>
		/// The input PrimaryKey may be in lowercase. The namespaces are compared and
		/// the original keys are compared without regard to case.
		/// </summary>
		/// <param name="that"></param>
		/// <returns></returns>
		public bool Equals(PrimaryKey that)
		{
			if (that == null)
			{
				return false;
			}

			// The namespace must match exactly, while key text is compared ignoring case, matching
			// GetHashCode.
			return this.Namespace == that.Namespace && this.originalKey.Equals(that.originalKey, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			// The key hash ignores case so keys equal under Equals hash alike.
			return this.Namespace.GetHashCode() + StringComparer.OrdinalIgnoreCase.GetHashCode(this.OriginalKey);
		}

		/// <summary>
		/// Returns whether the input work matches the subtree of the active key.
		/// For example, the input work with a key "Sim:Model1.PID1" would match the active key "Model1".
		/// </summary>
		/// <param name="work"></param>
		/// <returns></returns>
		public bool SubtreeMatchMessage(Messages.UnitOfWorkMsg work)
		{
			// The key itself or a key below it; a sibling that only shares leading text does not match.
			return work != null &&
				this.Namespace == work.Namespace &&
				work.NameKey.StartsWith(this.originalKey, StringComparison.OrdinalIgnoreCase) &&
				(work.NameKey.Length == this.originalKey.Length || this.originalKey.Length == 0 || work.NameKey[this.originalKey.Length] == PrimaryKey.PrimaryKeyDelimiterChar);
		}

		/// <summary>
		/// Returns whether the input work is a child key of the active key.
		/// </summary>
		/// <param name="work"></param>
		/// <returns></returns>
		public bool ChildMatchMessage(Messages.UnitOfWorkMsg work)
		{
			return work != null &&
				this.Namespace == work.Namespace &&
				work.NameKey.Length > this.originalKey.Length &&
				work.NameKey.StartsWith(this.originalKey, StringComparison.OrdinalIgnoreCase) &&
				(this.originalKey.Length == 0 || work.NameKey[this.originalKey.Length] == PrimaryKey.PrimaryKeyDelimiterChar);
		}

		/// <summary>
		/// Returns whether the input work is an exact match of the active key.
		/// </summary>
		/// <param name="work"></param>
		/// <returns></returns>
		public bool ExactMatchMessage(Messages.UnitOfWorkMsg work)
		{
			return work != null &&
				this.Namespace == work.Namespace &&
				this.originalKey.Equals(work.NameKey, StringComparison.OrdinalIgnoreCase);
		}
	}
}
