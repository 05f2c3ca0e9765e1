/*
 * Read-only view of one constant property: display name, per-entry values that may be null, status
 * flags, tooltips and whether it may be edited.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System.Collections.Generic;

	public class ConstantProperty : IThermoPropertyData
	{
		/// <summary>
		/// The lists are stored as given; nothing checks that they have the same length.
		/// </summary>
		public ConstantProperty(string fullName, IReadOnlyList<double?> data, IReadOnlyList<bool> status, IReadOnlyList<string> toolTip, bool isEditable)
		{
			this.IsEditable = isEditable;
			this.FullName = fullName;
			this.Data = data;
			this.Status = status;
			this.DataTooltip = toolTip;
		}

		public string FullName { get; }

		public IReadOnlyList<double?> Data { get; }

		public IReadOnlyList<bool> Status { get; }

		public IReadOnlyList<string> DataTooltip { get; }

		public bool IsEditable { get; }
	}
}
