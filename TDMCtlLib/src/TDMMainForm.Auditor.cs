using System.Collections;

namespace TDMCtlLib
{
	public partial class TDMMainForm
	{
		/// <summary>
		/// Starts the auditor of a session the thermo GUI started: its context (the run mode) and
		/// the components it uses (MTComponent).
		/// </summary>
		public void initMTGAuditor(int context, ArrayList comps)
		{
			mtgCompAuditor = new MTGUICOMPS { CONTEXT = context, MTGUICOMPS = comps };
		}
	}
}
