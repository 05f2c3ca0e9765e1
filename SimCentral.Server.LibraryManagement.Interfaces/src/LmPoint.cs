namespace SimCentral.Server.LibraryManagement.Interfaces
{
	/// <summary>
	/// A point with X and Y co ordinates.
	/// </summary>
	public struct LmPoint
	{
		/// <summary>
		/// Gets or sets the X coordinate.
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// Gets or sets the Y coordinate.
		/// </summary>
		public double Y { get; set; }

		/// <summary>
		/// Evaluates if the specificed object and this instance are equal.
		/// </summary>
		/// <param name="obj">Object to compare with.</param>
		/// <returns>True if two objects are equal.</returns>
		public override bool Equals(object obj)
		{
			// Only a boxed LmPoint compares equal; any other type gives false.
			if (obj != null && obj is LmPoint)
			{
				LmPoint temp = (LmPoint)obj;
				// Exact double comparison, so values differing only in the last bit are unequal.
				return (this.X == temp.X) && (this.Y == temp.Y);
			}

			return false;
		}

		/// <summary>
		/// Returns a hash code.
		/// </summary>
		/// <returns>Hash code of this instance.</returns>
		public override int GetHashCode()
		{
			// Points with X and Y swapped share a hash; that only causes collisions.
			return this.X.GetHashCode() ^ this.Y.GetHashCode();
		}

		public static bool operator ==(LmPoint point1, LmPoint point2)
		{
			return point1.Equals(point2);
		}

		public static bool operator !=(LmPoint point1, LmPoint point2)
		{
			return !point1.Equals(point2);
		}
	}
}
