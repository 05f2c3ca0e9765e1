using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
	/// <summary>
	/// The CurveType class
	/// </summary>
	public partial class CurveType : GraphicalContainer, ICurveType
	{
		private readonly LmSimObjectDictionary<ISimObject> children = new LmSimObjectDictionary<ISimObject>();
		private readonly LmSimObjectDictionary<ICurveTypeVariable> dependentVariablesDictionary = new LmSimObjectDictionary<ICurveTypeVariable>();
		private readonly LmSimObjectDictionary<ICurveTypeVariable> parametricVariableDictionary = new LmSimObjectDictionary<ICurveTypeVariable>();
		private readonly LmSimObjectDictionary<ICurveTypeCurveSet> curveSetDictionary = new LmSimObjectDictionary<ICurveTypeCurveSet>();
		private readonly LmSimObjectDictionary<ICurveTypeTable> curveTables = new LmSimObjectDictionary<ICurveTypeTable>();
		private readonly SimulationReferenceSupport simulationReferenceSupport = new SimulationReferenceSupport();

		/// <summary>
		/// Initializes a new instance of the CurveType class
		/// </summary>
		/// <param name="owner">The owner of this object.</param>
		/// <param name="name">Name of the new CurveType.</param>
		/// <param name="fromXml">If true, the new CurveType is being loaded from an Xml file.</param>
		public CurveType(ISimObject owner, string name, bool fromXml = false)
			: base(owner, name, ItemTypes.Curve)
		{
			// Curves loaded from XML get their variables and table from the file, so the defaults
			// are only created for new curves.
			if (!fromXml)
			{
				AddDefaultIndependentVariable();
				AddDefaultDependentVariable();
				AddDefaultTableForDefaultIndependentAndDependent();
			}
		}

		/// <summary>
		/// Constructor to be used in CopyFrom function.
		/// </summary>
		/// <param name="owner">Owner of this curve.</param>
		/// <param name="name">Curve type name.</param>
		/// <param name="source">The datum that to be copied from.</param>
		/// <exception cref="System.ArgumentNullException">@The source curveType can't be empty.;source</exception>
		public CurveType(ISimObject owner, string name, ICurveType source)
			: base(owner, name, source, ItemTypes.Curve)
		{
			if (source == null)
			{
				// This check runs after the base constructor has already received the source, so a
				// null there may fail first.
				throw new ArgumentNullException("source", @"The source curveType can't be empty");
			}

			Scaled = source.Scaled;
			// Copy child objects
			foreach (ISimObject simObject in GetSimObjectOrderable(source))
			{
				ISimObject newSimObject = simObject.CopyItem(this, simObject.Name);
				AddSimObject(newSimObject);
			}
		}

		/// <summary>
		/// Gets or sets the independent variable of this curve.
		/// </summary>
		public ICurveTypeVariable IndependentVariable { get; set; }

		/// <summary>
		/// Gets a dictionary of dependent curve variables.
		/// </summary>
		public ILmReadOnlySimObjectDictionary<ICurveTypeVariable> DependentVariablesDictionary { get { return this.dependentVariablesDictionary; } }

		/// <summary>
		/// Gets a dictionary of parametric curve variables.
		/// </summary>
		public ILmReadOnlySimObjectDictionary<ICurveTypeVariable> ParametricVariableDictionary { get { return this.parametricVariableDictionary; } }

		/// <summary>
		/// Gets a dictionary of curve sets.
		/// </summary>
		public ILmReadOnlySimObjectDictionary<ICurveTypeCurveSet> CurveSetDictionary { get { return this.curveSetDictionary; } }

		/// <summary>
		/// Gets a dictionary of curve tables.
		/// </summary>
		public ILmReadOnlySimObjectDictionary<ICurveTypeTable> CurveTables { get { return this.curveTables; } }

		/// <summary>
		/// Gets the children.
		/// </summary>
		public IEnumerable<ISimObject> Children { get { return this.children; } }

		/// <summary>
		/// Gets the number of dependent objects in the object.
		/// </summary>
		public int NumberOfDependents { get { return this.dependentVariablesDictionary.Count; } }

		/// <summary>
		/// Gets the number of parametric objects in the object.
		/// </summary>
		public int NumberOfParameters { get { return this.parametricVariableDictionary.Count; } }

		/// <summary>
		/// Gets or sets a value indicating whether the curve is scaled, or unscaled.
		/// </summary>
		public bool Scaled { get; set; }

		/// <summary>
		/// Creates a copy of a CurveType
		/// </summary>
		/// <param name="parent">ISimObject parent of the new CurveObject.</param>
		/// <param name="newName">name for the new object.</param>
		/// <returns>The newly created object.</returns>
		public override ISimObject CopyItem(ISimObject parent, string newName)
		{
			return new CurveType(parent, newName, this);
		}

		/// <summary>
		/// Applies a Visitor to this object.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public override void Accept(ISimObjectBaseVisitor visitor)
		{
			base.Accept(visitor);
			// The cast yields null for other visitor kinds, and the visit below would then throw.
			VisitCurveType((object)visitor as Visitors.ILmSimObjectVisitor);
		}

		/// <summary>
		/// Tries to find a named SimObject.
		/// </summary>
		/// <param name="name">Name of the SimObject to find.</param>
		/// <param name="simObject">Returned SimObject if found.</param>
		/// <returns>True if named SimObject is found, false otherwise.</returns>
		public bool TryGetSimObject(string name, out ISimObject simObject)
		{
			return this.children.TryGetSimObject(name, out simObject);
		}

		/// <summary>
		/// Gets a named SimObject.
		/// </summary>
		/// <param name="childName">Name of the child.</param>
		/// <returns>ISimObject requested.</returns>
		public override ISimObject GetChildByName(string childName)
		{
			ISimObject simObject;
			if (this.children.TryGetSimObject(childName, out simObject))
			{
				return simObject;
			}
			else
			{
				return base.GetChildByName(childName);
			}
		}

		/// <summary>
		/// Replaces the name of one of the SimObjects in this curve.
		/// </summary>
		/// <param name="oldName">Name that has been existing.</param>
		/// <param name="newName">Name that will replace the old one.</param>
		/// <returns>The renamed object.</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
		public ISimObject RenameChild(string oldName, string newName)
		{
			IsNullOrEmpty(oldName, newName);

			// A change of case only is treated as the same key, so the child can keep its
			// dictionary entry.
			bool renameOnly = newName.Equals(oldName, StringComparison.OrdinalIgnoreCase);
			ISimObject renamedObject = GetChildBySubmodelName(oldName);
			if (renamedObject == null)
			{
				throw new KeyNotFoundException();
			}

			// The new name must follow the model component naming rule
			RuleValidator.ValidateNameRule(DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance).GetModelComponentDeclarationNamingRule(), newName);

			// The new name must not clash with an existing child
			string typeName = renamedObject.ItemTypeString == "CurveTypeCurveSet" ? "CurveSet" : "Curve variable";
			// For a case-only rename this finds the child itself and throws, since the children
			// lookup matches the old name.
			CheckName(typeName, newName);

			if (renameOnly)
			{
				// new name is just the old name with different case.
				renamedObject.Name = newName;
			}
			else
			{
				// The object is removed under its old name and added back under the new one so
				// every dictionary is re-keyed.
				ISimObject oldSimObject = GetSimObject(oldName);
				RemoveSimObject(oldSimObject);
				renamedObject.Name = newName;
				AddSimObject(renamedObject);
			}

			return renamedObject;
		}

		/// <summary>
		/// Gets the SimObject with the specified unique name
		/// </summary>
		/// <param name="name">Simulation name of the SimObject to look for.</param>
		/// <returns>Found SimObject or null.</returns>
		public ISimObject GetSimObject(string name)
		{
			AssertUtilities.IsTrue(HaveSimObject(name));
			return this.children[name];
		}

		/// <summary>
		/// Checks if a children exists with the specified unique name
		/// </summary>
		/// <param name="name">Simulation name of the object to look for.</param>
		/// <returns>True or false.</returns>
		public bool HaveSimObject(string name)
		{
			AssertUtilities.IsNotNullOrEmpty(name, "");
			return this.children.Contains(name);
		}

		/// <summary>
		/// Removes a simObject.
		/// </summary>
		/// <param name="simObject"> SimObject to be removed.</param>
		public void RemoveSimObject(ISimObject simObject)
		{
			// Removal has to clear both the children and the typed dictionary; the variable and
			// set dictionaries are keyed by the same name.
			this.children.Remove(simObject.Name);
			PrimaryKeyDictionary.RemoveTree(simObject);

			CurveTypeVariable variable = simObject as CurveTypeVariable;
			if (variable != null)
			{
				if (variable.CurveVariableType == CurveVariableType.Dependent)
				{
					this.dependentVariablesDictionary.Remove(variable.Name);
				}
				else if (variable.CurveVariableType == CurveVariableType.Parametric)
				{
					this.parametricVariableDictionary.Remove(variable.Name);
				}
			}
			else if (simObject is CurveTypeCurveSet)
			{
				this.curveSetDictionary.Remove(simObject.Name);
			}
			else
			{
				CurveTypeTable table = simObject as CurveTypeTable;
				if (table != null)
				{
					this.curveTables.Remove(table.Name);
				}
			}
		}

		/// <summary>
		/// Add a new curve table with out a column for a curveSet
		/// </summary>
		/// <param name="curveVariable">The dependent variable for this table.</param>
		/// <returns>The new curve table.</returns>
		public ICurveTypeTable CreateAndAddCurveTable(ICurveTypeVariable curveVariable)
		{
			// The table name is derived from the object ids, so one table exists per independent
			// and dependent pair; asking again returns the existing table.
			string tableName = CurveTypeTable.GenerateTableName(IndependentVariable.ObjectId.ToString(CultureInfo.InvariantCulture), curveVariable.ObjectId.ToString(CultureInfo.InvariantCulture));

			ICurveTypeTable curveType;
			if (!curveTables.TryGetSimObject(tableName, out curveType))
			{
				curveType = new CurveTypeTable(this, tableName, curveVariable);
				AddSimObject(curveType);
			}
			return curveType;
		}

		/// <summary>
		/// Add a new curve table based on a dependent variable AND a curve set.
		/// </summary>
		/// <param name="curveVariable">The dependent variable for this table.</param>
		/// <param name="curveSet">The curve set to which this table applies.</param>
		/// <returns>The new curve table.</returns>
		public ICurveTypeTable CreateAndAddCurveTable(ICurveTypeVariable curveVariable, ICurveTypeCurveSet curveSet)
		{
			// A null curve set gives an empty id, which yields the table name for the pair without
			// a curve set.
			string curveSetId = string.Empty;
			if (curveSet != null)
			{
				curveSetId = curveSet.ObjectId.ToString(CultureInfo.InvariantCulture);
			}

			string tableName = CurveTypeTable.GenerateTableName(IndependentVariable.ObjectId.ToString(CultureInfo.InvariantCulture), curveVariable.ObjectId.ToString(CultureInfo.InvariantCulture), curveSetId);

			ICurveTypeTable curveType;
			if (!curveTables.TryGetSimObject(tableName, out curveType))
			{
				curveType = new CurveTypeTable(this, tableName, curveVariable, curveSet);
				AddSimObject(curveType);
			}
			return curveType;
		}

		/// <summary>
		/// Gets a value indicating whether compile error(s) occurred in the template.
		/// </summary>
		public override bool HasTemplateError { get { return this.children.Any(item => item.HasTemplateError); } }

		/// <summary>
		/// Adds a dependent curve variable.
		/// </summary>
		public ICurveTypeVariable AddDependentCurveVariable(string name)
		{
			// A null or empty name gets a generated one, such as "Var3" when "Var1" and "Var2" are
			// taken; a given name must not clash with any existing child.
			if (string.IsNullOrEmpty(name))
			{
				name = UniqueName("Var");
			}
			else
			{
				CheckName("Curve variable", name);
			}

			CurveTypeVariable newVariable = new CurveTypeVariable(this, name, CurveVariableType.Dependent);
			AddSimObject(newVariable);
			return newVariable;
		}

		/// <summary>
		/// Adds a parametric curve variable.
		/// </summary>
		public ICurveTypeVariable AddParametricCurveVariable(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = UniqueName("Var");
			}
			else
			{
				CheckName("Curve variable", name);
			}

			CurveTypeVariable newVariable = new CurveTypeVariable(this, name, CurveVariableType.Parametric);
			AddSimObject(newVariable);
			return newVariable;
		}

		/// <summary>
		/// Updates what each instance of this curve referenced to.
		/// </summary>
		public void UpdateNameReferencesForSimSpecificCurveType()
		{
			// Update what each instance referenced to
			this.UpdateReference(SimulationReferenceSupport.PropagationReason.UpdateCurve, SimulationReferenceSupport.PropagationTarget.Itself);
		}

		/// <summary>
		/// Adds a curve set.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ICurveTypeCurveSet AddCurveSet(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = UniqueName("Set");
			}
			else
			{
				CheckName("CurveSet", name);
			}

			CurveTypeCurveSet newVariable = new CurveTypeCurveSet(this, name);
			AddSimObject(newVariable);
			return newVariable;
		}

		/// <summary>
		/// Gets a unique name for a child of this CurevType.
		/// Both the children and the graphical objects are checked.
		/// </summary>
		public override string UniqueName(string root)
		{
			// Suffixes start at 1 and count up until a name is free among both children and
			// graphical objects, so "Set" gives "Set1", then "Set2".
			int suffix = 0;
			string simObjectName = null;
			do
			{
				suffix++;
				string tempName = StringUtilities.FormatWith("{0}{1}", root, suffix);
				if (!this.children.Contains(tempName) && !GraphicalObjectsDictionary.ContainsKey(tempName))
				{
					simObjectName = tempName;
				}
			}
			while (simObjectName == null);
			return simObjectName;
		}

		/// <summary>
		/// Returns the List of Children in the order in which the children should appear in xml generation
		/// </summary>
		/// <param name="source"> original curve type </param>
		/// <returns> the IEnmerable of Children </returns>
		private static IEnumerable<ISimObject> GetSimObjectOrderable(ICurveType source)
		{
			// Xml deserialization has a required array order for certain children. 
			List<ISimObject> notCurveTableChildren = new List<ISimObject>();
			List<ISimObject> curveTableChildren = new List<ISimObject>();
			foreach (ISimObject child in source.Children)
			{
				if (child.ItemType == ItemTypes.CurveTable)
				{
					curveTableChildren.Add(child);
				}
				else
				{
					notCurveTableChildren.Add(child);
				}
			}
			// Union also drops duplicates, but the two lists never share a child, so only the
			// order matters: tables come last.
			return notCurveTableChildren.Union(curveTableChildren);
		}

		/// <summary>
		/// Check if one of the parameters is null.
		/// </summary>
		/// <param name="oldName">String name of the old variable.</param>
		/// <param name="newName">New name to be assigned to the named variable.</param>
		private static void IsNullOrEmpty(string oldName, string newName)
		{
			if (string.IsNullOrEmpty(oldName))
			{
				throw new ArgumentNullException("oldName", "RenameChild: oldName is null");
			}

			if (string.IsNullOrEmpty(newName))
			{
				throw new ArgumentNullException("newName", "RenameChild: newName is null");
			}
		}

		/// <summary>
		/// Adds the default independent variable.
		/// </summary>
		private void AddDefaultIndependentVariable()
		{
			// The default names "Var1" and "Var2" match what UniqueName("Var") would generate
			// first, so later generated names continue from "Var3".
			CurveTypeVariable independentVariable = new CurveTypeVariable(this, "Var1", CurveVariableType.Independent)
			{
				DataType = string.Empty,
				Description = string.Empty
			};
			AddSimObject(independentVariable);
		}

		/// <summary>
		/// Adds the default dependent variable.
		/// </summary>
		private void AddDefaultDependentVariable()
		{
			CurveTypeVariable dependentVariable = new CurveTypeVariable(this, "Var2", CurveVariableType.Dependent)
			{
				DataType = string.Empty,
				Description = string.Empty,
				InterpolationType = InterpolationType.Linear
			};
			AddSimObject(dependentVariable);
		}

		/// <summary>
		/// Creates a table for the default dependent and independent variables for the given curve
		/// </summary>
		private void AddDefaultTableForDefaultIndependentAndDependent()
		{
			// When a curve is created then there is a default Table.
			CreateAndAddCurveTable(this.dependentVariablesDictionary.First(), null);
		}

		/// <summary>
		/// Updates the SimObject's SequenceId.
		/// </summary>
		private void UpdateSimObjectSequenceId(ISimObject simObject)
		{
			// Only a zero id is replaced; it becomes one more than the largest among the children,
			// so ids 1, 4 give 5.
			if (simObject.SequenceId == 0)
			{
				int sequenceId = this.children.Count > 0 ? this.children.Max(comp => comp.SequenceId) : 0;
				simObject.SequenceId = sequenceId + 1;
			}
		}

		/// <summary>
		/// Throws if a child with the specified name already exists.
		/// </summary>
		/// <param name="typeName">The type name used in the message.</param>
		/// <param name="name">The name.</param>
		private void CheckName(string typeName, string name)
		{
			ISimObject duplicateName;
			if (this.children.TryGetSimObject(name, out duplicateName))
			{
				// The message names the clashing child's item type, which may differ from the type
				// being added.
				throw new ArgumentException(StringUtilities.FormatWith("{0}({1}) has the same name as an existing {2} in Curve {3}", typeName, name, duplicateName.ItemType, Name), "name");
			}
		}

		/// <summary>
		/// Applies a Visitor to this object.
		/// </summary>
		/// <param name="visitor"></param>
		private void VisitCurveType(Visitors.ILmSimObjectVisitor visitor)
		{
			visitor.VisitCurveType(this);
		}

		/// <summary>
		/// Record who are referencing this item.
		/// </summary>
		public void AddReferencedBy(long simId, long modelInstanceId, short index)
		{
			this.simulationReferenceSupport.AddReferencedBy(simId, modelInstanceId, index);
		}

		/// <summary>
		/// Called as a signal that objects refering to this one should no longer point to it
		/// </summary>
		public void RemoveReferencedBy(long simId, long modelInstanceId, short index)
		{
			this.simulationReferenceSupport.RemoveReferencedBy(simId, modelInstanceId, index);
		}

		/// <summary>
		/// Update what each instance referenced to
		/// </summary>
		public void UpdateReference(SimulationReferenceSupport.PropagationReason reason, SimulationReferenceSupport.PropagationTarget targetType, long objectId = -1)
		{
			this.simulationReferenceSupport.UpdateReference(reason, targetType, objectId);
		}

		string IGraphicalContainer.ErrorHistory { get { return base.ErrorHistory; } }
		void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
		{
			base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
		}

		void IGraphicalContainer.AddErrorMessage(string message)
		{
			base.AddErrorMessage(message);
		}

		bool IGraphicalContainer.StopIntegratingTopObject()
		{
			return base.StopIntegratingTopObject();
		}

		T IGraphicalContainer.GetDescendent<T>(string path)
		{
			return base.GetDescendent<T>(path);
		}

	}
}
