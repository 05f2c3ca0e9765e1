/*
 * Identifies an external type by dll name and class name; equality and hashing use only these two,
 * compared ordinally and case-sensitively, so ConfiguredSimObjName never affects lookups.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using Ixvoto.Utilities;
	using Ixvoto.Utilities.Utilities;

	public class ExternalKey
	{
		private readonly string dllName;

		private readonly string className;

		public ExternalKey(string dllName, string className)
		{
			// Both names are checked before they are stored; GetHashCode depends on them being
			// set.
			dllName.ThrowIfNullArgument("dllName", string.Empty);
			className.ThrowIfNullArgument("className", string.Empty);
			this.dllName = dllName;
			this.className = className;
		}

		public string ConfiguredSimObjName { get; set; }

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			var key = obj as ExternalKey;
			if (key != null && key.dllName == this.dllName && key.className == this.className)
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return this.dllName.GetHashCode() ^ this.className.GetHashCode();
		}

		public override string ToString()
		{
			return StringUtilities.FormatWith("dll='{0}'  class='{1}'", this.dllName, this.className);
		}

		public string ToStringWithoutParameters()
		{
			// The configured object name appears only when it is non-empty, and parameters are
			// always reported as not fetched.
			if (!string.IsNullOrEmpty(this.ConfiguredSimObjName))
			{
				return "Dll='" + this.dllName + "'  Class='" + this.className + "' ConfiguredSimObj='" + this.ConfiguredSimObjName + "' Params='Not Fetched'";
			}
			
			return "Dll='" + this.dllName + "'  Class='" + this.className + "' Params='Not Fetched'";
		}
	}
}
