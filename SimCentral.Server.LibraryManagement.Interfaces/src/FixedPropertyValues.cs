namespace SimCentral.Server.LibraryManagement.Interfaces
{
	/// <summary>
	/// A grid of values for one property, with a matching grid of status flags of the same shape.
	/// </summary>
	public class FixedPropertyValues
	{
		public FixedPropertyValues(int propertyIndex, double?[,] data, bool?[,] status)
		{
			this.PropertyIndex = propertyIndex;
			this.Data = data;
			this.Status = status;
		}

		public int PropertyIndex { get; }

		/// <summary>
		/// Gets a two dimensional array containing the data in this collection.
		/// </summary>
		public double?[,] Data { get; }

		public bool?[,] Status { get; }
	}
}
