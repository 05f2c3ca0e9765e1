namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
	using System;
	using SimCentral.Server.SimulationBuilding.Engineering.Model;
	using System.Linq;
	using SimCentral.Server.Shared;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using Ixvoto.Utilities;
	using System.Xml.Linq;
	using SimCentral.Server.LibraryManagement.Interfaces;
	using SimCentral.Server.LibraryManagement.Shared;
	using Entities = SimCentral.Server.LibraryManagement.Engineering.Parameters;
	using ILibraryManagementParameterState = SimCentral.Server.LibraryManagement.Interfaces.ILmParameterState;
	using SimCentral.Server.Solver.Interfaces;

	/// <summary>
	/// Part of a ParameterInstance. A parameter has a state. A state is a value (or array of values when it is an array) plus other information associated with the value(s). Possibilities
	/// would be min, max, uom, etc.
	/// </summary>
	public class ParameterStateCurveType : ParameterArrayItemSupport, IParameterState, ISimObjectInConditionExpressions
	{
		private readonly IParameterInstance parent;

		public IParameterInstance Owner => (IParameterInstance)this.Parent;

		private readonly ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(string.Empty);

		private string defaultValue = string.Empty;

		private string instanceValue = string.Empty;

		public ParameterStateCurveType(IParameterInstance parent)
			: base(parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");

			this.parent = parent;
			this.IsSetByUser = false;

			this.SetupStateAndBadgeColorManager(this);
		}

		public ParameterStateCurveType(IParameterInstance parent, ParameterStateCurveType source)
			: base(parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");

			if (source == null)
				throw new ArgumentNullException("source");

			this.parent = parent;

			// IMPLEMENTATION COPY
			if (parent.Implementation == source.parent.Implementation)
			{
				this.defaultValue = source.defaultValue;
				this.instanceValue = source.instanceValue;
				this.IsSetByUser = source.IsSetByUser;
			}
			else  // TYPE COPY
			{
				// A type copy takes the source's current value as both default and instance value
				// and drops the user-set flag, so later default changes flow through again.
				this.IsSetByUser = false;
				this.defaultValue = source.instanceValue;
				this.instanceValue = source.instanceValue;
			}

			this.SetupStateAndBadgeColorManager(this);
		}
		public ParameterStateCurveType(IParameterInstance parent, Entities.ParameterStateCurveType source)
			: base(parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");

			if (source == null)
				throw new ArgumentNullException("source");

			this.parent = parent;

			//IMPLEMENTATION COPY
			if (parent.Implementation.ToString() == source.Parent.Implementation.ToString())
			{
				IsSetByUser = source.IsSetByUser;
				DefaultValue = source.DefaultValue;
				InstanceValue = source.InstanceValue;
			}
			else  // TYPE COPY
			{
				// The min/max assignments in this branch go to setters that do nothing; they have
				// no effect on this state.
				IsSetByUser = false;
				IsMaxSetByUser = false;
				IsMinSetByUser = false;
				DefaultMaxValue = source.MaxValue;
				DefaultMinValue = source.MinValue;
				// DefaultValue is set before InstanceValue because its setter overwrites the
				// instance value while IsSetByUser is false.
				DefaultValue = source.InstanceValue;
				InstanceValue = source.InstanceValue;
			}

			SetupStateAndBadgeColorManager(this); 
		}

		/// <summary>
		/// Curve types have no range or unit; these members return fixed values and ignore
		/// assignments.
		/// </summary>
		public bool AllowMinMaxEdit { get { return false; } set { } }

		public bool AllowUomEdit { get { return false; } set { } }

		public object DefaultMaxValue { get { return string.Empty; } set { } }

		public object DefaultMinValue { get { return string.Empty; } set { } }

		public object DefaultValue
		{
			get { return this.defaultValue; }
			set
			{
				// Throws InvalidCastException for any non-string value; null is accepted.
				this.defaultValue = (string)value;
				// While the user has not set a value, the instance value follows the default, so
				// defaults that a type change pushes in reach unedited instances.
				if (!IsSetByUser)
					this.instanceValue = this.defaultValue;
				this.UpdateBadgeColor();
			}
		}

		public string FluidClass
		{
			get { return string.Empty; }
		}

		public IFluidType GetFluidType { get { return null; } }

		public object InstanceValue
		{
			// Returns the fallback form, so InstanceValue can differ from the raw field that
			// IsValueInDefault compares.
			get { return this.InstanceStringValue; }
			set
			{
				this.instanceValue = (string)value;
				this.UpdateBadgeColor();
			}
		}

		public string InstanceStringValue
		{
			// A null, empty or whitespace-only instance value falls back to the default, so
			// readers never see a blank while a default exists.
			get { return string.IsNullOrWhiteSpace(this.instanceValue) ? this.defaultValue : this.instanceValue; }
		}

		public string InternalUnit
		{
			get { return string.Empty; }
		}

		public string InvalidMinMaxTooltip
		{
			get { return string.Empty; }
			set { }
		}

		public bool IsMaxSetByUser
		{
			get
			{
				return false;
			}
			set { }
		}

		public bool IsMinMaxInvalid
		{
			get
			{
				return false;
			}
			set { }
		}

		public bool IsMinSetByUser
		{
			get
			{
				return false;
			}
			set { }
		}

		public bool IsUserSpecifiedValueInRange
		{
			get { return true; }
			set  { }
		}

		public object MaxValue { get { return string.Empty; } set { } }

		public object MinValue { get { return string.Empty; } set { } }


		public ParameterDataType ParameterDataType
		{
			get
			{
				return ParameterDataType.CurveType;
			}
		}

		public string ParameterEnumValues { get { return string.Empty; } set { } }

		/// <summary>
		/// This label is constant and ignores assignments.
		/// </summary>
		public string ParameterType { get { return "Curve Type"; } set { } }

		public ISolnVariable SolverParameter
		{
			get { return null; }
		}

		public ISwitchableValue<string> UnitsOfMeasure
		{
			get { return this.unitsOfMeasure; }
		}
		public InvariantType InvariantType { get; set; }

		#region Implementation of IParameterState

		

		/// <summary>
		/// get the current instance value, using the local name of the curve type when it is not in the top library namespace.
		/// </summary>
		public string GetLocalValue()
		{

			var typeParameter = this.Owner;
			if (!typeParameter.IsTopObjectLibraryNameSpace)
			{
				// The instance value is resolved relative to the owner; if no curve type is found,
				// or the one found is in the top namespace, the full stored value is returned.
				var relative = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(typeParameter, (string) this.InstanceValue, null);
				if (relative != null && !relative.IsTopObjectLibraryNameSpace)
				{
					return relative.Name;	// return it local name
				}
			}

			return this.InstanceStringValue;
		}

		///<summary>
		/// get the fully qualified value for the specified object.
		///</summary>
		public string GetFullQualifiedValue(string value)
		{
			return ParameterStateCommon.GetQualifiedValue(this, value);
		}

		public void AssignParameterTypeDefaults()
		{
			this.IsSetByUser = false;
			// The field is cleared directly rather than through DefaultValue, so no badge update
			// happens until the InstanceValue assignment on the next line.
			this.defaultValue = string.Empty;

			// With IsSetByUser already false, this leaves the instance empty, and it then reads
			// back as the now-empty default.
			this.InstanceValue = string.Empty;
			this.UnitsOfMeasure.Reset(string.Empty);
			
		}

		public void CompileUpdates(ILibraryManagementParameterState state)
		{
			// The cast through object throws InvalidCastException when the library state is not
			// the curve-type entity.
			var s = (Entities.ParameterStateCurveType) (object) state;
			
			// Goes through the setter, so an instance the user has not set also picks up the
			// compiled value.
			this.DefaultValue = s.InstanceStringValue;
		}

		public bool IsValueInDefault()
		{
			// If either value is null, then they are not equal. If they are both null,
			// then we want to return true.
			// ReSharper disable once UseMethodIsEquals
			return this.instanceValue == null ? this.defaultValue == null : this.instanceValue.Equals(this.defaultValue);
		}

		/// <summary>
		/// Returns true if the instance value is at the default value,
		/// otherwise is returns false. This differes from the IsValueInDefault
		/// method because the InstanceValue can contain a few unique values like
		/// empty string (for KeyValueString types) that need to be checked as well.
		/// </summary>
		/// <returns>True if the instance value is default</returns>
		public bool IsInstanceValueAtDefault()
		{
			// Compares the fallback value, so an empty instance value with a non-empty default
			// counts as at default here but not in IsValueInDefault.
			if (this.InstanceValue == null)
				return this.defaultValue == null;
			// ReSharper disable once UseMethodIsEquals
			return this.InstanceValue.Equals(this.defaultValue);
		}

		public bool IsValueInRange()
		{
			return true;
		}
		/// <summary>
		/// Loads the curve type value from the xml value element and qualifies it so that it is unambiguous.
		/// </summary>
		public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
		{
			// Only the presence of the value element marks the value as set by the user; an
			// element that is present but empty still counts as set.
			this.IsSetByUser = xmlValue != null;

			var xmlData = this.GetCurveName(xmlValue, isSimulation);

			//qualify the value so that it is unambiguous
			if (!string.IsNullOrEmpty(xmlData) && !xmlData.Contains('.') && !this.parent.IsTopObjectLibraryNameSpace)
			{
				// This only runs for names with no '.', and GetCurveName has already added a
				// prefix with a '.' to every non-empty name, so by this point the check is
				// normally false.
				xmlData = this.GetCurveFullPathNameFromModelType(xmlData);
			}

			return xmlData;
		}

		/// <summary>
		/// Find value from xmlValue. It will then update the value to root.Models.CurveName if it does not have that format and it is simulation file. If it is library file then it will update it to root.CurveName.
		/// </summary>
		private string GetCurveName(XElement xmlValue, bool isSimulation)
		{
			// A missing value element casts to null and is treated as empty, so no prefix is added
			// to an absent value.
			var xmlData = (string)xmlValue ?? string.Empty;

			//If the value is empty return empty
			if (string.IsNullOrEmpty(xmlData))
				return string.Empty;

			//If the value is not empty do the followings:
			//Find if there are . in the value
			var xmlDataIndex = xmlData.IndexOf('.');

			//If it is simulation file and there are no "." in the value - add it to the value
			if (xmlDataIndex < 0 & isSimulation)
				xmlData = ((NameKey)this.parent.PrimaryKey).OriginalLevels[0] + ".Models." + xmlData;
			//If it is library file and there are no "." in the value - add it to the value
			else if (xmlDataIndex < 0 && !isSimulation)
				xmlData = ((NameKey)this.parent.PrimaryKey).OriginalLevels[0] + "." + xmlData;

			//Finally return the curve name
			return xmlData;
		}

		/// <summary>
		/// Prefixes the curve name with the first two levels of the owning model's type, taken after the ':' of the model type.
		/// </summary>
		private string GetCurveFullPathNameFromModelType(string curveName)
		{
			// ModelType must contain a ':'; with none, Split(':')[1] throws
			// IndexOutOfRangeException. Only the first two dotted levels after the ':' are used,
			// so a model type of "X:T.F.G" with curve "C" gives "T.F.C".
			var splittedModelType = ((Models.ModelBase)this.parent.Owner).ModelType.Split(':')
				[1]
				.Split('.');

			// A model type with a single level after the ':' adds no prefix, and the bare curve
			// name is returned as it came.
			if (splittedModelType.Length >= 2)
			{
				// we are having something like - T.F
				curveName = splittedModelType[0] + "." + splittedModelType[1] + "." + curveName;
			}

			return curveName;
		}
		#endregion

		public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
		{
		}

		public void LoadRealMinMaxValue(double? value, double? max, double? min)
		{
		}

		public void PreDelete()
		{
		}

		public void ProcessRename(ISimObject originator)
		{
		}

		#region Implementation of ISimObjectInConditionExpressions

		/// <summary>
		/// Used to set the instance value.
		/// </summary>
		/// <param name="value">The value.</param>
		public void SetInstanceValue(object value) { this.InstanceValue = (string)value; }

		public bool TestEqual(string expression, string obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.SimObjectType:

					// Type equivalence is decided by the parent, using the effective value with
					// its default fallback.
					return this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);

				default:
					// Only the SimObjectType pseudo property can be compared with a string; any
					// other one is a usage error.
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}
		/// <summary>
		/// Double comparisons are never valid for a curve type, so every double overload throws.
		/// </summary>
		public bool TestEqual(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestEqual(string expression, int obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables:
					// Every rule check resolves the curve type again from the current value. An
					// unresolved curve makes each comparison false, TestNotEqual included, so a
					// missing curve never satisfies a rule.
					var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return care != null && care.NumberOfDependents == obj;
				case Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters:
					var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return cau != null && cau.NumberOfParameters == obj;
				default:
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}
		public bool TestEqual(string expression, bool obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.IsScaled:
					var car = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return car != null && car.Scaled == obj;
				default:
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}

		public bool TestGreaterThan(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestGreaterThan(string expression, int obj)
		{
			// Only the dependent-variable and parameter counts can be ordered; any other pseudo
			// property throws.
			var p = Entities.ParameterStateCurveType.ExtractPseudoProperty(expression);
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables)
			{
				var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return care != null && care.NumberOfDependents > obj;
			}
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters)
			{
				var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return cau != null && cau.NumberOfParameters > obj;
			}
			throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
		}

		public bool TestGreaterThanOrEqual(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestGreaterThanOrEqual(string expression, int obj)
		{
			var p = Entities.ParameterStateCurveType.ExtractPseudoProperty(expression);
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables)
			{
				var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return care != null && care.NumberOfDependents >= obj;
			}
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters)
			{
				var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return cau != null && cau.NumberOfParameters >= obj;
			}
			throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
		}

		public bool TestLessThan(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestLessThan(string expression, int obj)
		{
			var p = Entities.ParameterStateCurveType.ExtractPseudoProperty(expression);
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables)
			{
				var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return care != null && care.NumberOfDependents < obj;
			}
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters)
			{
				var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return cau != null && cau.NumberOfParameters < obj;
			}
			throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
		}

		public bool TestLessThanOrEqual(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestLessThanOrEqual(string expression, int obj)
		{
			var p = Entities.ParameterStateCurveType.ExtractPseudoProperty(expression);
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables)
			{
				var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return care != null && care.NumberOfDependents <= obj;
			}
			if (p == Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters)
			{
				var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
				return cau != null && cau.NumberOfParameters <= obj;
			}
			throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
		}

		public bool TestNotEqual(string expression, string obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.SimObjectType:
					return !this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);
				default:
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}
		public bool TestNotEqual(string expression, double obj) { throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression)); }
		public bool TestNotEqual(string expression, int obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.NumberOfDependentVariables:
					var care = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return care != null && care.NumberOfDependents != obj;
				case Entities.ParameterStateCurveType.PseudoProperty.NumberOfParameters:
					var cau = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return cau != null && cau.NumberOfParameters != obj;
				default:
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}
		public bool TestNotEqual(string expression, bool obj)
		{
			switch (Entities.ParameterStateCurveType.ExtractPseudoProperty(expression))
			{
				case Entities.ParameterStateCurveType.PseudoProperty.IsScaled:
					var car = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(this.parent, this.InstanceStringValue, null);
					return car != null && car.Scaled != obj;
				default:
					throw new ArgumentException(Entities.ParameterStateCurveType.ErrorMsg(expression));
			}
		}

		/// <summary>
		/// A curve type has no integer value, so this always throws.
		/// </summary>
		public int GetIntValue() { throw new ArgumentException("Parameter must be a integer"); }

		#endregion

	    // Only equality is defined for these values; ordering and boolean tests are not (as for the library's parameter states).
	    public bool TestGreaterThan(string expression, string obj) => throw new NotSupportedException();

	    public bool TestGreaterThanOrEqual(string expression, string obj) => throw new NotSupportedException();

	    public bool TestLessThan(string expression, string obj) => throw new NotSupportedException();

	    public bool TestLessThanOrEqual(string expression, string obj) => throw new NotSupportedException();

	    public bool TestBoolean(string expression) => throw new NotSupportedException();
	}
}
