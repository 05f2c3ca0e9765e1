namespace TDMAccess
{
	/// <summary>
	/// Summary description for FixedCompData.
	/// </summary>
	public class FixedCompData:PureComponentData
	{

		private double MolWt;
		
		private double MeltingPt;
		
		private double BoilingPt;
		
		private double SpGr;

		private double MolVol;


		/// <summary>
		/// These values are positions in the fixed-property array, not sequential values.
		/// </summary>
		public enum FixedPropIndex{
			MW = 0, NMP = 7, NBP = 8, SG60F = 9, MVOL25C = 10
		};
		
		
		public FixedCompData()
		{			
		}
		
		/// <summary>
		/// Given an Instance of PureComponentData, this constructor will
		/// populate the attributes of the extending class FixedCompData 
		/// with those of the BasicAttributes of the base class
		/// </summary>
		/// <param name="pureDat">Base Class Instance of the Derived CLass</param>
		public FixedCompData(PureComponentData pureDat)
		{
			//Copies the properties from the Base Class to the The Derived Class
			this.CompName = pureDat.CompName;
			// Only the name and id are copied from the base data. The fixed property values start
			// at zero.
			this.ZaldelinId = pureDat.ZaldelinId ;
		}
		public double MW
		{
			get{return MolWt ;}
			set{MolWt = value;}
		}

		public double NMP
		{
			get{return MeltingPt ;}
			set{MeltingPt = value;}
		}

		public double NBP
		{
			get{return BoilingPt ;}
			set{BoilingPt = value ;}
		}

		public double SG60F
		{
			get{return SpGr ;}
			set{SpGr = value ;}
		}

		public double MVOL25C
		{
			get{return MolVol;}
			set{MolVol = value;}	
		}

	}
}
