using System;
using System.Collections;
using System.Linq;

namespace TDMAccess
{
	/// <summary>The components of a regression case, in the case's order.</summary>
	public class RegressComponents
	{
		private RegressComponent[] components = new RegressComponent[0];

		public RegressComponents() { }

		public RegressComponents(int caseId, string caseName, RegressComponent[] comps)
		{
			CaseId = caseId;
			CaseNm = caseName;
			Components = comps;
		}

		public int CaseId { get; set; }
		public string CaseNm { get; set; }

		public RegressComponent[] Components
		{
			get { return components; }
			set { components = value ?? new RegressComponent[0]; }
		}

		/// <summary>Puts the components in the order of the aliases given.</summary>
		public void updateComponents(ArrayList aliases)
		{
			Components = aliases.Cast<object>().Select(a => components.FirstOrDefault(c => c.Alias == a.ToString())
				?? new RegressComponent("", a.ToString(), "")).ToArray();
		}

		public void addComponent(string name, string alias, string formula)
		{
			Components = components.Concat(new[] { new RegressComponent(name, alias, formula) }).ToArray();
		}

		public void removeComponent(string alias)
		{
			Components = components.Where(c => c.Alias != alias).ToArray();
		}

		public void removeAllComponents()
		{
			Components = null;
		}

		public string getCompName(string alias)
		{
			RegressComponent c = components.FirstOrDefault(x => x.Alias == alias);
			return c == null ? null : c.Name;
		}

		public override string ToString()
		{
			return CaseNm + ": " + string.Join(", ", components.Select(c => c.Alias));
		}
	}

	/// <summary>A default uncertainty of one data variable (value and basis, % or D).</summary>
	public class Uncertainity
	{
		public string Variable;
		public double Value;
		public string Basis;
	}

	/// <summary>
	/// The user's regression options (RGGlobalOptions.xml in the user's folder): the name
	/// stems of new cases, data sets, calculation options and scenarios, the units slate and
	/// the default uncertainties.
	/// </summary>
	public class RGGlobalOptions
	{
		public string CaseNm;
		public string DataSetNm;
		public string CalcOptNm;
		public string ScenarioNm;
		public string UOMSlate;
		public Uncertainity[] Defaultuncerts;
	}

	/// <summary>
	/// Asks the main window to switch to component-data mode on the databank type that a
	/// calculation option's results go to.
	/// </summary>
	public class ModeSwitchArgs : EventArgs
	{
		public ArrayList DatabankTypeList = new ArrayList();

		public ModeSwitchArgs(CalcOption option)
		{
			// As the target databank form takes it: pure-component and alpha results go to
			// PURECOMP and ALPHA banks, HMIX to HMIX, TBC models to NRTL, others to their model.
			if (option.RegClass.Equals("PROPERTY"))
				DatabankTypeList.Add("PURECOMP");
			else if (option.RegClass.Equals("ALPHA") || option.RegClass.Equals("HMIX"))
				DatabankTypeList.Add(option.RegClass);
			else
				DatabankTypeList.Add(option.ModelType.Equals("TBC") ? "NRTL" : option.ModelType);
		}
	}
}
