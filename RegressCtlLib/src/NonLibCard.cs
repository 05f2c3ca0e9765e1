namespace RegressCtlLib
{
	/// <summary>
	/// Values for one component card; every public field not in the skip list is written as an XML
	/// property under its field name.
	/// </summary>
	public class NonLibCard
	{
		/// <summary>
		/// id, name, formula and casNum are not written as properties; id and name go into the id
		/// element instead.
		/// </summary>
		public string id;//ID
		public string name;//NAME
		public string formula;//FORMULA
		public string casNum;//CASNO
		public string MW;//MW
		public string SG60F;//SG60F 
		public string NBP;//NBP
		public string ACENTRIC;//ACENTRIC
		public string TC; //TC
		public string PC;//PC
		public string VC;//VC
		public string ZC;//ZC
		public string DIPOLE;//DIPOLE
		public string RADIUS;//RADIUS
		public string SOLUPARA;//SOLUPARA
		public string MVOL25C;//MVOL25C
		public string NMP;//NMP
		public string PTP;//PTP
		public string TTP;//TTP
		public string GHV;//GHV
		public string LHV;//LHV
		public string CNUM;//CNUM
		public string ZNUM;//ZNUM
		public string HFORMATION;//HFORMATION
		public string GFORMATION;//GFORMATION
		public string HFUSIONNMP;//HFUSIONNMP
		public string VDWA;//VDWA
		public string VDWV;//VDWV
		public string HCOMBUST;//HCOMBUST
		public string HVAPNBP;//HVAPNBP
		public string RACKETT;//RACKETT
		public NonLibCard()
		{
		}
	}
}
