namespace TDMAccess
{
	/// <summary>
	/// Summary description for componentInfoCollection.
	/// </summary>
	public class LibDatabankInfo
	{
		public string strLibLocation;
		public string strDbankType;
		public string strDbankName;
		public LibDatabankInfo() {}
	}

	/// <summary>
	/// Summary description for componentData.
	/// </summary>
	public class componentInfo
	{
		public string componentName;
		public string[] aliasName;
		public string formula;
		public componentInfo() {}
	}	

	/// <summary>
	/// Inherits the library location, type and name, so one object carries both the databank
	/// identity and its components.
	/// </summary>
	public class componentInfoCollection : LibDatabankInfo
	{
		public componentInfo[] compInfo;
		public componentInfoCollection() {}
	}

	
}
