using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SolutionEngine.SolutionEngine {
	/// <summary>Ordered collection of ISolnEquation implementations.</summary>
	public class SolnEquations : ISolnEquations, IList<ISolnEquation> {
		/// <summary>List of equations in the object.</summary>
		readonly List<ISolnEquation> equations;
		/// <summary>
		/// Structure-error equations get this index so they can't be taken for a real position or
		/// for -1, which marks the y equation from the x's and udvs.
		/// </summary>
		private const int IndexIndicateStructureErrorEquation = -5;//This can be anything but -1, because -1 is used to indicate the y equation from the x's and udvs

		#region  constructors
		/// <summary>Default constructor.</summary>
		public SolnEquations() {
			equations = new List<ISolnEquation>();
		}

		/// <summary>Constructor providing list capacity.</summary>
		/// <param name="capacity">Initial capacity of the equations list.</param>
		public SolnEquations(int capacity) {
			equations = new List<ISolnEquation>(capacity);
		}

		/// <summary>Constructor with IEnumerable&lt;ISolnEquation&gt;.</summary>
		/// <param name="solnEqnList">An IEnumerable containing the equations.</param>
		public SolnEquations(IEnumerable<ISolnEquation> solnEqnList) {
			// A caller's List is kept as is, not copied, so later changes to that list show up
			// here and the reverse.
			equations = solnEqnList as List<ISolnEquation> ?? solnEqnList.ToList();
		}
		#endregion

		/// <summary>Add a collection of equations to the caller. Note, one call for the entire collection for performance.</summary>
		/// <param name="solnEqnList">The collection of equations to add.</param>
		public void AddRange(IList<ISolnEquation> solnEqnList) {
			// A null or empty list is a no-op rather than an error.
			if (solnEqnList.IsNullOrEmpty()) {
				return;
			}
			equations.AddRange(solnEqnList);
		}

		#region IEnumerable<ISolnEquation> members
		/// <summary>Gets the IEnumerator for this class.</summary>
		/// <returns>An IEnumerator&lt;ISolnEquation&gt;.</returns>
		public IEnumerator<ISolnEquation> GetEnumerator() {
			return equations.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region ICollection<ISolnEquation> members		

		/// <summary>Add an equation to this collection. Find the parent name from the equationName and add it as the parent name.</summary>
		/// <param name="equationName">Equation name (LHS of equation). E.g. "a.b.c.Output".</param>
		/// <param name="equationFormula">Equation formula (RHS of equation). E.g. "x+y".</param>
		public void Add(string equationName, string equationFormula) {
			string parentName = null;
			// LastIndexOf keeps every dot but the last in the parent, e.g. "a.b.c.Output" gives
			// "a.b.c"; a name with no dot leaves the parent null.
			int lastDotIx = equationName.LastIndexOf('.');
			if (lastDotIx >= 0) {//From "a.b.c.Output" get "a.b.c"
				parentName = equationName.Substring(0, lastDotIx);
			}
			equations.Add(new SolnEquation(parentName, equationName, equationFormula, false));
		}

		/// <summary>Add an ISolnEquation to the collection.</summary>
		/// <param name="item">The ISolnEquation to add.</param>
		public void Add(ISolnEquation item) {
			equations.Add(item);
		}

		/// <summary>Clears the collection.</summary>
		public void Clear() {
			equations.Clear();
		}

		/// <summary>Indicates whether the collection contains an equation.</summary>
		/// <param name="item">The item to find in the collection.</param>
		/// <returns>True if the collection contains the equation.</returns>
		public bool Contains(ISolnEquation item) {
			return equations.Contains(item);
		}

		/// <summary>Copies the collection of equations to an array.</summary>
		/// <param name="array">The destination array.</param>
		/// <param name="arrayIndex">The array index at which copying starts.</param>
		public void CopyTo(ISolnEquation[] array, int arrayIndex) {
			equations.CopyTo(array, arrayIndex);
		}

		/// <summary>Removes an equation from the collection.</summary>
		/// <param name="item">The item to remove from the collection.</param>
		/// <returns>True if the item is successfully removed.</returns>
		public bool Remove(ISolnEquation item) {
			return equations.Remove(item);
		}

		/// <summary>The number of equations in the collection.</summary>
		public int Count => equations.Count;

		/// <summary>True if this collection is read only.</summary>
		public bool IsReadOnly => false;
		#endregion

		/// <summary>Check that all equation have the same parent.</summary>
		/// <returns>True if the equations all have the same parent.</returns>
		public bool AllHaveSameParent() {
			// An empty collection counts as all sharing one parent.
			if (equations.Count == 0) {
				return true;
			}

			var firstEquationParent = equations[0].ParentEquationSet;
			// Parents are compared by reference, and a null parent matches only other null
			// parents.
			return equations.All(eqn => eqn.ParentEquationSet == firstEquationParent);
		}

		/// <summary>Prepares the equations to be sent into Flattening by clearing out all the variable information.</summary>
		public void PreFlatten() {
			foreach (var equation in equations) {
				// The status is cleared before the parent's indexes are reset, so each equation
				// starts flattening with no error.
				equation.SetSolvedStatus(ErrorType.NoError, string.Empty);
				if (equation.ParentEquationSet != null) {//If parent is a SEM, then reset known and fixed var indexes			
					// Equations without a parent are skipped, and a parent shared by several
					// equations is reset once per equation.
					equation.ParentEquationSet.ResetKnownAndFixedVarIndexes();
				}
			}
		}

		/// <summary>Get list of equation names from the equation collection.</summary>
		/// <returns>A list of equation names in the equation collection.</returns>
		public List<string> EquationNames() {
			return this.Select(e => e.Name).ToList();
		}

		/// <summary>Get list of equation formulas from the equation collection.</summary>
		/// <returns>A list of equation formulas in the equation collection.</returns>
		public List<string> EquationFomulas() {
			return this.Select(e => e.Formula).ToList();
		}

		#region IList<ISolnEquation> Members
		/// <summary>Find the index of an item in the equations collection.</summary>
		/// <param name="item">The item in the equation to find in the collection.</param>
		/// <returns>An integer representing the index if found, otherwise an integer indicating not found.</returns>
		public int IndexOf(ISolnEquation item) {
			return equations.IndexOf(item);
		}

		/// <summary>Inserts an equation at the specified index.</summary>
		/// <param name="index">The index in the equations collection at which to Insert the equation.</param>
		/// <param name="item">The item to Insert.</param>
		public void Insert(int index, ISolnEquation item) {
			equations.Insert(index, item);
		}

		/// <summary>Removes an item from the equations collection.</summary>
		/// <param name="index">The index of the item in the equations collection.</param>
		public void RemoveAt(int index) {
			equations.RemoveAt(index);
		}

		/// <summary>Gets the item in the equations collection at the specified index.</summary>
		/// <param name="index">The index of the item in the equations collection.</param>
		/// <returns>The item at the specified index.</returns>
		public ISolnEquation this[int index] {
			get => equations[index];
			set => equations[index] = value;
		}
		#endregion

		/// <summary>Compose a string information about the equations (key information)</summary>
		/// <returns>A string containing information about the equations.. e.g. this.x1 + this.x2 = this.y.</returns>
		public string ToStringSummary() {
			var instanceWrapper = PooledStringBuilder.GetInstance();
			var builder = instanceWrapper.Builder;

			foreach (var eqn in this) {
				builder.AppendLine(eqn.ToString());
			}

			// ToStringAndFree returns the pooled builder, so the builder must not be used after
			// this call.
			return instanceWrapper.ToStringAndFree();
		}

		/// <summary>Formats the equations as a sorted CSV table, with alphabetically sorted rows.</summary>
		/// <param name="title">An optional title to display.</param>
		/// <returns>The title followed by one "name, formula" line per equation.</returns>
		public string ToSortedCsvTable(string title = "Equations") {
			var tableLayout = PooledStringBuilder.GetInstance();
			var stringBuilder = tableLayout.Builder;

			stringBuilder.AppendLine(title);
			// OrderBy is stable, so equations with equal names keep their list order.
			foreach (var equation in this.OrderBy(e => e.Name)) {
				// Names and formulas are not quoted, so a comma inside either adds an extra
				// column.
				stringBuilder.AppendLine("{0}, {1}".FormatWith(equation.Name, equation.Formula));
			}

			return tableLayout.ToStringAndFree();
		}

		/// <summary>Splits this class into equations with and without structural errors.</summary> 
		/// <param name="equationsWithStructuralErrors">Receives the equations that have structural errors.</param>
		/// <returns>ISolnEquations without structural errors.</returns>
		public ISolnEquations SplitEquationsByStructuralError(out List<ISolnEquation> equationsWithStructuralErrors) {
			var equationsWithoutStructuralErrors = new List<ISolnEquation>();
			equationsWithStructuralErrors = new List<ISolnEquation>();

			foreach (var e in equations) {
				if (e.HasStructuralError) {
					equationsWithStructuralErrors.Add(e);
					// The index is overwritten on the shared equation object, so it also changes
					// in this collection, not only in the split result.
					e.Index = IndexIndicateStructureErrorEquation;
				}
				else {
					equationsWithoutStructuralErrors.Add(e);
				}
			}
			// With nothing faulty the same instance comes back instead of a copy, so callers may
			// get this collection itself.
			if (equationsWithStructuralErrors.Count == 0) {
				return this;
			}
			// The new collection wraps the fresh list directly, so it shares the equation objects
			// but not the list.
			return new SolnEquations(equationsWithoutStructuralErrors);
		}

		/// <summary>Clear the solved status on all the equations/equation variables.</summary>
		public void ClearAllErrors() {
			SetSolvedStatus(ErrorType.NoError, string.Empty);
		}

		/// <summary>Set the solved status on the equations in this collection.</summary>
		/// <param name="errorType">The error type for the set solved status.</param>
		/// <param name="message">An error message indicating the error message.</param>
		public void SetSolvedStatus(ErrorType errorType, string message) {
			foreach (var eqn in this) {
				eqn.SetSolvedStatus(errorType, message);
			}
		}

		/// <summary>Set the error flag on the equation's parents.</summary>
		public void SetErrorsOnOwners() {
			foreach (var e in equations) {
				e.SetErrorOnOwners();
			}
		}

		/// <summary>Indicates whether any equations have an error.</summary>
		public bool HasNotSolvedEquations => this.Any(e => e.EquationErrorType.IsNotSolvedError());

		/// <summary>Indicates whether any equations have an related to the number of variables in simulation.</summary>
		public bool HasNotSquareEquations => this.Any(e => e.EquationErrorType == ErrorType.NotSquare);

		/// <summary>The underlying list of equations.</summary>
		public List<ISolnEquation> Equations => equations;
	}
}
