namespace TDMAccess
{
	/// <summary>
	/// Summary description for HeatFormn.
	/// </summary>
	public class HeatFormnCompData:PureComponentData
	{

		private double GibbsFormation;
		
		private double EnthFormn;

		private double EnthCombn;

		private double HeatFusion;

		private double HeatVapzn;

		/// <summary>
		/// These values are positions in the pure-component property array. They are not
		/// contiguous.
		/// </summary>
		public enum HeatFormnIndex
		{
			GFORMATION = 23, HFORMATION = 24, HCOMBUST = 45, HFUSIONNMP = 46, HVAPNBP =47
		}

		public HeatFormnCompData()
		{			
		}
		
		/// <summary>
		/// Given an Instance of PureComponentData, this constructor will
		/// populate the attributes of the extending class HeatFormnCompData 
		/// with those of the BasicAttributes of the base class
		/// </summary>
		/// <param name="pureDat">Base Class Instance of the Derived CLass</param>
		public HeatFormnCompData(PureComponentData pureDat)
		{
			//Copies the properties from the Base Class to the The Derived Class
			this.CompName = pureDat.CompName;
			// Only the name and id are copied. The heat values start at zero.
			this.ZaldelinId = pureDat.ZaldelinId ;
		}

		public double GFORMATION
		{
			get{return GibbsFormation ;}
			set{GibbsFormation =value;}
		}

		public double HFORMATION
		{
			get{return EnthFormn ;}
			set{EnthFormn = value;}
		}

		public double HCOMBUST
		{
			get{return EnthCombn ;}
			set{EnthCombn = value;}
		}

		public double HFUSIONNMP
		{
			get{return HeatFusion ;}
			set{HeatFusion = value;}
		}

		public double HVAPNBP
		{
			get{return HeatVapzn ;}
			set{HeatVapzn = value;}
		}

	}
}
