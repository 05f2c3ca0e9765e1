using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
	public partial class CurveType
	{
		/// <summary>
		/// Adds a child under its name and to the dictionary of its kind, as RemoveSimObject takes
		/// it out: dependent and parametric variables, curve sets and tables.
		/// </summary>
		public void AddSimObject(ISimObject simObject)
		{
			this.children.Add(simObject.Name, simObject);

			if (simObject is CurveTypeVariable variable)
			{
				if (variable.CurveVariableType == CurveVariableType.Dependent)
				{
					this.dependentVariablesDictionary.Add(variable.Name, variable);
				}
				else if (variable.CurveVariableType == CurveVariableType.Parametric)
				{
					this.parametricVariableDictionary.Add(variable.Name, variable);
				}
			}
			else if (simObject is CurveTypeCurveSet curveSet)
			{
				this.curveSetDictionary.Add(curveSet.Name, curveSet);
			}
			else if (simObject is CurveTypeTable table)
			{
				this.curveTables.Add(table.Name, table);
			}
		}
	}
}
