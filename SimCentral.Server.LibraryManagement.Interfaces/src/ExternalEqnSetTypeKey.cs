/*
 * Extends ExternalKey's dll and class identity with an ordered parameter array, so keys for one
 * class with different parameters are unequal.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System.Linq;

	using Ixvoto.Utilities;

	public class ExternalEqnSetTypeKey : ExternalKey
	{
		private readonly string[] parameters;

		public ExternalEqnSetTypeKey(string dllName, string className, string[] parameters)
			: base(dllName, className)
		{
			this.parameters = parameters;
		}

		public override bool Equals(object obj)
		{
			if (!base.Equals(obj))
			{
				return false;
			}

			var otherKey = obj as ExternalEqnSetTypeKey;
			if (otherKey == null)
			{
				return false;
			}

			// Two missing arrays count as equal and one missing array as unequal; otherwise
			// entries must match in order, so ["a","b"] differs from ["b","a"].
			if (this.parameters == null && otherKey.parameters == null)
			{
				return true;
			}

			if (this.parameters == null || otherKey.parameters == null)
			{
				return false;
			}

			if (this.parameters.SequenceEqual(otherKey.parameters))
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// XOR ignores order, which still agrees with Equals because equal sequences hash
			// alike; ["a","b"] and ["b","a"] share a hash but compare unequal.
			var hashCode = base.GetHashCode();

			if (this.parameters != null)
			{
				foreach (var param in this.parameters)
				{
					hashCode ^= param.GetHashCode();
				}
			}
			
			return hashCode;
		}

		public override string ToString()
		{
			// A null array prints as an empty list.
			return base.ToString() + StringUtilities.FormatWith("  params='{0}'", string.Join(", ", this.parameters ?? new string[0]));
		}
	}
}
