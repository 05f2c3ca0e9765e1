/*
 * Fills engineering library objects (fluid types and components, curves, cut sets, assays, blends,
 * models, parameters, variables, groups, messages and graphics) from their XML elements, all read
 * in one schema namespace. LoadFrom binds a visitor to one element and lets the object's Accept
 * pick the matching Visit override, which reads child elements and writes properties. Child
 * objects are mostly built by their own CreateFromXml factories and added to the owner, while
 * custom messages and groups are filled by a nested LoadFrom over their own element. Library
 * loading creates every top-level object, attaches them in SequenceId order and then compiles each
 * child. Absent elements usually leave existing values alone, but some loaders reset units,
 * strings or flags first so that stale settings do not survive a reload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Assays;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.Curves;
using SimCentral.Server.LibraryManagement.Engineering.CutSets;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Groups;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using Thermo;
using ThermoMethodConstants = global::Thermo.ThermoMethodConstants;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
	/// <summary>
	/// The LoadFromXmlVisitor class
	/// </summary>
	public class LoadFromXmlVisitor : LmSimObjectVisitor
	{
		#region Static Fields and Constants
		/// <summary>
		/// The XML element that every Visit method reads; it is fixed at construction, so one
		/// visitor instance serves exactly one element.
		/// </summary>
		private readonly XElement element;
		/// <summary>
		/// Attribute name holding a signature next to a type reference; only Blend objects keep its
		/// value.
		/// </summary>
		private const string Signature = "Signature";
		/// <summary>
		/// Type text used when a referenced type element exists but is empty; for example, an empty
		/// CutSet element yields this text instead of an empty string.
		/// </summary>
		private const string SelectType = "select type";
		#endregion

		#region Constructors
		/// <summary>
		/// Prevents a default instance of the <see cref="LoadFromXmlVisitor"/> class from being created.
		/// </summary>
		/// <param name="element">xml element</param>
		private LoadFromXmlVisitor(XElement element)
		{
			// Only LoadFrom constructs visitors, so each load gets a fresh instance bound to its
			// own element.
			this.element = element;
		}
		#endregion

		#region Public Static Functions
		/// <summary>
		/// Loads from XML.
		/// </summary>
		/// <param name="simObject">The simulation object.</param>
		/// <param name="element">The element.</param>
		public static void LoadFrom([NotNull] ISimObject simObject, XElement element)
		{
			var visitor = new LoadFromXmlVisitor(element);
			// Accept dispatches to the Visit override that matches the object's kind, and that
			// override reads this.element.
			simObject.Accept(visitor);
		}
		#endregion

		#region Method Overrides
		/// <summary>
		/// Visits the external DLL interface.
		/// </summary>
		/// <param name="externalDllInterface">The external DLL interface.</param>
		public override void VisitExternalDllInterface(IExternalDllInterface externalDllInterface)
		{
			// Every element name is qualified with this namespace, so an element written in
			// another namespace is not found and reads as absent.
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Description and condition are only written when present, so an existing value
			// survives an absent element; DllName and ClassName below are always overwritten and
			// become null when missing.
			var description = (string) this.element.Element(ns + "Description");
			if (description != null)
			{
				externalDllInterface.Description = description;
			}

			var condition = (string) this.element.Element(ns + "Condition");
			if (condition != null)
			{
				externalDllInterface.ConditionName = condition;
			}

			var dllNameElement = this.element.Element(ns + "DllName");
			externalDllInterface.DllName = (string) dllNameElement;

			var classElement = this.element.Element(ns + "ClassName");
			externalDllInterface.ClassName = (string) classElement;


			// Parameters is cleared first and then rebuilt from every Parameter under every
			// Parameters element, joined by commas: Parameter values a and b give "a,b", and no
			// Parameter elements give an empty string.
			externalDllInterface.Parameters = string.Empty;


			var parameterElement = this.element.Elements(ns + "Parameters");
			var tempParameters = (from modelXElement in parameterElement.Elements(ns + "Parameter")
					               select modelXElement.Value).ToList();
			externalDllInterface.Parameters = string.Join(",", tempParameters);
		}

		/// <summary>
		/// Visits the fluid component.
		/// </summary>
		/// <param name="fluidComponent">The fluid component.</param>
		public override void VisitFluidComponent(IFluidComponent fluidComponent)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// A missing or unparseable Type keeps this default. Enum.TryParse is case-sensitive
			// here and also accepts numeric text, so "2" would select the member whose value is 2.
			var compType = FluidComponentCompTypes.ZALDELIN;
			var compTypeString = (string) this.element.Element(ns + "Type");
			if (compTypeString != null &&
				Enum.TryParse(compTypeString, out FluidComponentCompTypes compTypeResult))
			{
				compType = compTypeResult;
			}
			fluidComponent.CompType = compType;

			var fullName = (string) this.element.Element(ns + "FullName");
			if (fullName != null)
			{
				fluidComponent.FullName = fullName;
			}

			var libraryName = (string) this.element.Element(ns + "LibraryName");
			if (libraryName != null)
			{
				fluidComponent.LibraryName = libraryName;
			}

			var bank = (string) this.element.Element(ns + "Bank");
			if (bank != null)
			{
				fluidComponent.Bank = bank;
			}

			//We had MID bank as empty string "", so this whole thing is to set all these empty back
			if (fluidComponent.CompType == FluidComponentCompTypes.MODIFIED)
			{
				// The MODIFIED check runs after Bank is read, so it clears any Bank value that the
				// XML supplied.
				fluidComponent.Bank = string.Empty;
			}

			var formulaString = (string) this.element.Element(ns + "Formula");
			if (formulaString != null)
			{
				fluidComponent.Formula = formulaString;
			}

			var casNum = (string) this.element.Element(ns + "CasNum");
			if (casNum != null)
			{
				fluidComponent.CasNum = casNum;
			}

			// The (int?) cast gives null when Charge is absent and throws when its text is not an
			// integer; only a present value overwrites Charge.
			var charge = (int?) this.element.Element(ns + "Charge");
			if (charge != null)
			{
				fluidComponent.Charge = charge;
			}

			//Just warning: Do not check the "Phase" element with "IsNullOrWhiteSpace", otherwise expected result will not trigger!!!
			var phaseString = (string) this.element.Element(ns + "Phase");

			// We have fluid components with something like Phase=" Liq" which would fail the
			// IsDefined check -- it doesn't ignore whitespace.
			if (phaseString != null &&
				Enum.IsDefined(typeof(FluidComponentPhase), phaseString))
			{
				fluidComponent.Phase = (FluidComponentPhase) Enum.Parse(typeof(FluidComponentPhase), phaseString);
			}

			var descriptionString = (string) this.element.Element(ns + "Description");
			if (descriptionString != null)
			{
				fluidComponent.Description = descriptionString;
			}

			// A present Composition must be numeric, since the (double?) cast throws on any other
			// text, including empty text.
			var compositionValue = (double?) this.element.Element(ns + "Composition");
			if (compositionValue != null)
			{
				fluidComponent.Composition = compositionValue.Value;
			}


			// Included changes only for literal true or false as accepted by bool.TryParse; an
			// absent element or other text keeps the current value.
			LoadFluidComponentIncluded(fluidComponent, ns);


			// ParseForBoolPropertyValue treats an absent element as false and an empty element as
			// true, so an empty HenrysSolute element marks the component as a solute.
			fluidComponent.HenrysSolute = ParseForBoolPropertyValue((string) this.element.Element(ns + "HenrysSolute"));
			if (fluidComponent.HenrysSolute)
			{
				var henrysActivityString = (string) this.element.Element(ns + "HenrysActivity");
				if (henrysActivityString.IsNullOrEmpty())
				{
					// With no explicit HenrysActivity, activity defaults to whether the
					// component's LibraryName is in henryActivityComps, compared case-sensitively:
					// CO2 gives true, co2 gives false, and a null LibraryName gives false.
					fluidComponent.HenrysActivity = henryActivityComps.Contains(libraryName);
				}
				else
				{
					// Only the exact text "true" enables activity; "True" or "1" give false.
					fluidComponent.HenrysActivity = henrysActivityString.Equals("true", StringComparison.Ordinal);
				}
			}

			fluidComponent.Solid = ParseForBoolPropertyValue((string) this.element.Element(ns + "Solid"));

			// KeyComponent and EnthalpyRoute follow the Phase pattern: the text must exactly name
			// an enum member, otherwise the property keeps its current value.
			var keyComponentString = (string) this.element.Element(ns + "KeyComponent");
			if (keyComponentString != null &&
				Enum.IsDefined(typeof(FluidComponentKeyComponent), keyComponentString))
			{
				fluidComponent.KeyComponent = (FluidComponentKeyComponent) Enum.Parse(typeof(FluidComponentKeyComponent), keyComponentString);
			}

			var enthalpyRouteString = (string) this.element.Element(ns + "EnthalpyRoute");
			if (enthalpyRouteString != null &&
				Enum.IsDefined(typeof(FluidComponentEnthalpyRoute), enthalpyRouteString))
			{
				fluidComponent.EnthalpyRoute = (FluidComponentEnthalpyRoute) Enum.Parse(typeof(FluidComponentEnthalpyRoute), enthalpyRouteString);
			}

			// RefT, RefH and PhaseChangeT are nullable and only written when present, so an absent
			// element leaves the previous value instead of clearing it.
			var refT = (double?) this.element.Element(ns + "RefT");
			if (refT != null)
			{
				fluidComponent.RefT = refT;
			}

			var refH = (double?) this.element.Element(ns + "RefH");
			if (refH != null)
			{
				fluidComponent.RefH = refH;
			}

			var phaseChangeT = (double?) this.element.Element(ns + "PhaseChangeT");
			if (phaseChangeT != null)
			{
				fluidComponent.PhaseChangeT = phaseChangeT;
			}

			// Petro NBP, SG and MW come from separate Property elements and are applied last,
			// after all scalar fields.
			LoadComponentPropertyValues(fluidComponent);
		}

		private void LoadFluidComponentIncluded(IFluidComponent fluidComponent, XNamespace ns)
		{
			// Only text accepted by bool.TryParse changes Included; a missing element or other
			// text leaves the value as it was.
			var includedString = (string) this.element.Element(ns + "Included");
			if (includedString != null && bool.TryParse(includedString, out var result))
				fluidComponent.Included = result;
		}

		/// <summary>
		/// Loads the Petro NBP/SG/MW values for each component
		/// </summary>
		public void LoadComponentPropertyValues(IFluidComponent fluidComponent)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Each Property element is routed by its Name attribute; the (double?) cast throws on
			// non-numeric text, unknown names are ignored, and a repeated name lets the later
			// value win.
			var propertiesElement = this.element.Elements(ns + "Property");
			foreach (var xElement in propertiesElement)
			{
				var propName = (string) xElement.Attribute("Name");
				var propValue = (double?) xElement;
				switch (propName)
				{
					case "NBP":
						fluidComponent.PetroNBP = propValue;
						break;
					case "SG60F":
						fluidComponent.PetroSG = propValue;
						break;
					case "MW":
						fluidComponent.PetroMW = propValue;
						break;
				}
			}
		}

		/// <summary>
		/// Visits the fluid type.
		/// </summary>
		/// <param name="fluidType">The fluid type.</param>
		public override void VisitFluidType(IFluidType fluidType)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Sections are applied in a fixed order: display-item sections first, then legacy
			// method evolution overwrites selected items, then components are added before the
			// composition sum reads them, and temperature-dependent overrides are loaded last,
			// component defaults before user data.
			ExtractFluidParameter(ns, "Parameters", fluidType.ParameterDisplayItemDictionary);

			ExtractFluidParameter(ns, "StartingValues", fluidType.StartingValueDisplayItemDictionary);

			ExtractFluidMethodParameter(ns, "Methods", "Equilibrium", "Properties", fluidType.MethodDisplayItemDictionary,
										fluidType.EquilibriumMethodDisplayItemDictionary, fluidType.PropertyMethodDisplayItemDictionary);

			ExtractFluidParameter(ns, "Transport", fluidType.TransportDisplayItemDictionary);

			//This extract fluid parameter below should be at the end so that the internal method data 's overridden state
			//does not vary
			ExtractFluidParameter(ns, "Models", fluidType.ModelDisplayItemDictionary);

			// Evolution runs after every section has been extracted, so legacy System, Phases,
			// Density and bank settings overwrite whatever the newer sections set for those items.
			EvolveMethodData(ns, fluidType.MethodDisplayItemDictionary, fluidType.PropertyMethodDisplayItemDictionary);
			EvolveBankSearchOrders(ns, fluidType.MethodDisplayItemDictionary, fluidType.EquilibriumMethodDisplayItemDictionary, fluidType.PropertyMethodDisplayItemDictionary);

			// Components must exist before ExtractCompositionSum, which reads the first
			// component's Included flag.
			ExtractFluidComponent(fluidType, element, ns);
			ExtractPetroComponentUOM(fluidType, element, ns);
			ExtractCompositionSum(fluidType);
			ExtractBlend(fluidType, element, ns);

			SetHideTypeFlag(fluidType, ns);
			ExtractBipOverride(fluidType, ns);

			ExtractOverriddenProperties(fluidType, ns, false /* component default temp dep data */);
			ExtractOverriddenProperties(fluidType, ns, true /* used added temp dep data */);
		}

		static private void ExtractCompositionSum(IFluidComponentBase fluidType)
		{
			// FirstOrDefault gives null for a type with no components, and then nothing is
			// propagated; otherwise the first component's Included value is applied to all
			// components through UpdateAllComponentsIncluded.
			var firstComp = fluidType.AllFluidComponentDictionary.FirstOrDefault();
			if (firstComp != null)
			{
				// Sum is always first in the fluid
				fluidType.UpdateAllComponentsIncluded(firstComp.Included);
			}
		}

		private void ExtractBipOverride(IFluidType fluidType, XNamespace ns)
		{
			// An absent MethodData section leaves OverriddenBipData untouched.
			var methodDataElement = this.element.Element(ns + "MethodData");
			if (methodDataElement != null)
			{
				foreach (var item in methodDataElement.Elements(ns + "Data"))
				{
					var methodName = (string) item.Attribute("Name");

					var compA = (string) item.Attribute("Comp_i");
					var compB = (string) item.Attribute("Comp_j");
					// Component names are joined with '#' in i, j, k, l order, skipping empty
					// ones: Comp_i A and Comp_j B with no k or l give the key A#B, and Comp_i
					// alone gives just A.
					var compIJKL = compA;

					if (!string.IsNullOrEmpty(compB))
						compIJKL += "#" + compB;
					var compC = (string) item.Attribute("Comp_k");
					if (!string.IsNullOrEmpty(compC))
						compIJKL += "#" + compC;
					var compD = (string) item.Attribute("Comp_l");
					if (!string.IsNullOrEmpty(compD))
						compIJKL += "#" + compD;

					foreach (var element in item.Elements())
					{
						// Each child's local name is mapped to a column header, and only values
						// that parse as invariant-culture numbers are stored; other children are
						// skipped without error.
						var header = MethodDataHelper.GetHeaderFromXml(element.Name.LocalName);
						if (double.TryParse((string) element, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
							fluidType.OverriddenBipData.GetFluidTypeOverriddenBipDataForMethod(methodName, compIJKL)[header] = value;
					}
				}
			}
		}

		private void ExtractOverriddenProperties(IFluidType fluidType, XNamespace ns, bool isUserData)
		{
			// isUserData selects both the source section and the target stores: UserData feeds the
			// user default temperature-dependent and constant stores, ComponentData feeds the
			// overridden ones.
			XElement overriddenElement = isUserData ? this.element.Element(ns + "UserData") : this.element.Element(ns + "ComponentData");

			if (overriddenElement != null)
			{
				foreach (var item in overriddenElement.Elements(ns + "Data"))
				{
					var compName = (string) item.Attribute("Name");

					foreach (var element in item.Elements())
					{
						// A child whose Name attribute parses as a CorrProperty holds
						// temperature-dependent data; any other child is tried as a constant
						// property instead.
						if (Enum.TryParse((string) element.Attribute("Name"), out CorrProperty overriddenProperty))
						{
							int? equation = null;
							// An integer Equation attribute both keys the stored entry and marks
							// EqStatus; without it the entry is keyed with a null equation and
							// EqStatus is not set.
							if (int.TryParse((string) element.Attribute("Equation"), out int eqNumber))
								equation = eqNumber;

							var overriddenData = isUserData ?
													  fluidType.UserComponentDefaultTempDepData.GetOrAdd(overriddenProperty, equation, compName) :
													  fluidType.OverriddenTempDepData.GetOrAdd(overriddenProperty, equation, compName);

							if (equation.HasValue)
							{
								overriddenData.EqStatus = true;
							}

							var propUnit = (string) element.Attribute("PropUnit");
							// The unit enum name is the property's prefix from
							// PrefixToTemperatureDependentPropertyUOM followed by the PropUnit
							// text; if the joined name is not a PropUnit member, the unit stays
							// unchanged.
							if (!string.IsNullOrEmpty(propUnit) && Enum.TryParse<PropUnit>(ThermoMethodConstants.Constants.PrefixToTemperatureDependentPropertyUOM[overriddenProperty] + propUnit, out var propertyUnit))
							{
								overriddenData.PropUnit = propertyUnit;
							}

							// TC, TMin, TMax and Log each set both the value and its status flag,
							// so a flag is true only for attributes that are present and
							// parseable; Basis has no flag.
							if (double.TryParse((string) element.Attribute("TC"), NumberStyles.Any, CultureInfo.InvariantCulture, out var tc))
							{
								overriddenData.TC = tc;
								overriddenData.TcStatus = true;
							}

							if (double.TryParse((string) element.Attribute("TMin"), NumberStyles.Any, CultureInfo.InvariantCulture, out var tMin))
							{
								overriddenData.TMin = tMin;
								overriddenData.TminStatus = true;
							}

							if (double.TryParse((string) element.Attribute("TMax"), NumberStyles.Any, CultureInfo.InvariantCulture, out var tMax))
							{
								overriddenData.TMax = tMax;
								overriddenData.TmaxStatus = true;
							}

							if (Enum.TryParse((string) element.Attribute("Log"), out LogForm log))
							{
								overriddenData.Log = log;
								overriddenData.LogStatus = true;
							}

							if (Enum.TryParse((string) element.Attribute("Basis"), out PropBasis basis))
							{
								overriddenData.Basis = basis;
							}


							// User-added data carries its own temperature unit and stores
							// coefficients unscaled, whereas component overrides go through the
							// Cp-to-H adjustment.
							if (isUserData)
							{
								if (Enum.TryParse((string) element.Attribute("TempUnit"), out TempUnit tempUnit))
								{
									overriddenData.TempUnit = tempUnit;
								}

								LoadUserAddedComponentTemperatureData(ns, element, overriddenData);
							}
							else
							{
								LoadComponentOverrideTemperatureDependentData(ns, element, overriddenData);
							}
						}
						else // possible constant overrides
						{
							LoadComponentConstantData(fluidType, isUserData, compName, element);
						}
					}
				}
			}
		}

		private static void LoadComponentConstantData(IFluidType fluidType, bool isUserData, string compName, XElement xElement)
		{
			// Map returns a property type and a slot index; a negative index means the name is not
			// a known constant and the element is ignored, otherwise a numeric value goes into
			// that slot of the component's entry, created on first use by GetOrAdd.
			var (propertyType, propertyIndex) = ConstantPropertyMapper.Map((string) xElement.Attribute("Name"));
			if (propertyIndex >= 0)
			{
				var overriddenData = isUserData ?
					fluidType.UserComponentDefaultConstantData.GetOrAdd(propertyType, compName) :
					fluidType.OverriddenConstantData.GetOrAdd(propertyType, compName);

				if (double.TryParse(xElement.Value, NumberStyles.Any, CultureInfo.InvariantCulture,
					out var constant))
				{
					overriddenData.Data[propertyIndex] = constant;
				}
			}
		}

		private static void LoadComponentOverrideTemperatureDependentData(XNamespace ns, XElement xElement, TemperatureDependentOverriddenData overriddenData)
		{
			// HToCpAdjustment reports whether coefficients must be scaled and the offset between
			// XML numbering and array slots; with offset 1, c1 lands in Coeffs[0] and c10 in
			// Coeffs[9].
			var (loadingHCoefs, offset) = overriddenData.HToCpAdjustment();

			// Only c1 to c10 are looked up; a missing or non-numeric coefficient leaves its slot
			// and status untouched.
			foreach (var index in Enumerable.Range(1, 10))
			{
				var coefficient = xElement.Element(ns + ("c" + index));
				if (coefficient != null && double.TryParse(coefficient.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					var multiplier = 1.0;
					if (loadingHCoefs)
					{
						if (index - offset >= ThermoMethodConstants.Constants.CpCoefsToHCoefsMapping[overriddenData.Equation.Value].Item2.Length)
							continue;  // Some models don't need this multiplier (with offset removed) different than 1/CnT
						// When scaling, the multiplier comes from the equation's entry in
						// CpCoefsToHCoefsMapping at the shifted index, which requires Equation to
						// have a value; slots past that table's length are skipped entirely rather
						// than stored unscaled.
						multiplier = ThermoMethodConstants.Constants.CpCoefsToHCoefsMapping[overriddenData.Equation.Value].Item2[index - offset];
						if (overriddenData.Equation == 41 && index == overriddenData.Coeffs.Count)
							multiplier = 1.0;  // very annoying special case when converting Cp to H - the multiplier is still 1/CnT.
					}

					// Each stored coefficient is the XML value times the multiplier, so 2.0 with
					// multiplier 0.5 stores 1.0, and its status flag is set to mark the
					// coefficient as supplied.
					overriddenData.Coeffs[index - offset] = multiplier * val;
					overriddenData.CoeffStatus[index - offset] = true;
				}
			}
		}

		private static void LoadUserAddedComponentTemperatureData(XNamespace ns, XElement xElement, TemperatureDependentOverriddenData overriddenData)
		{
			// Unlike component overrides, user coefficients map c1..c10 straight to slots 0..9,
			// with no offset, no scaling and no status flags.
			foreach (var index in Enumerable.Range(1, 10))
			{
				var coefficient = xElement.Element(ns + ("c" + index));
				if (coefficient != null && double.TryParse(coefficient.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					overriddenData.Coeffs[index - 1] = val;
				}
			}
		}

		/// <summary>
		/// Visits the curve type.
		/// </summary>
		/// <param name="curveType">The curve type.</param>
		public override void VisitCurveType(ICurveType curveType)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Variables are created before curve sets and tables, and each child is added to the
			// curve type as soon as it is built.
			ExtractIndependentVariable(curveType, ns);
			ExtractDependentVariable(curveType, ns);
			ExtractParametricVariable(curveType, ns);
			ExtractCurveSet(curveType, ns);
			ExtractCurveTable(curveType, ns);
			SetHideTypeFlag(curveType, ns);
			SetCurveScaledProperty(curveType, ns);
		}

		/// <summary>
		/// Visits the cut set type.
		/// </summary>
		/// <param name="cutSetType">Type of the cut set.</param>
		public override void VisitCutSetType(ICutSetType cutSetType)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// Hide flag and basic properties, including the initial temperature and unit, are
			// loaded before the interval objects are created.
			SetHideTypeFlag(cutSetType, ns);
			LoadCutSetBasicProperties(cutSetType, ns);
			ExtractCutSetTypeTemperature(cutSetType, ns);
		}

		/// <summary>
		/// Visits the type of the assay.
		/// </summary>
		/// <param name="assayType">Type of the assay.</param>
		public override void VisitAssayType(IAssayType assayType)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// Light-end components are added before ExtractCompositionSum reads the first
			// component; distillation and inspection data follow, and the cut set reference comes
			// from the Preview section.
			SetHideTypeFlag(assayType, ns);
			LoadAssayLightEndsBasicProperties(assayType, ns);
			ExtractCompositionSum(assayType);
			LoadAssayDistillationProperties(assayType, ns);
			LoadAssayInspectionProperties(assayType, ns);
			var simObjectElementAndSignature = LoadCutSetTypeFromXml(assayType, ns);
			// Only the type text is kept; the signature half of the pair is dropped for assays.
			assayType.CutSetTypeStr = simObjectElementAndSignature.Item1;
		}
		private void LoadAssayLightEndsBasicProperties(IAssayType assayType, XNamespace ns)
		{
			// Without LightEndData every light-end property keeps its current value and no
			// light-end components are added.
			XElement lightEndsElement = this.element.Element(ns + "LightEndData");
			if (lightEndsElement != null)
			{
				if (Enum.TryParse((string)lightEndsElement.Element(ns + "Basis"), out LightEndsBasisTypes lightEndsBasisTypes))
				{
					assayType.LightEndsBasisTypes = lightEndsBasisTypes;
				}

				var fractionType = (string)lightEndsElement.Element(ns + "FractionType");
				if (!string.IsNullOrEmpty(fractionType))
				{
					assayType.LightEndsFractionType = fractionType;
				}

				if (double.TryParse((string)lightEndsElement.Element(ns + "PercentInAssay"), NumberStyles.Any, CultureInfo.InvariantCulture, out var results))
				{
					assayType.LightEndsPercentInAssayValue = results;
				}

				// Light-end components are read from this element's own Components child, not from
				// the assay root.
				ExtractFluidComponent(assayType, lightEndsElement, ns);
			}
		}

		private void LoadAssayDistillationProperties(IAssayType assayType, XNamespace ns)
		{
			// The four distillation sections are independent, and each one is skipped when its
			// element is missing.
			XElement distillationDataElement = this.element.Element(ns + "DistillationData");
			if (distillationDataElement != null)
			{
				// Common Element Properties
				LoadDistillationCommonProperties(assayType, ns, distillationDataElement);

				// Distillation Temperature
				LoadDistillationSection(assayType, ns, distillationDataElement);

				// Gravity
				LoadGravitySection(assayType, ns, distillationDataElement);

				// Molecular Weight
				LoadMolecularWeightSection(assayType, ns, distillationDataElement);
			}

			// Padding runs even when DistillationData is absent, so each distillation table ends
			// up with at least ten rows.
			FillEmptyRecords(assayType);
		}

		private static void LoadDistillationCommonProperties(IAssayType assayType, XNamespace ns, XElement distillationDataElement)
		{
			var distillationType = (string)distillationDataElement.Element(ns + "DistillationType");
			if (!string.IsNullOrEmpty(distillationType))
			{
				assayType.DistillationType = distillationType;
			}

			// Pressure is parsed with the invariant culture, so "1.5" means one and a half
			// regardless of the server locale.
			if (double.TryParse((string)distillationDataElement.Element(ns + "Pressure"), NumberStyles.Any, CultureInfo.InvariantCulture, out var results))
			{
				assayType.DistillationPressure = results;
			}

			var pressureUnit = (string)distillationDataElement.Element(ns + "PDisplayUOM");
			if (!string.IsNullOrEmpty(pressureUnit))
			{
				assayType.DistillationPressureUom = pressureUnit;
			}


			var dBasisString = (string)distillationDataElement.Element(ns + "Basis");
			if (!string.IsNullOrEmpty(dBasisString))
			{
				// Enum.Parse throws for a non-empty Basis that is not a DistillationBasisTypes
				// name, which stops the assay load.
				assayType.DistillationBasisTypes = (DistillationBasisTypes)Enum.Parse(typeof(DistillationBasisTypes), dBasisString);
			}
		}

		private static void LoadDistillationSection(IAssayType assayType, XNamespace ns, XElement distillationDataElement)
		{
			XElement distillationElement = distillationDataElement.Element(ns + "Distillation");
			if (distillationElement != null)
			{
				var temperatureUnit = (string)distillationElement.Element(ns + "TDisplayUOM");
				if (!string.IsNullOrEmpty(temperatureUnit))
				{
					assayType.DistillationTemperatureUom = temperatureUnit;
				}

				XElement dataElement = distillationElement.Element(ns + "Data");
				if (dataElement != null)
				{
					LoadDistillationTemperatures(assayType, ns, dataElement);
				}
			}
		}

		private static void LoadGravitySection(IAssayType assayType, XNamespace ns, XElement distillationDataElement)
		{
			XElement gravityElement = distillationDataElement.Element(ns + "Gravity");
			if (gravityElement != null)
			{
				var gravityUnit = (string)gravityElement.Element(ns + "GravityUOM");
				if (!string.IsNullOrEmpty(gravityUnit))
				{
					assayType.DistillationGravityUom = gravityUnit;
				}

				var gOptionString = (string)gravityElement.Element(ns + "GravityOption");
				if (!string.IsNullOrEmpty(gOptionString))
				{
					// GravityOption follows the same rule: non-empty text must exactly name a
					// DistillationGravityOptions member or Enum.Parse throws.
					assayType.GravityOptions = (DistillationGravityOptions)Enum.Parse(typeof(DistillationGravityOptions), gOptionString);
				}

				if (double.TryParse((string)gravityElement.Element(ns + "GravityAvg"), NumberStyles.Any, CultureInfo.InvariantCulture, out var results))
				{
					assayType.GravityAverageValue = results;
				}

				XElement dataElement = gravityElement.Element(ns + "Data");
				if (dataElement != null)
				{
					LoadDistillationGravities(assayType, ns, dataElement);
				}
			}
		}

		private static void LoadMolecularWeightSection(IAssayType assayType, XNamespace ns, XElement distillationDataElement)
		{
			XElement molecularWeightElement = distillationDataElement.Element(ns + "MolecularWeight");
			if (molecularWeightElement != null)
			{
				if (double.TryParse((string)molecularWeightElement.Element(ns + "MWAvg"), NumberStyles.Any, CultureInfo.InvariantCulture, out var results))
				{
					assayType.MolecularWeightAverageValue = results;
				}

				XElement dataElement = molecularWeightElement.Element(ns + "Data");
				if (dataElement != null)
				{
					LoadDistillationMolecularWeights(assayType, ns, dataElement);
				}
			}
		}

		private static void FillEmptyRecords(IAssayType assayType)
		{
			if (assayType.Temperatures.Count < 10)
			{
				// Each table is padded to ten rows with blank entries: three loaded temperatures
				// get seven added, and tables already at ten or more rows are left as they are.
				var numOfItemsToBeAdded = 10 - assayType.Temperatures.Count;
				for (var i = 0; i < numOfItemsToBeAdded; i++)
				{
					assayType.AddDistillationTemperature();
				}
			}

			if (assayType.Gravities.Count < 10)
			{
				var numOfItemsToBeAdded = 10 - assayType.Gravities.Count;
				for (var i = 0; i < numOfItemsToBeAdded; i++)
				{
					assayType.AddDistillationGravity();
				}

			}

			if (assayType.MolecularWeights.Count < 10)
			{
				var numOfItemsToBeAdded = 10 - assayType.MolecularWeights.Count;
				for (var i = 0; i < numOfItemsToBeAdded; i++)
				{
					assayType.AddDistillationMolecularWeight();
				}

			}
		}

		private static void LoadDistillationTemperatures(IAssayType assayType, XNamespace ns, XElement distillationDataElement)
		{
			foreach (var item in distillationDataElement.Elements(ns + "Entry"))
			{
				// A row is added for every Entry even when Percent or Value fail to parse, so row
				// counts follow the XML and failed fields keep the new row's defaults.
				IDistillationTemperature temperature = assayType.AddDistillationTemperature();
				LoadPercentDistilled(ns, item, temperature);
				if (double.TryParse((string)item.Element(ns + "Value"), NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					temperature.Temperature = val;
				}
			}
		}

		private static void LoadDistillationGravities(IAssayType assayType, XNamespace ns, XElement dataElement)
		{
			foreach (var item in dataElement.Elements(ns + "Entry"))
			{
				IDistillationGravity gravity = assayType.AddDistillationGravity();
				LoadPercentDistilled(ns, item, gravity);
				if (double.TryParse((string)item.Element(ns + "Value"), NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					gravity.Gravity = val;
				}
			}
		}

		private static void LoadDistillationMolecularWeights(IAssayType assayType, XNamespace ns, XElement dataElement)
		{
			foreach (var item in dataElement.Elements(ns + "Entry"))
			{
				IDistillationMolecularWeight molecularWeight = assayType.AddDistillationMolecularWeight();
				LoadPercentDistilled(ns, item, molecularWeight);
				if (double.TryParse((string)item.Element(ns + "Value"), NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					molecularWeight.MolecularWeight = val;
				}
			}
		}

		private static void LoadPercentDistilled(XNamespace ns, XElement item, IDistillation distillation)
		{
			// Percent is shared by all three distillation tables; a missing or non-numeric Percent
			// leaves the row's default.
			if (double.TryParse((string)item.Element(ns + "Percent"), NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
			{
				distillation.PercentDistilled = val;
			}
		}

		private Tuple<string, string> LoadCutSetTypeFromXml(IAssayType assay, XNamespace ns)
		{
			// Without a Preview section the pair is two nulls, so the assay's cut set type becomes
			// null.
			XElement preview = this.element.Element(ns + "Preview");
			if (preview != null)
			{
				return GetSimObjectTypeFromXml(assay, ns, "CutSet", preview);
			}

			return new Tuple<string, string>(null, null);
		}

		private Tuple<string, string> GetSimObjectTypeFromXml(ISimObject simObject, XNamespace ns, string simObjectElementName, XElement previewSectionElement)
		{
			string simObjectType = string.Empty;
			string simObjectSignature = null;
			// The search scope depends on the section's text, which is the concatenated text of
			// all its descendants: a Preview whose CutSet holds a name has text and is searched,
			// while a null or text-less section falls back to the visitor's own element.
			XElement simObjectElement = !string.IsNullOrEmpty((string)previewSectionElement) ? previewSectionElement.Element(ns + simObjectElementName) : this.element.Element(ns + simObjectElementName);
			if (simObjectElement != null)
			{
				simObjectType = (string)simObjectElement;
				if (string.IsNullOrEmpty(simObjectType))
				{
					simObjectType = SelectType;
				}
				else
				{
					if (!simObjectType.Contains('.'))
					{
						// A bare type name is qualified with the first level of the object's
						// primary key: key level Lib and type Pump give Lib.Models.Pump, while
						// names containing a dot are kept as they are.
						simObjectType = simObject.PrimaryKey.OriginalLevels[0] + ".Models." + simObjectType;
					}
				}

				var signatureAttribute = simObjectElement.Attribute(Signature);
				if (signatureAttribute != null)
				{
					// The signature is returned only for Blend instances; for any other object the
					// second item stays null even when the attribute exists.
					if (simObject is Blend)
					{
						simObjectSignature = signatureAttribute.Value;
					}
				}
			}

			return Tuple.Create<string, string>(simObjectType, simObjectSignature);
		}

		private void LoadAssayInspectionProperties(IAssayType assayType, XNamespace ns)
		{
			// All three inspection fields are optional; the basis uses Enum.Parse and throws on
			// text that is not a DistillationBasisTypes name.
			XElement inspectionPropertiesElement = this.element.Element(ns + "InspectionPropertiesData");
			if (inspectionPropertiesElement != null)
			{
				var inspectionPropertiesBasisString = (string)inspectionPropertiesElement.Element(ns + "Basis");
				if (!string.IsNullOrEmpty(inspectionPropertiesBasisString))
				{
					assayType.InspectionPropertiesBasisTypes = (DistillationBasisTypes)Enum.Parse(typeof(DistillationBasisTypes), inspectionPropertiesBasisString);
				}

				var temperatureUom = (string)inspectionPropertiesElement.Element(ns + "TDisplayUOM");
				if (!string.IsNullOrEmpty(temperatureUom))
				{
					assayType.InspectionPropertiesTemperatureUom = temperatureUom;
				}


				if (double.TryParse((string)inspectionPropertiesElement.Element(ns + "AverageValue"), NumberStyles.Any, CultureInfo.InvariantCulture, out var results))
				{
					assayType.InspectionPropertiesAverageValue = results;
				}
			}
		}

		/// <summary>
		/// Visits the curve type variable.
		/// </summary>
		/// <param name="curveTypeVariable">The curve type variable.</param>
		public override void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Type and UOM overwrite only when present, and Interpolation only when it parses as
			// an InterpolationType.
			var type = (string) this.element.Element(ns + "Type");
			if (type != null)
			{
				curveTypeVariable.DataType = type;
			}

			var uom = (string) this.element.Element(ns + "UOM");
			if (uom != null)
			{
				curveTypeVariable.DisplayUnits = uom;
			}

			var interpolationString = (string) this.element.Element(ns + "Interpolation");
			if (interpolationString != null &&
				Enum.TryParse(interpolationString, out InterpolationType interpolationType))
			{
				curveTypeVariable.InterpolationType = interpolationType;
			}

			// CommonImage and ShowCurveSet use bool.TryParse, so an empty element is ignored here,
			// unlike ParseForBoolPropertyValue where an empty element means true.
			if (bool.TryParse((string) this.element.Element(ns + "CommonImage"), out var commonImage))
			{
				curveTypeVariable.CommonImage = commonImage;
			}

			if (bool.TryParse((string) this.element.Element(ns + "ShowCurveSet"), out var showCurveSet))
			{
				curveTypeVariable.ShowCurveSet = showCurveSet;
			}
		}

		/// <summary>
		/// Visits the cut set type temperature.
		/// </summary>
		/// <param name="cutSetTypeTemperature">The cut set type temperature.</param>
		public override void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// EndTemperature is set first because both derivations below read
			// EndTemperatureDisplayValue.
			if (double.TryParse((string)this.element.Element(ns + "EndTemperature"), NumberStyles.Any, CultureInfo.InvariantCulture, out var result1))
			{
				cutSetTypeTemperature.EndTemperature = result1;
			}

			// Get the previous temperature
			var previousTemperature = cutSetTypeTemperature.CutSetType.CutSetTypeTemperaturesDictionary.OrderByDescending(b => b.SequenceId).FirstOrDefault()?.EndTemperatureDisplayValue
				?? cutSetTypeTemperature.CutSetType.InitialTemperatureDisplayValue;

			if (int.TryParse((string)this.element.Element(ns + "NumberOfCuts"), out var result2))
			{
				cutSetTypeTemperature.NumberOfCuts = result2;
				// Given NumberOfCuts, the increment is the span divided by the count: start 100,
				// end 200 and 4 cuts give 25.
				cutSetTypeTemperature.TemperatureIncrement = (cutSetTypeTemperature.EndTemperatureDisplayValue - previousTemperature) / result2;
			}

			if (double.TryParse((string)this.element.Element(ns + "TemperatureIncrement"), NumberStyles.Any, CultureInfo.InvariantCulture, out var result3))
			{
				// When TemperatureIncrement is also present it wins, and the cut count is
				// recomputed with truncation: start 100, end 200 and increment 30 give 3 cuts.
				cutSetTypeTemperature.TemperatureIncrement = result3;
				cutSetTypeTemperature.NumberOfCuts = (int)((cutSetTypeTemperature.EndTemperatureDisplayValue - previousTemperature) / result3);
			}
		}

		/// <summary>
		/// Visits the distillation temperature.
		/// </summary>
		/// <param name="distillationTemperature">The distillation temperature.</param>
		public override void VisitDistillationTemperature(IDistillationTemperature distillationTemperature)
		{
			// Distillation rows are filled directly by the assay loaders, so this visit reads
			// nothing and only asserts in debug builds.
			Debug.Assert(distillationTemperature != null, "distillationTemperature != null");
		}

		/// <summary>
		/// Visits the distillation gravity.
		/// </summary>
		/// <param name="distillationGravity">The distillation gravity.</param>
		public override void VisitDistillationGravity(IDistillationGravity distillationGravity)
		{
			Debug.Assert(distillationGravity != null, "distillationGravity != null");
		}

		/// <summary>
		/// Visits the distillation molecular weight.
		/// </summary>
		/// <param name="distillationMolecularWeight">The distillation molecular weight.</param>
		public override void VisitDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight)
		{
			Debug.Assert(distillationMolecularWeight != null, "distillationMolecularWeight != null");
		}

		/// <summary>
		/// Visits the curve type of the curve set.
		/// </summary>
		/// <param name="curveSet">The curve set.</param>
		public override void VisitCurveTypeCurveSet(ICurveTypeCurveSet curveSet)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Every Parameter child is passed on by its Name attribute; the (double) cast throws
			// on empty or non-numeric text.
			var parameterElements = this.element.Elements(ns + "Parameter");
			foreach (var xElement in parameterElements)
			{
				var varType = (string) xElement.Attribute("Name");
				var value = (double) xElement;
				curveSet.SetParameters(varType, value);
			}
		}

		/// <summary>
		/// Visits the type of the curve table.
		/// </summary>
		/// <param name="curveTable">The curve table.</param>
		public override void VisitCurveTypeTable(ICurveTypeTable curveTable)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			// Data and CurveBackgroundImage are always assigned, so an absent element clears them
			// to null, while the clip rectangle strings below are only written when non-empty.
			var curveTableData = (string) this.element.Element(ns + "Data");
			curveTable.CurveTableData = curveTableData;

			var curveBackgroundImage = (string) this.element.Element(ns + "CurveBackgroundImage");
			curveTable.CurveBackgroundImage = curveBackgroundImage;

			var clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleMinX");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleMinX = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleMaxX");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleMaxX = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleMinY");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleMinY = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleMaxY");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleMaxY = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleLocationX");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleLocationX = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleLocationY");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleLocationY = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleWidth");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleWidth = clipRectangleMinX;
			}

			clipRectangleMinX = (string) this.element.Element(ns + "ClipRectangleHeight");
			if (!string.IsNullOrEmpty(clipRectangleMinX))
			{
				curveTable.ClipRectangleHeight = clipRectangleMinX;
			}
		}

		/// <summary>
		/// Visits the type of the blend.
		/// </summary>
		/// <param name="blend">The blend.</param>
		public override void VisitBlendType(IBlend blend)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// The blend reads its CutSet reference from its own element, because passing null as
			// the section makes GetSimObjectTypeFromXml search this.element.
			LoadBlendBasisType(blend, ns);

			var simObjectElementAndSignature = GetSimObjectTypeFromXml(blend, ns, "CutSet", null);
			var cutSetTypeStr = simObjectElementAndSignature.Item1;
			var cutSetSignature = simObjectElementAndSignature.Item2;
			blend.CutSetTypeStr = cutSetTypeStr;
			blend.CutSetSignature = cutSetSignature;

			// HasProcessingError is a presence flag: its content is ignored, and an absent element
			// never clears a flag that is already set.
			var hasProcessingError = this.element.Element(ns + "HasProcessingError");
			if (hasProcessingError != null)
			{
				blend.HasProcessingError = true;
			}

			var description = (string) this.element.Element(ns + "Description");
			if (description != null)
			{
				blend.Description = description;
			}

			LoadBlendAssays(blend, ns);
		}

		private void LoadBlendBasisType(IBlend blend, XNamespace ns)
		{
			var basis = (string) this.element.Element(ns + "Basis");
			if (!string.IsNullOrEmpty(basis))
			{
				blend.BlendBasis = basis;
			}
		}

		private void LoadBlendAssays(IBlend blend, XNamespace ns)
		{
			XElement assaysElement = this.element.Element(ns + "Assays");
			if (assaysElement != null)
			{
				var assayElements = assaysElement.Elements(ns + "Assay");
				foreach (XElement item in assayElements)
				{
					// Each Assay element adds a new blend assay before anything is read, so an
					// Assay with unreadable fields still produces a row.
					IBlendAssay blendAssay = blend.AddBlendAssay();

					var typeElement = item.Element(ns + "Type");
					// The lookup searches the Assay item itself for its Type child whenever the
					// item has any text; because the blend is passed, its signature is returned,
					// and a bare name is prefixed with the blend key's first level.
					var simObjectElementAndSignature = GetSimObjectTypeFromXml(blend, ns, "Type", item);
					var blendAssayTypeStr = simObjectElementAndSignature.Item1;
					var blendAssaySignature = simObjectElementAndSignature.Item2;
					blendAssay.AssayTypeStr = blendAssayTypeStr;
					blendAssay.AssaySignature = blendAssaySignature;

					if (double.TryParse((string)item.Element(ns + "BlendRatio"), NumberStyles.Any, CultureInfo.InvariantCulture, out var blendRatio))
					{
						blendAssay.BlendRatio = blendRatio;
					}

					var description = (string)item.Element(ns + "Description");
					if (description != null)
					{
						blendAssay.Description = description;
					}
				}
			}
		}

		/// <summary>
		/// Visits the type of the custom message.
		/// </summary>
		/// <param name="customMessageType">Type of the custom message.</param>
		public override void VisitCustomMessageType(ICustomMessageType customMessageType)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";


			// All three fields ignore empty text, so an empty element keeps the previous value.
			var expression = (string) this.element.Element(ns + "Expression");
			if (!string.IsNullOrEmpty(expression))
			{
				customMessageType.Expression = expression;
			}

			var severity = (string) this.element.Element(ns + "Severity");
			if (!string.IsNullOrEmpty(severity))
			{
				customMessageType.Severity = severity;
			}

			var displayMessage = (string) this.element.Element(ns + "DisplayMessage");
			if (!string.IsNullOrEmpty(displayMessage))
			{
				customMessageType.Message = displayMessage;
			}
		}
		#endregion Method Overrides

		#region Method Functions

		private void EvolveMethodData(
			XNamespace ns,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> methodDisplayItemDictionary,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> propertyDisplayItemDictionary)
		{
			// Legacy layouts stored System, Phases and Density as text that may wrap a code in
			// parentheses; StripParens keeps that code before it is applied to the new display
			// items.
			foreach (XElement methodElement in this.element.Elements(ns + "Methods"))
			{
				var oldSystem = (string)methodElement.Element(ns + "System");
				if (!string.IsNullOrEmpty(oldSystem))
				{
					oldSystem = StripParens(oldSystem);
					EvolveSystem(methodDisplayItemDictionary, oldSystem);
				}

				var oldPhases = (string)methodElement.Element(ns + "Phases");
				if (!string.IsNullOrEmpty(oldPhases))
				{
					oldPhases = StripParens(oldPhases);
					EvolvePhases(methodDisplayItemDictionary, oldPhases);
				}

				var oldDensity = (string)methodElement.Element(ns + "Density");
				if (!string.IsNullOrEmpty(oldDensity))
				{
					oldDensity = StripParens(oldDensity);
					// Density is evolved against the stripped System from the same Methods
					// element; with no System element oldSystem is null, so only an API density
					// applies.
					EvolveDensity(propertyDisplayItemDictionary, oldDensity, oldSystem);
				}
			}
		}

		private void EvolveBankSearchOrders(
			XNamespace ns,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> methodDisplayItemDictionary,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> equilibriumMethodDisplayItemDictionary,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> propertyMethodDisplayItemDictionary)
		{
			// Each bank kind tracks whether a legacy entry was seen, its user bank list and
			// whether the system bank was used; the system default is true, so a missing
			// SystemBank keeps the system bank in the order.
			bool oldVle = false;
			bool oldAzeo = false;
			bool oldHenrys = false;
			bool oldRackett = false;
			bool oldCOSTALD = false;
			string oldVleBank = "";
			string oldAzeoBank = "";
			string oldHenrysBank = "";
			string oldRackettBank = "";
			string oldCOSTALDBank = "";
			bool oldVleSystem = true;
			bool oldAzeoSystem = true;
			bool oldHenrysSystem = true;
			bool oldRackettSystem = true;
			bool oldCOSTALDSystem = true;

			// Only FluidDataValue entries under Methods are scanned; if several match the same
			// key, the last one's bank and system flag are kept.
			foreach (XElement dataValue in this.element.Elements(ns + "Methods").Elements(ns + "FluidDataValue"))
			{
				// Evolve each of the values found in this DataValue element.
				oldVle |= GetOldBankData(ns, dataValue, "VleUserBank", ref oldVleBank, ref oldVleSystem);
				oldAzeo |= GetOldBankData(ns, dataValue, "AzeoUserBank", ref oldAzeoBank, ref oldAzeoSystem);
				oldHenrys |= GetOldBankData(ns, dataValue, "HenrysUserBank", ref oldHenrysBank, ref oldHenrysSystem);
				oldRackett |= GetOldBankData(ns, dataValue, "RackettUserBank", ref oldRackettBank, ref oldRackettSystem);
				oldCOSTALD |= GetOldBankData(ns, dataValue, "COSTALDUserBank", ref oldCOSTALDBank, ref oldCOSTALDSystem);
			}

			// Evolve VLE bank search order based on system
			if (oldVle)
				EvolveVleBankSearchOrder(methodDisplayItemDictionary, oldVleBank, oldVleSystem);
			// Azeotrope and Henry's orders live in the equilibrium items, Rackett and COSTALD in
			// the property items, and each is evolved only when its legacy key was present.
			if (oldAzeo)
				EvolveBankSearchOrder(equilibriumMethodDisplayItemDictionary, "AzeoSearchOrder", oldAzeoBank, oldAzeoSystem, "System:ZALDELIN");
			if (oldHenrys)
				EvolveBankSearchOrder(equilibriumMethodDisplayItemDictionary, "HenrysSearchOrder", oldHenrysBank, oldHenrysSystem, "System:ZALDELIN");
			if (oldRackett)
				EvolveBankSearchOrder(propertyMethodDisplayItemDictionary, "RackettSearchOrder", oldRackettBank, oldRackettSystem, "System:ZALDELIN");
			if (oldCOSTALD)
				EvolveBankSearchOrder(propertyMethodDisplayItemDictionary, "COSTALDSearchOrder", oldCOSTALDBank, oldCOSTALDSystem, "System:ZALDELIN");
		}

		// Gets the name and whether it came from the system bank for the old method data value
		private static bool GetOldBankData(XNamespace ns, XElement dataValueXElement, string key, ref string name, ref bool system)
		{
			// Returns false without touching name or system when the entry is for another key; for
			// a match, a missing Value gives an empty name, and system is false only for the exact
			// text false, so SystemBank False still counts as true.
			if ((string)dataValueXElement.Element(ns + "Name") != key)
				return false;
			var nameXElement = dataValueXElement.Element(ns + "Value");
			name = nameXElement == null ? string.Empty : (string)nameXElement;
			var systemXElement = dataValueXElement.Element(ns + "SystemBank");
			var systemName = systemXElement == null ? string.Empty : (string)systemXElement;
			system = systemName != "false";
			return true;
		}

		private static void EvolveVleBankSearchOrder(
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> methodDisplayItemDictionary,
			string userBank,
			bool useSystemBank)
		{
			// The VLE search order to evolve depends on the already-loaded System item; each
			// supported system has its own search-order item, and Wilson passes an empty system
			// bank so only user banks are kept.
			string system = methodDisplayItemDictionary["System"].KeyValue;
			if (system == "SRK")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "SRKSearchOrder", userBank, useSystemBank, "System:ZALDELIN");
			if (system == "PR")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "PRSearchOrder", userBank, useSystemBank, "System:ZALDELIN");
			if (system == "NRTL")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "NRTLSearchOrder", userBank, useSystemBank, "System:ZALDELIN");
			if (system == "UNIQUAC")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "UNIQUACSearchOrder", userBank, useSystemBank, "System:ZALDELIN");
			if (system == "Dortmund")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "DortmundSearchOrder", userBank, useSystemBank, "System:PUBLIC");
			if (system == "Wilson")
				EvolveBankSearchOrder(methodDisplayItemDictionary, "WilsonSearchOrder", userBank, useSystemBank, "");
		}

		private static void EvolveBankSearchOrder(
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> methodDisplayItemDictionary,
			string key,
			string userBank,
			bool useSystemBank,
			string systemBank)
		{
			// Items missing from the dictionary are skipped; the order written is the user banks
			// followed by the system bank when it is used and defined: MyBank with Sys gives
			// MyBank,Sys, no user bank gives Sys, and with the system bank off the result is
			// MyBank or an empty string.
			methodDisplayItemDictionary.TryGetSimObject(key, out var displayItem);
			if (displayItem != null)
			{
				var hasUserBanks = !string.IsNullOrWhiteSpace(userBank);
				if (useSystemBank && !string.IsNullOrWhiteSpace(systemBank))
				{
					if (hasUserBanks)
					{
						displayItem.ProcessValueParameterFromXml(userBank + "," + systemBank);
					}
					else
					{
						displayItem.ProcessValueParameterFromXml(systemBank);
					}
				}
				else
				{
					if (hasUserBanks)
					{
						displayItem.ProcessValueParameterFromXml(userBank);
					}
					else
					{
						displayItem.ProcessValueParameterFromXml("");
					}
				}
			}
		}

		private static void EvolveSystem(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemDictionary, string oldSystem)
		{
			// The stripped legacy value is written unchanged, and only when the target item
			// exists.
			displayItemDictionary.TryGetSimObject("System", out var displayItem);
			if (displayItem != null)
			{
				displayItem.ProcessValueParameterFromXml(oldSystem);
			}
		}

		private static void EvolvePhases(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemDictionary, string oldPhases)
		{
			displayItemDictionary.TryGetSimObject("Phases", out var displayItem);
			if (displayItem != null)
			{
				displayItem.ProcessValueParameterFromXml(oldPhases);
			}
		}

		private static void EvolveDensity(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemDictionary, string oldDensity, string oldSystem)
		{
			displayItemDictionary.TryGetSimObject("LiquidDensity", out var displayItem);
			if (displayItem != null)
			{
				// The legacy density becomes API when it was API, SRK or PR when it matched that
				// system, and Library when it simply matched the system: density NRTL with system
				// NRTL gives Library, while density SRK with system PR changes nothing.
				if (oldDensity == "API")
				{
					displayItem.ProcessValueParameterFromXml("API");
				}
				else if (oldDensity == "SRK" && oldSystem == "SRK")
				{
					displayItem.ProcessValueParameterFromXml("SRK");
				}
				else if (oldDensity == "PR" && oldSystem == "PR")
				{
					displayItem.ProcessValueParameterFromXml("PR");
				}
				else if (oldDensity == oldSystem)
				{
					displayItem.ProcessValueParameterFromXml("Library");
				}
			}
		}

		private static string StripParens(string full)
		{
			// Returns the text between the first '(' and the first ')', or the input unchanged
			// when there is no non-empty pair: Peng (PR) gives PR, while A() and )( are returned
			// as given.
			int leftParen = full.IndexOf('(');
			int rightParen = full.IndexOf(')');
			if (leftParen >= 0 && rightParen > leftParen + 1)
			{
				return full.Substring(leftParen + 1, rightParen - leftParen - 1);
			}
			return full;
		}

		private void ExtractFluidComponent(IFluidComponentBase fluidType, XElement parentElement, XNamespace ns)
		{
			// Components are collected from every Components element under the given parent, so
			// the same helper serves fluid types, using the visitor element, and assay light ends.
			var componentsElement = parentElement.Elements(ns + "Components");
			var elements = componentsElement.Elements(ns + "Component");
			foreach (var item in elements)
			{
				ExtractComponent(fluidType, item);
			}
		}

		private void ExtractPetroComponentUOM(IFluidComponentBase fluidType, XElement parentElement, XNamespace ns)
		{
			var componentsElement = parentElement.Element(ns + "Components");
			if (componentsElement != null)
			{
				// Unit symbols are taken from the first Components element only and applied only
				// when non-empty.
				var selectedNbpUnitSymbol = componentsElement.Element(ns + "TemperatureDisplayUOM")?.Value;
				var selectedGravityUnitSymbol = componentsElement.Element(ns + "GravityDisplayUOM")?.Value;

				// MID will have no petro data, which is why we're doing null checks.
				if (!string.IsNullOrEmpty(selectedNbpUnitSymbol))
				{
					fluidType.SelectedNBPUnit = selectedNbpUnitSymbol;
				}
				if (!string.IsNullOrEmpty(selectedGravityUnitSymbol))
				{
					fluidType.SelectedSGUnit = selectedGravityUnitSymbol;
				}
			}
		}

		private static void ExtractComponent(IFluidComponentBase fluidType, XElement modelXElement)
		{
			// The component is built before the name check and added only when no child already
			// has that name, so the first Component with a given name wins.
			var component = FluidComponent.CreateFromXml(fluidType, modelXElement);

			if (!fluidType.IsChildExists(component.Name))
				fluidType.AddSimObject(component);
		}

		private void ExtractBlend(IFluidType fluidType, XElement parentElement, XNamespace ns)
		{
			var blendsElement = parentElement.Elements(ns + "Blends");
			var elements = blendsElement.Elements(ns + "Blend");
			foreach (var item in elements)
			{
				// The result of Blend.CreateFromXml is not used here.
				Blend.CreateFromXml(fluidType, item);
			}
		}

		private void ExtractFluidParameter(XNamespace ns, string MethodSection, ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemDictionary)
		{
			// if the element for key is not in XML, the control would be set to native value but that value may or may not be blank
			// in the case it is not blank then this renders odd results.

			// Make sure all display items are set to their default
			foreach (var displayItem in displayItemDictionary)
			{
				// Every item's unit is reset to its base unit before reading, so an item without
				// DisplayUnits in this XML does not keep a unit from an earlier load.
				displayItem.UomUnit = displayItem.BaseUnit;
			}

			// All FluidDataValue children of every matching section are applied in document order;
			// a repeated Name is applied again, so the later value wins.
			var methodElement = this.element.Elements(ns + MethodSection);
			var modelElement = methodElement.Elements(ns + "FluidDataValue");
			foreach (var modelXElement in modelElement)
			{
				var key = modelXElement.Element(ns + "Name").Value;

				ExtractOneParameter(ns, displayItemDictionary, modelXElement);
			}

			// StartingValues also takes DataValue entries from DefaultData, applied after the
			// section's own values so they override entries with the same name.
			if (string.Equals(MethodSection, "StartingValues", StringComparison.Ordinal))
			{
				var defaultDataElement = this.element.Elements(ns + "DefaultData");
				var defaultDataValues = defaultDataElement.Elements(ns + "DataValue");
				foreach (var modelXElement in defaultDataValues)
				{
					ExtractOneParameter(ns, displayItemDictionary, modelXElement);
				}
			}
		}

		private void ExtractFluidMethodParameter(
			XNamespace ns,
			string MethodSection,
			string EquilibriumSection,
			string PropSection,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> MethodsDisplayItemDictionary,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> EquilibriumDisplayItemDictionary,
			ILmReadOnlySimObjectDictionary<IFluidDisplayItem> PropertiesDisplayItemDictionary)
		{
			// Make sure all display items are set to their default
			foreach (var displayItem in MethodsDisplayItemDictionary)
			{
				// Only method items are reset to base units; equilibrium and property items keep
				// their current units unless an entry supplies DisplayUnits.
				displayItem.UomUnit = displayItem.BaseUnit;
			}

			var methodElement = this.element.Elements(ns + MethodSection);
			var modelElement = methodElement.Elements(ns + "FluidDataValue");
			// This first pass feeds only equilibrium and property items; the second pass applies
			// every entry to all three dictionaries, so those two receive each value twice, the
			// second time after the method item for the same entry.
			foreach (var modelXElement in modelElement)
			{
				ExtractOneParameter(ns, EquilibriumDisplayItemDictionary, modelXElement);
				ExtractOneParameter(ns, PropertiesDisplayItemDictionary, modelXElement);
			}

			bool henryMixing = false;
			bool? henryCorrection = null;
			bool vapourPhaseMethodRKDefault = false;
			string vapourPhaseMethod = string.Empty;
			foreach (var modelXElement in modelElement)
			{
				var key = modelXElement.Element(ns + "Name").Value;

				// While applying entries the loop notes whether HenryMixing or
				// VaporPhaseMethodRKDefault were supplied explicitly, the first HenryCorrection
				// value, where "1" means true, and the first non-empty VaporPhaseMethod value.
				henryMixing |= string.Equals(key, "HenryMixing", StringComparison.Ordinal);
				vapourPhaseMethodRKDefault |= string.Equals(key, "VaporPhaseMethodRKDefault", StringComparison.Ordinal);
				if (!henryCorrection.HasValue && string.Equals(key, "HenryCorrection", StringComparison.Ordinal))
				{
					// This one is an overridden value
					var value = modelXElement.Element(ns + "Value").Value;
					henryCorrection = string.Equals(value, "1", StringComparison.Ordinal);
				}
				else if (string.IsNullOrEmpty(vapourPhaseMethod) && string.Equals(key, "VaporPhaseMethod", StringComparison.Ordinal))
				{
					var value = modelXElement.Element(ns + "Value").Value;
					// Capture a value we can tuck away to fix VaporPhaseMethodRKDefault, if needed.
					vapourPhaseMethod = value;
				}

				ExtractOneParameter(ns, MethodsDisplayItemDictionary, modelXElement);
				ExtractOneParameter(ns, EquilibriumDisplayItemDictionary, modelXElement);
				ExtractOneParameter(ns, PropertiesDisplayItemDictionary, modelXElement);
			}

			// Setting the "Henry Correction" property causes the MethodManager to evolve Henry Mixing and set it based on the HenryCorrection value.
			// This call means that we have no HenryCorrection, and must set the henry mixing if it wasn't already set.
			if (!henryMixing && henryCorrection == true)
			{
				// An enabled HenryCorrection without an explicit HenryMixing entry sets
				// HenryMixing to 1; if the HenryMixing item does not exist the method returns
				// here, so the vapour-phase step below is not reached.
				if (!EquilibriumDisplayItemDictionary.TryGetSimObject("HenryMixing", out var displayItem))
					return;
				displayItem.ProcessValueParameterFromXml("1");
			}

			// Stash away the raw eos string in the VaporPhaseMethodRKDefault, so we can look up the eos name later and find the old vapor phase and
			// liquid phase selections.  This should let us evolve the VaporPhase and LiquidPhase parameters correctly on unpack.
			if (!vapourPhaseMethodRKDefault && !string.IsNullOrEmpty(vapourPhaseMethod))
			{
				// The captured VaporPhaseMethod text is stored only when the XML did not supply
				// VaporPhaseMethodRKDefault itself.
				if (!EquilibriumDisplayItemDictionary.TryGetSimObject("VaporPhaseMethodRKDefault", out var displayItem))
					return;
				displayItem.ProcessValueParameterFromXml(vapourPhaseMethod);
			}
		}

		private static void ExtractOneParameter(XNamespace ns, ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemDictionary, XElement modelXElement)
		{
			// Entries whose Name is not an item in this dictionary are ignored, which lets one
			// entry list feed several dictionaries.
			var key = (string) modelXElement.Element(ns + "Name");
			if (!displayItemDictionary.TryGetSimObject(key, out var displayItem))
				return; // Just ignore if not found -- we want this behavior for now.

			var value = (string) modelXElement.Element(ns + "Value");
			// Label items always take the value, even a null or empty one; other items only change
			// for non-empty text, so an empty Value leaves them as they are.
			if (displayItem.Control == FluidDisplayItemTemplateControlType.Label || !string.IsNullOrEmpty(value))
			{
				displayItem.ProcessValueParameterFromXml(value);
			}

			// DisplayUnits overrides the unit reset earlier; empty text keeps the base unit.
			var displayUnits = (string) modelXElement.Element(ns + "DisplayUnits");
			if (!string.IsNullOrEmpty(displayUnits))
			{
				displayItem.UomUnit = displayUnits;
			}
		}

		private void ExtractIndependentVariable(ICurveType curveType, XNamespace ns)
		{
			// Only the first Independent element is read; it is both recorded as
			// IndependentVariable and added as a child.
			XElement independentElement = this.element.Element(ns + "Independent");
			if (independentElement != null)
			{
				CurveTypeVariable curveTypeVariable = CurveTypeVariable.CreateFromXml(curveType, independentElement, CurveVariableType.Independent);
				curveType.IndependentVariable = curveTypeVariable;
				curveType.AddSimObject(curveTypeVariable);
			}
		}

		private void ExtractDependentVariable(ICurveType curveType, XNamespace ns)
		{
			// Every Dependent under every Dependents element becomes a child variable; unlike the
			// independent one, it is not stored in a dedicated property.
			var dependentsElement = this.element.Elements(ns + "Dependents");
			var dependentElements = dependentsElement.Elements(ns + "Dependent");
			foreach (var modelXElement in dependentElements)
			{
				var curveTypeVariable = CurveTypeVariable.CreateFromXml(curveType, modelXElement, CurveVariableType.Dependent);
				curveType.AddSimObject(curveTypeVariable);
			}
		}

		private void ExtractCutSetTypeTemperature(ICutSetType cutSetType, XNamespace ns)
		{
			XElement cutSetIntervalsElement = this.element.Element(ns + "CutSetIntervals");
			// Intervals are read only when CutSetIntervals has child elements; an absent or
			// childless section falls back to the default interval.
			if (cutSetIntervalsElement != null && cutSetIntervalsElement.HasElements)
			{
				var intervalsElement = cutSetIntervalsElement.Elements(ns + "Interval");
				foreach (var modelXElement in intervalsElement)
				{
					var cutSetTypeTemperature = CutSetTypeTemperature.CreateFromXml(cutSetType, modelXElement, "CutSetTypeTemperature");
					cutSetType.AddSimObject(cutSetTypeTemperature);
				}
			}
			else
			{
				cutSetType.AddDefaultCutSetTypeTemperature();
			}

			// The JSON string is regenerated after the intervals change, in both branches.
			cutSetType.GenerateJSONString();
		}

		private void ExtractParametricVariable(ICurveType curveType, XNamespace ns)
		{
			var parametersElement = this.element.Elements(ns + "Parameters");
			var parameterElements = parametersElement.Elements(ns + "Parameter");
			foreach (var modelXElement in parameterElements)
			{
				var curveTypeVariable = CurveTypeVariable.CreateFromXml(curveType, modelXElement, CurveVariableType.Parametric);
				curveType.AddSimObject(curveTypeVariable);
			}
		}

		private void ExtractCurveSet(ICurveType curveType, XNamespace ns)
		{
			var curveSetsElement = this.element.Elements(ns + "CurveSets");
			var curveSetElements = curveSetsElement.Elements(ns + "CurveSet");

			foreach (var modelXElement in curveSetElements)
			{
				var curveTypeCurveSet = CurveTypeCurveSet.CreateFromXml(curveType, modelXElement);
				curveType.AddSimObject(curveTypeCurveSet);
			}
		}

		private void ExtractCurveTable(ICurveType curveType, XNamespace ns)
		{
			var tablesElement = this.element.Elements(ns + "Tables");
			var tableElements = tablesElement.Elements(ns + "Table");
			foreach (var modelXElement in tableElements)
			{
				// Each Table must name its Dependent; AssertUtilities checks that it is non-empty
				// before the factory creates the table and adds it to the curve type.
				var dependent = (string) modelXElement.Element(ns + "Dependent");
				AssertUtilities.IsNotNullOrEmpty(dependent, "");

				CurveTypeTable.CreateFromXmlAndAddToOwner(curveType, modelXElement);
			}
		}
	
		public override void VisitGraphicalContainer(IGraphicalContainer graphicalContainer)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// The string cast is null only when no GraphicData element exists, so an empty
			// GraphicData still counts as present; each GraphicData element then creates one
			// graphical object registered under its name.
			if ((string)this.element.Element(ns + "GraphicData") != null)
			{
				var graphicDataElement = this.element.Elements(ns + "GraphicData");
				foreach (var graphicalObjectElement in graphicDataElement)
				{
					LmGraphicalObject graphicalObject = LmGraphicalObject.CreateFromXml(graphicalContainer, graphicalObjectElement);
					graphicalContainer.GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);
				}
			}

			// LoadGraphicData runs even when no GraphicData element was present.
			graphicalContainer.LoadGraphicData();
		}

		public override void VisitGraphicalObject(IGraphicalObject graphicalObject)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// Objects without an Icon are left untouched; with one, the double and string
			// dictionaries are cleared before the images set the Default entry again.
			if ((string)this.element.Element(ns + "Icon") == null)
			{
				return;
			}

			graphicalObject.DoublesDictionaryRaw.Clear();
			graphicalObject.StringsDictionary.Clear();

			// Get the default icon name (if preset)
			var defaultIcon = string.Empty;
			
			// DefaultIcon names the image that should become the default; empty text means none
			// was named.
			var defaultIconElement = this.element.Element(ns + "Icon").Element(ns + "DefaultIcon");
			if (defaultIconElement != null)
			{
				defaultIcon = defaultIconElement.Value;
			}

			// Images are processed in document order and each call gets the same defaultIcon; with
			// none named, each image matches its own name in turn, so the last image ends up as
			// the default.
			var imageElement = this.element.Elements(ns + "Icon").Elements(ns + "Images").Elements(ns + "Image");
			foreach (var element in imageElement)
			{
				ExtractIconImage(graphicalObject, element, ns, defaultIcon);
			}

			ValidateAndSetDefaultIconIfNeeded(graphicalObject, defaultIcon);
		}

		public override void VisitLibrary(ILibrary library)
		{
			// The root must be a Library element; help and drag-drop modes are read first, then
			// every child object is created and attached, and compilation starts only once all
			// children are attached.
			AssertUtilities.AreEqual("Library", this.element.Name.LocalName);
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			CollectHelpXmlInfo(library, ns);
			LoadModesForModelDragDrop(library, ns);
			LoadLibrarySequence(library);
			// Timestamps on the shared TimeRecorder mark the end of object creation and the end of
			// compilation.
			TimeRecorder.Instance.Timestamp("CreateFromXml");
			Compile(library);
			TimeRecorder.Instance.Timestamp("Compile");
		}

		private static void ValidateAndSetDefaultIconIfNeeded(IGraphicalObject graphicalObject, string defaultIcon)
		{
			// When a named default icon is not among the loaded images, the first entry the Icons
			// collection enumerates becomes the default, including its Default string value; with
			// no named default, or no icons, nothing changes.
			if (!string.IsNullOrEmpty(defaultIcon) && graphicalObject.Icons.Count > 0 && !graphicalObject.Icons.ContainsKey(defaultIcon))
			{
				var first = graphicalObject.Icons.First();
				defaultIcon = first.Key;
				graphicalObject.SetSValue("Default", first.Value);
				graphicalObject.DefaultIcon = defaultIcon;
			}
		}

		private static void ExtractIconImage(
			IGraphicalObject graphicalObject,
			XElement imageXElement,
			XNamespace ns,
			string defaultIcon)
		{
			// Each Image must have a Name child, which keys every per-image dictionary below.
			var name = imageXElement.Element(ns + "Name").Value;
			if (string.IsNullOrEmpty(defaultIcon))
			{
				// defaultIcon is a local copy, so this assignment only affects the current image,
				// making it the default when none was named.
				defaultIcon = name;
			}

			var condition = imageXElement.Element(ns + "Condition");
			// Conditions only get an entry for non-empty text.
			if (condition != null && !string.IsNullOrEmpty(condition.Value))
			{
				graphicalObject.Conditions[name] = condition.Value;
			}

			var drawing = string.Empty;
			var rendering = imageXElement.Element(ns + "Rendering");
			if (rendering != null)
			{
				var drawingElement = rendering.Element(ns + "Drawing");
				if (drawingElement != null)
				{
					// A Drawing with text content is used as is, while one holding only markup is
					// serialized node by node by ConvertInnerXml; the result is trimmed either
					// way.
					drawing = !string.IsNullOrEmpty(drawingElement.Value) ? drawingElement.Value : ConvertInnerXml(drawingElement);
					drawing = drawing.Trim();
				}
				else
				{
					// A Rendering without a Drawing is a load failure: it is logged and raised as
					// a FaultException with the ApplicationState code.
					var errorMessage =
						StringUtilities.FormatWith("Missing Drawing Element. Icon {0} Rendering element requires to have a Drawing element.", name);
					LogUtilities.LogError(errorMessage);

					throw new System.ServiceModel.FaultException(
						new System.ServiceModel.FaultReason(errorMessage),
						new System.ServiceModel.FaultCode("ApplicationState"),
						errorMessage);
				}
			}

			// An empty or absent drawing falls back to this fixed XAML image, so every icon name
			// gets an image.
			var image = !string.IsNullOrEmpty(drawing) ? drawing : 
			            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
			            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
			            "            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            " +
						"<Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" " +
			            "Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n\t\t\t            " +
						"<Path.Fill>\r\n\t\t\t\t            " +
						"<LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n\t\t\t\t\t            " +
						"<LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            " +
						"<GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            " +
						"<GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            " +
						"<LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t            </Canvas>\r\n            </Viewbox>";

			if (name == defaultIcon)
			{
				graphicalObject.SetSValue("Default", image);
				graphicalObject.DefaultIcon = name;
			}
			graphicalObject.Icons[name] = image;
			// Each image gets the next number after the current maximum: with existing ids 1 and 2
			// the new image gets 3, the first image on an empty object gets 1, and reloading a
			// name moves it to a new higher number.
			var maxId = graphicalObject.SequenceIds.Any() ? graphicalObject.SequenceIds.Max(s => s.Value) : 0;
			graphicalObject.SequenceIds[name] = maxId + 1;

			// Old graphics do not set the icon id when creating graphic.
			if (graphicalObject.IntsDictionary.Count == 0)
			{
				// Init the icon id to current sequence id.
				graphicalObject.IntsDictionary.Add("SequenceId", graphicalObject.SequenceId);
			}

			var descriptionXElement = imageXElement.Element(ns + "Description");
			if (descriptionXElement != null)
			{
				graphicalObject.Descriptions[name] = descriptionXElement.Value;
			}

			// Ports are read per image and stored under that image's name.
			ExtractIconPorts(graphicalObject, imageXElement, ns, name);
		}

		private static void ExtractIconPorts(IGraphicalObject graphicalObject, XElement imageXElement, XNamespace ns, string name)
		{
			var portsElements = imageXElement.Elements(ns + "Ports").Elements(ns + "Port");
			var portDataList = new List<NamedPoint>();
			foreach (var modelXElement in portsElements)
			{
				var x2 = 0.0;
				var y2 = 0.0;
				var isPointPort = false;
				var orientation = Orientation.UnSpecified;
				// Each Port needs Name, X and Y children; numbers use the invariant culture, and a
				// failed TryParse leaves the coordinate at 0.
				double.TryParse(modelXElement.Element(ns + "X").Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var x);
				double.TryParse(modelXElement.Element(ns + "Y").Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var y);
				// X2 and Y2 are optional and stay 0 when absent or unparseable.
				var x2Element = modelXElement.Element(ns + "X2");
				if (x2Element != null)
				{
					double.TryParse(x2Element.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var x2Value);
					x2 = x2Value;
				}

				var y2Element = modelXElement.Element(ns + "Y2");
				if (y2Element != null)
				{
					{
						double.TryParse(y2Element.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var y2Value);
						y2 = y2Value;
					}
				}

				var isPointPortElement = modelXElement.Element(ns + "IsPointPort");
				if (isPointPortElement != null)
				{
					// bool.TryParse overwrites its out value on failure, so unparseable
					// IsPointPort text gives false.
					bool.TryParse(isPointPortElement.Value, out isPointPort);
				}

				var orientationElement = modelXElement.Element(ns + "Orientation");
				if (orientationElement != null)
				{
					// Enum.TryParse also overwrites on failure, so unparseable Orientation text
					// gives the enum's zero value, which replaces the UnSpecified default set
					// above.
					Enum.TryParse(orientationElement.Value, out orientation);
				}

				var portData = new NamedPoint
				{
					Name = modelXElement.Element(ns + "Name").Value,
					X = x,
					Y = y,
					X2 = x2,
					Y2 = y2,
					IsPointPort = isPointPort,
					Orientation = orientation
				};
				portDataList.Add(portData);
			}
			// The image's port list is replaced, not merged, each time the image is loaded.
			graphicalObject.PortsData[name] = portDataList;
		}


		private void LoadLibrarySequence(ILibrary library)
		{
			// Created objects are grouped by kind and keyed by SequenceId; models and ports share
			// one dictionary, and Dictionary.Add throws on a repeated key, so ids must be unique
			// within each dictionary.
			var libModels = new Dictionary<int, ILmModelBase>();
			var libFluids = new Dictionary<int, IFluidType>();
			var libCurves = new Dictionary<int, ICurveType>();
			var libCutSets = new Dictionary<int, ICutSetType>();
			var libAssays = new Dictionary<int, IAssayType>();

			var sequenceId = 0;
			// Only direct children whose qualified name is one of the six kinds are created, and
			// other child elements are ignored; sequenceId carries the last id handed to an object
			// that had none.
			foreach (var modelXElement in this.element.Elements())
			{
				switch (modelXElement.Name.ToString())
				{
					
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}Model":
					{
						sequenceId = CreateModelAndSetSequence(library, modelXElement, sequenceId, libModels);
						break;
					}
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}Fluid":
					{
						sequenceId = CreateFluidAndSetSequence(library, modelXElement, sequenceId, libFluids);
						break;
					}
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}Port":
					{
						sequenceId = CreatePortAndSetSequence(library, modelXElement, sequenceId, libModels);
						break;
					}
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}Curve":
					{
						sequenceId = CreateCurveAndSetSequence(library, modelXElement, sequenceId, libCurves);
						break;
					}
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}CutSet":
					{
						sequenceId = CreateCutSetAndSetSequence(library, modelXElement, sequenceId, libCutSets);
						break;
					}
					case "{http://ZaldeLin.Com/NextGenSim/Schema2.0.0}Assay":
					{
						sequenceId = CreateAssayAndSetSequence(library, modelXElement, sequenceId, libAssays);
						break;
					}
				}
			}

			// Children are attached only after all of them are created, in SequenceId order, and
			// assays then generate their preview data.
			AddChildsToLibrary(libModels, libFluids, libCurves, libCutSets, libAssays, library);

			LoadAssayPreviewData(libAssays);
		}

		private static void LoadAssayPreviewData(Dictionary<int, IAssayType> libAssays)
		{
			foreach (var assayKeyValue in libAssays)
			{
				// Preview data is generated after every assay has been attached to the library.
				assayKeyValue.Value.GenerateAssayDataBasedOnValidItemMessage();
			}
		}

		private static int CreateCurveAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, ICurveType> libCurve)
		{
			var curveType = CurveTypeFactory.CreateFromXml(library, modelXElement);
			// An object that already has a SequenceId keeps it, and one with 0 gets the next
			// counter value: for A with id 0, B with id 5 and C with id 0, A gets 1, B keeps 5 and
			// C gets 2.
			if (curveType.SequenceId == 0)
			{
				curveType.SequenceId = ++sequenceId;
			}

			libCurve.Add(curveType.SequenceId, curveType);
			return sequenceId;
		}

		private static int CreateCutSetAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, ICutSetType> libCutSet)
		{
			// Cut sets follow the same numbering rule as curves.
			var curveType = CutSetTypeFactory.CreateFromXml(library, modelXElement);
			if (curveType.SequenceId == 0)
			{
				curveType.SequenceId = ++sequenceId;
			}

			libCutSet.Add(curveType.SequenceId, curveType);
			return sequenceId;
		}

		private static int CreateAssayAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, IAssayType> libAssay)
		{
			var curveType = AssayTypeFactory.CreateFromXml(library, modelXElement);
			if (curveType.SequenceId == 0)
			{
				curveType.SequenceId = ++sequenceId;
			}

			libAssay.Add(curveType.SequenceId, curveType);
			return sequenceId;
		}

		private static int CreatePortAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, ILmModelBase> libModels)
		{
			// Ports are created by the model factory with the Port kind and stored with models,
			// sharing their sequence numbers.
			LmModelBase model = ModelFactory.CreateFromXml(library, modelXElement, "Port");
			if (model.SequenceId == 0)
			{
				model.SequenceId = ++sequenceId;
			}

			libModels.Add(model.SequenceId, model);
			return sequenceId;
		}

		private static int CreateFluidAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, IFluidType> libFluid)
		{
			ISimObject model = FluidFactory.CreateFromXml(library, modelXElement);
			if (model.SequenceId == 0)
			{
				model.SequenceId = ++sequenceId;
			}

			libFluid.Add(model.SequenceId, model as FluidType);
			return sequenceId;
		}

		private static int CreateModelAndSetSequence(
			ILibrary library,
			XElement modelXElement,
			int sequenceId,
			Dictionary<int, ILmModelBase> libModels)
		{
			ISimObject model = ModelFactory.CreateFromXml(library, modelXElement, "Model");
			if (model.SequenceId == 0)
			{
				model.SequenceId = ++sequenceId;
			}

			libModels.Add(model.SequenceId, model as LmModelBase);
			return sequenceId;
		}

		private static void AddChildsToLibrary(
			Dictionary<int, ILmModelBase> libModelPort,
			Dictionary<int, IFluidType> libFluid,
			Dictionary<int, ICurveType> libCurves,
			Dictionary<int, ICutSetType> libCutSets,
			Dictionary<int, IAssayType> libAssays,
			ILibrary library)
		{
			// Ids from all kinds are merged and sorted so objects are attached in ascending
			// SequenceId regardless of kind; model 1, fluid 2 and model 3 are added in that order.
			var allSequenceId = libModelPort.Select(i => i.Key).OrderBy(i => i).ToList();
			allSequenceId.AddRange(libFluid.Select(i => i.Key).OrderBy(i => i).ToList());
			allSequenceId.AddRange(libCurves.Select(i => i.Key).OrderBy(i => i).ToList());
			allSequenceId.AddRange(libCutSets.Select(i => i.Key).OrderBy(i => i).ToList());
			allSequenceId.AddRange(libAssays.Select(i => i.Key).OrderBy(i => i).ToList());

			foreach (var item in allSequenceId.OrderBy(item => item))
			{
				// An id shared by several kinds attaches them in the fixed order models and ports,
				// fluids, curves, cut sets, assays; a shared id also appears in the list more than
				// once, and the name check turns repeat visits into no-ops and keeps the first
				// object when two children share a name.
				if (libModelPort.TryGetValue(item, out var simObject))
				{
					// We need to do this because we may have duplicate port sequence Ids.
					if (!library.IsChildExists(simObject.Name))
						library.AddChild(simObject);
				}

				if (libFluid.TryGetValue(item, out var fluid))
				{
					if (!library.IsChildExists(fluid.Name))
						library.AddChild(fluid);
				}

				if (libCurves.TryGetValue(item, out var curve))
				{
					if (!library.IsChildExists(curve.Name))
						library.AddChild(curve);
				}

				if (libCutSets.TryGetValue(item, out var cutSetType))
				{
					if (!library.IsChildExists(cutSetType.Name))
						library.AddChild(cutSetType);
				}

				if (libAssays.TryGetValue(item, out var assayType))
				{
					if (!library.IsChildExists(assayType.Name))
						library.AddChild(assayType);
				}
			}
		}

		public override void VisitModel(ILmModelBase model)
		{
			// Submodel and port info is keyed Model1, Model2, Port1 and so on, compared ignoring
			// case, and is filled before children load because LoadSubmodels consumes it.
			var modelPorts =
				new Dictionary<string, SubmodelsXmlInfo>(StringComparer.OrdinalIgnoreCase);

			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			SetModelBaseProperties(model, ns);
			CollectHelpXmlInfo(model, ns);
			CollectSubmodelsXmlInfo(model, modelPorts, this.element, ns);
			LoadModelChildrenFromXml(model, modelPorts, this.element, ns);
		}

		private void SetModelBaseProperties(ILmModelBase model, XNamespace ns)
		{
			// A missing Direction defaults to In; a present value must exactly name an
			// LmModelDirectionType member.
			var dirString = (string) this.element.Element(ns + "Direction") ?? "In";
			// Unable to parse the string.  Verify we are getting valid "Direction".
			var direction = (LmModelDirectionType) Enum.Parse(typeof(LmModelDirectionType), dirString);
			model.Direction = direction;

			// Port line style, color and thickness are always written, as empty strings when
			// absent, so values from before the load are cleared.
			var portLineStyle = (string) this.element.Element(ns + "PortLineStyle") ?? string.Empty;
			model.PortLineStyle = portLineStyle;

			var portLineColor = (string) this.element.Element(ns + "PortLineColor") ?? string.Empty;
			model.PortLineColor = portLineColor;

			var portLineThickness = (string) this.element.Element(ns + "PortLineThickness") ?? string.Empty;
			model.PortLineThickness = portLineThickness;

			var isConnectionModel = (string) this.element.Element(ns + "IsConnectionModel");
		
			var isReplaceableModel = (string) this.element.Element(ns + "IsReplaceableModel");

			SetHideTypeFlag(model, ns);

			// NamePrefix, NameStartingNumber and SequenceId are only written when their elements
			// exist; the integer casts throw on non-integer text, including empty text.
			if (this.element.Element(ns + "NamePrefix") != null)
			{
				var namePrefix = (string) this.element.Element(ns + "NamePrefix");
				model.NamePrefix = namePrefix;
			}

			if (this.element.Element(ns + "NameStartingNumber") != null)
			{
				var nameStartingNumber = (int?) this.element.Element(ns + "NameStartingNumber");
				model.NameStartingNumber = nameStartingNumber;
			}

			if (this.element.Element(ns + "SequenceId") != null)
			{
				var sequenceId = (int) this.element.Element(ns + "SequenceId");
				model.SequenceId = sequenceId;
			}

			// IsConnectionModel and IsReplaceableModel use the absent-false, empty-true rule of
			// ParseForBoolPropertyValue.
			model.IsConnectionModel = ParseForBoolPropertyValue(isConnectionModel);
			model.IsReplaceableModel = ParseForBoolPropertyValue(isReplaceableModel);
		}

		private void SetHideTypeFlag(IGraphicalContainer gc, XNamespace ns)
		{
			// HideLibraryObject is preferred, and HideType is consulted only when it is absent;
			// with neither element the flag is cleared.
			string hideElement = (string)this.element.Element(ns + "HideLibraryObject") ?? (string)this.element.Element(ns + "HideType");
			gc.HideLibraryObject = ParseForBoolPropertyValue(hideElement);
		}

		private void SetCurveScaledProperty(ICurveType curve, XNamespace ns)
		{
			curve.Scaled = ParseForBoolPropertyValue((string)this.element.Element(ns + "Scaled"));
		}

		private void LoadCutSetBasicProperties(ICutSetType cutSet, XNamespace ns)
		{
			var dataEntryString = (string)this.element.Element(ns + "DataEntrySelection");
			// Enum.TryParse fails on null text, so a missing DataEntrySelection keeps the current
			// cut type.
			if (Enum.TryParse(dataEntryString, out TemperatureCutTypes cutType))
			{
				cutSet.TemperatureCutType = cutType;
			}

			// A missing or empty DisplayUnits falls back to the cut set's default temperature
			// unit, so the unit is set on every load.
			var unit = (string)this.element.Element(ns + "DisplayUnits");
			if (!string.IsNullOrEmpty(unit))
			{
				cutSet.TemperatureUnit = unit;
			}
			else
			{
				cutSet.TemperatureUnit = cutSet.DefaultTemperatureDisplayUnit;
			}

			if (double.TryParse((string)this.element.Element(ns + "InitialTemperature"), NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
			{
				cutSet.InitialTemperature = val;
			}

			var prefix = (string)this.element.Element(ns + "ComponentNamePrefix");
			if (!string.IsNullOrEmpty(prefix))
			{
				cutSet.NamePrefix = prefix;
			}
		}

		private static bool ParseForBoolPropertyValue(string value)
		{
			// Flag elements follow a three-way rule: absent gives false, an empty element gives
			// true, and other text goes through bool.TryParse, so "True" gives true and "yes"
			// gives false.
			if (value == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(value))
			{
				return true;
			}

			bool.TryParse(value, out var result);
			return result;
		}

		#region Parameters

		/// <summary>
		/// Visits the parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public override void VisitParameter(IParameter parameter)
		{
			//get namespace
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			var topElementTypeValue = (string) this.element.Element(ns + "Type");
			if (topElementTypeValue != null)
			{
				// These names are LmParameterDataType members used as is; any other Type text is
				// looked up as a variable type display name.
				var useEnumTypes = new List<string> {"Enumeration", "Integer", "FluidType", "String", "CurveType", "ModelType"};

				bool UseEnumFlag;
				if (useEnumTypes.Contains(topElementTypeValue))
				{
					UseEnumFlag = true;
				}
				else
				{
					UseEnumFlag = false;
				}

				if (UseEnumFlag)
				{
					// Two names get spaced display forms, FluidType becoming Fluid Type and
					// CurveType becoming Curve Type, while the data type is still parsed from the
					// unspaced text.
					parameter.ParameterType = topElementTypeValue == "FluidType" ? "Fluid Type" : topElementTypeValue == "CurveType" ? "Curve Type" : topElementTypeValue;

					parameter.ParameterDataType =
						(LmParameterDataType) Enum.Parse(typeof(LmParameterDataType), topElementTypeValue);
				}
				else
				{
					// it could have passed base check where string.IsNullOrWhitespace (or string.IsNullOrEmpty) is true but we demand a VariableType not a LmParameterDataType.
					parameter.ParameterDataType = LmParameterDataType.Variable;
					// An unknown display name leaves ParameterType empty instead of failing.
					var displayName = SystemVariableTypes.GetVariableTypeObjectByDisplayName(topElementTypeValue);
					parameter.ParameterType = displayName != null ? displayName.VarType : string.Empty;
				}
			}
			else
			{
				// A parameter without Type is loaded as a variable parameter and flagged with
				// HasError, and loading continues.
				parameter.ParameterDataType = LmParameterDataType.Variable;
				parameter.HasError = true;
			}

			parameter.AssignParameterTypeDefaults();

			// getting each flag value
			VisitParameterBool(parameter, ns);

			var defaultElement = this.element.Element(ns + "Default");
			var minElement = this.element.Element(ns + "Min");
			var maxElement = this.element.Element(ns + "Max");
			parameter.LoadFromXmlParameterDataType(this.element, defaultElement, ns, maxElement, minElement, false);


			var dimensionElement = this.element.Element(ns + "Dimension");
			if (dimensionElement != null)
			{
				parameter.Dimension = !string.IsNullOrEmpty(dimensionElement.Value) ? dimensionElement.Value : string.Empty;
			}

			var groupElement = this.element.Element(ns + "Group");
			if (groupElement != null)
			{
				parameter.Group = !string.IsNullOrEmpty(groupElement.Value) ? groupElement.Value : string.Empty;
			}

			// Badge, error state and min/max checks run last, once type, flags, values, dimension
			// and group are all loaded.
			parameter.UpdateBadgeColor();
			parameter.UpdateError();
			parameter.ValidateParameterMinMax();
		}

		internal static string GetTypeName(IParameter parent, XElement xmlValue, bool isSimulation)
		{
			// A null element reads as empty and is returned unchanged, and names containing a dot
			// are returned as is; a bare name gets the first key level: for level Lib and value
			// Pump, simulations and parents in the simulation namespace give Lib.Models.Pump,
			// other parents Lib.Pump.
			var val = (string) xmlValue ?? string.Empty;

			var typeIndex = val.IndexOf('.');
			if (!string.IsNullOrEmpty(val) && typeIndex < 0 && isSimulation)
			{
				val = parent.PrimaryKey.OriginalLevels[0] + ".Models." + val;
			}
			else if (!string.IsNullOrEmpty(val) && typeIndex < 0 && !isSimulation)
			{
				var owningKey = parent.PrimaryKey;
				if (typeIndex < 0 && owningKey.InSimulationNamespace)
				{
					val = owningKey.OriginalLevels[0] + ".Models." + val;
				}
				else
				{
					val = owningKey.OriginalLevels[0] + "." + val;
				}
			}

			return val;
		}

		internal static string GetNameFromTypeName(IParameter parent, string typeName)
		{
			// Strip off the LibraryName and insert the new library name from the model.  This enables evolving Legacy Simulations.
			var modelLevels = (((LmModelBase)parent.Owner).ModelType).Split(':')[1].Split('.');
			if (modelLevels.Length >= 2)
			{
				typeName = modelLevels[0] + "." + modelLevels[1] + "." + typeName;
			}

			return typeName;
		}

		/// <summary>
		/// Loads the parameter flags.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="ns">The namespace.</param>
		private void VisitParameterBool(IParameter parameter, XNamespace ns)
		{
			// For Required and Favorite an empty element means true, other text goes through the
			// XML boolean cast, which throws on non-boolean text, and absent elements leave the
			// flag unchanged.
			var isChangeElement = this.element.Element(ns + "Required");
			if (isChangeElement != null)
			{
				if (string.IsNullOrEmpty(isChangeElement.Value))
				{
					parameter.IsChangeRequired = true;
				}
				else
				{
					parameter.IsChangeRequired = (bool)isChangeElement;
				}
			}

			var isFavoriteElement = this.element.Element(ns + "Favorite");
			if (isFavoriteElement != null)
			{
				if (string.IsNullOrEmpty(isFavoriteElement.Value))
				{
					parameter.IsFavorite = true;
				}
				else
				{
					parameter.IsFavorite = (bool)isFavoriteElement;
				}
			}

			var parElements = this.element.Elements();
			// Invariant and Revertible exclude each other: whichever appears later among the child
			// elements, with names compared ignoring case, decides which one is examined; for
			// children Revertible then Invariant, Invariant wins, and with neither the Revertible
			// branch finds nothing.
			var names = (from b in parElements select b.Name.LocalName).ToList();

			var isInvariant = names.FindIndex(delegate(string b) { return b.Equals("Invariant", StringComparison.OrdinalIgnoreCase); });
			var isRevertible =
				names.FindIndex(delegate(string b) { return b.Equals("Revertible", StringComparison.OrdinalIgnoreCase); });

			if (isInvariant > isRevertible)
			{
				var isInvarXElement = this.element.Element(ns + "Invariant");
				// Only an empty element sets the type, so Invariant containing true is ignored
				// here, and this lookup is case-sensitive and namespace-qualified.
				if (isInvarXElement != null && string.IsNullOrEmpty(isInvarXElement.Value))
				{
					parameter.InvariantType = InvariantType.InvariantAtSolution;
				}
			}
			else
			{
				var isRevertibleXElement = this.element.Element(ns + "Revertible");
				if (isRevertibleXElement != null && string.IsNullOrEmpty(isRevertibleXElement.Value))
				{
					parameter.InvariantType = InvariantType.InvariantUntilAdjusted;
				}
			}

			// Global and UplevelReference also switch on only for empty elements and are never
			// switched off here.
			var isGlobalElement = this.element.Element(ns + "Global");
			if (isGlobalElement != null && string.IsNullOrEmpty(isGlobalElement.Value))
			{
				parameter.IsGlobal = true;
			}

			var isUplevelReferenceElement = this.element.Element(ns + "UplevelReference");
			if (isUplevelReferenceElement != null && string.IsNullOrEmpty(isUplevelReferenceElement.Value))
			{
				parameter.ConnectToTopLevel = true;
			}
		}
		#endregion

		public override void VisitSimObject(ISimObject simObject)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// Each shared field is written only when present, so absent elements leave existing
			// values, and Version is read only for libraries.
			var description = (string) this.element.Element(ns + "Description");
			if (description != null)
			{
				simObject.Description = description;
			}

			var library = simObject as ILibrary;
			if (library != null)
			{
				var version = (string) this.element.Element(ns + "Version");
				if (version != null)
				{
					library.Version = version;
				}
			}

			var condition = (string) this.element.Element(ns + "Condition");
			if (condition != null)
			{
				simObject.ConditionName = condition;
			}

			var sequenceIdElement = this.element.Element(ns + "SequenceId");
			if (sequenceIdElement != null)
			{
				var sequenceId = (int) sequenceIdElement;
				// The (int) cast throws on non-integer text, and a SequenceId of zero or less is
				// ignored, keeping the current id.
				if (sequenceId > 0)
				{
					simObject.SequenceId = sequenceId;
				}
			}
		}

		private void LoadModesForModelDragDrop(ILibrary library, XNamespace nameSpace)
		{
			// Each mode is a presence flag that is only ever set to true here; missing elements do
			// not clear a mode.
			var modeDictionaryElement = this.element.Element(nameSpace + "ModesForModelDragDropWarning");
			if (modeDictionaryElement != null)
			{
				if (modeDictionaryElement.Element(nameSpace + "Process") != null)
				{
					library.ModesForModelDragDropWarning.Process = true;
				}

				if (modeDictionaryElement.Element(nameSpace + "FluidFlow") != null)
				{
					library.ModesForModelDragDropWarning.FluidFlow = true;
				}

				if (modeDictionaryElement.Element(nameSpace + "Dynamics") != null)
				{
					library.ModesForModelDragDropWarning.Dynamics = true;
				}

			}
		}

		/// <summary>
		/// Visits the variable.
		/// </summary>
		/// <param name="variable">The variable.</param>
		public override void VisitVariable(IVariable variable)
		{
			LoadFromXmlVariableBooleanProperties(variable, this.element);
			LoadFromXmlScalarVector(variable, this.element);
			LoadFromXmlMinMaxValue(variable, this.element);
			LoadFromXmlVarType(variable);

			LoadFromXmlVariableGroup(variable);
		}

		/// <summary>
		/// Visits the group.
		/// </summary>
		/// <param name="group">The group.</param>
		public override void VisitGroup(IGroup group)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var isExpandedByDefaultElement = this.element.Element(ns + "IsExpandedByDefault");
			// Only non-empty text that parses as a boolean changes IsExpandedByDefault, and the
			// setter is reached through the concrete Group class.
			if (!String.IsNullOrEmpty(isExpandedByDefaultElement?.Value))
			{
				if (bool.TryParse(isExpandedByDefaultElement.Value, out var blnIsExpandedByDefault))
				{
					((Group) group).IsExpandedByDefault = blnIsExpandedByDefault;
				}
			}
		}

		private void LoadFromXmlVariableGroup(IVariable variable)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var groupElement = this.element.Element(ns + "Group");
			if (groupElement != null)
			{
				// A present but empty Group sets an empty string, while an absent element keeps
				// the current group.
				variable.Group = !string.IsNullOrEmpty(groupElement.Value) ? groupElement.Value : string.Empty;
			}
		}

		private static void CollectSubmodelsXmlInfo(
			ILmModelBase model,
			Dictionary<string, SubmodelsXmlInfo> modelPorts,
			XContainer element,
			XNamespace ns)
		{
			// Generated names only need to be unique within one kind, so the name table is cleared
			// between models and ports while the shared info table keeps every entry, keyed by
			// kind and position.
			var modelsUniqueName = new Dictionary<string, SubmodelsXmlInfo>(StringComparer.OrdinalIgnoreCase);
			var index = 0;
			foreach (var modelXElement in element.Elements(ns + "Models").Elements(ns + "Model"))
			{
				index++;
				UpdateSubmodels(model, modelPorts, modelXElement, ns, "Model", modelsUniqueName, index);
			}

			modelsUniqueName.Clear();
			index = 0;
			foreach (XElement modelXElement in element.Elements(ns + "Ports").Elements(ns + "Port"))
			{
				index++;
				UpdateSubmodels(model, modelPorts, modelXElement, ns, "Port", modelsUniqueName, index);
			}

			// Port coordinates are applied once all ports are collected.
			LoadFromXmlPortXY(modelPorts, ns, element);
		}

		private static void Compile(ILibrary library)
		{
			foreach (var model in library.Children)
			{
				// Each child compiles with its own WorkInProgress: libraries and LmModelBase
				// instances through their own Compile, fluid types through the static
				// FluidType.Compile, and other kinds are skipped.
				var wip = new WorkInProgress();
				{
					if (model is Library library1)
					{
						library1.Compile(wip);
					}
					else if (model as LmModelBase is LmModelBase modelBase)
						modelBase.Compile(wip, false);
					else if (model is FluidType)
						FluidType.Compile(wip);
				}
			}
		}

		/// <summary>
		/// Converts the inner XML.  Used so that we can get the ZaldeLin xml compatible strings we use place on the server side to the UI.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		private static string ConvertInnerXml(XContainer element)
		{
			// Appends the string form of each child node in order, which keeps nested markup
			// intact, and frees the pooled builder after reading its text.
			var returnBuilder = PooledStringBuilder.GetInstance();
			var builder = returnBuilder.Builder;
			foreach (var node in element.Nodes())
			{
				builder.Append(node);
			}

			return returnBuilder.ToStringAndFree();
		}

		private static void LoadModelChildrenFromXml(
			ILmModelBase model,
			Dictionary<string, SubmodelsXmlInfo> modelPorts,
			XContainer element,
			XNamespace ns)
		{
			// The two Setup calls run only after ports, submodels, parameters and conditions
			// exist; connections, variables, equations, externals, groups and messages are added
			// afterwards.
			LoadFromXmlPort(model, ns, element);
			LoadSubmodels(model, modelPorts);
			LoadParameters(model, element, ns);
			LoadConditions(model, element, ns);
			model.SetupConditionsReferencedBySubmodels();
			model.SetupConditionsReferencedByPorts();
			LoadConnections(model, element, ns);
			LoadVariables(model, element, ns);
			LoadEquations(model, element, ns);
			LoadExternals(model, element, ns);
			LoadGroups(model, element, ns);
			LoadCustomMessages(model, element, ns);
		}

		private static void LoadExternals(ILmModelBase model, XContainer element, XNamespace ns)
		{
			// Each Load helper gathers items from every matching container element, builds each
			// one and adds only names the model does not have yet, so the first item with a given
			// name wins and later duplicates are discarded.
			var allExternals = element.Elements(ns + "Externals");
			var allExternalItems = new List<XElement>();

			foreach (var resultExtques in allExternals)
			{
				allExternalItems.AddRange(resultExtques.Elements(ns + "External"));
			}

			foreach (var modelXElement in allExternalItems)
			{
				var simObject = ExternalDllInterface.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadEquations(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allEquations = element.Elements(ns + "Equations");
			var allEquationItems = new List<XElement>();

			foreach (var resultEquations in allEquations)
			{
				allEquationItems.AddRange(resultEquations.Elements(ns + "Equation"));
			}

			foreach (var modelXElement in allEquationItems)
			{
				var simObject = EquationFactory.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					// CheckEquation runs only for equations that are actually added.
					simObject.CheckEquation();
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadVariables(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allVariables = element.Elements(ns + "Variables");
			var allVariableItems = new List<XElement>();

			foreach (var resultVariables in allVariables)
			{
				allVariableItems.AddRange(resultVariables.Elements(ns + "Variable"));
			}

			foreach (var modelXElement in allVariableItems)
			{
				var simObject = VariableTemplate.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadConnections(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allConnections = element.Elements(ns + "Connections");
			var allConnectionItems = new List<XElement>();

			foreach (var resultConnect in allConnections)
			{
				allConnectionItems.AddRange(resultConnect.Elements(ns + "Connection"));
			}

			foreach (var modelXElement in allConnectionItems)
			{
				var simObject = ConnectionFactory.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					// CheckConnection likewise runs only for connections that are actually added.
					simObject.CheckConnection();
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadConditions(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allConditions = element.Elements(ns + "Conditions");
			var allConditionItems = new List<XElement>();

			foreach (var resultCondition in allConditions)
			{
				allConditionItems.AddRange(resultCondition.Elements(ns + "Condition"));
			}

			foreach (var modelXElement in allConditionItems)
			{
				var simObject = ConditionFactory.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadParameters(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allParameters = element.Elements(ns + "Parameters");
			var allParameterItems = new List<XElement>();

			foreach (var resultParameters in allParameters)
			{
				allParameterItems.AddRange(resultParameters.Elements(ns + "Parameter"));
			}

			foreach (var modelXElement in allParameterItems)
			{
				var simObject = ParameterFactory.CreateFromXml(model, modelXElement);
				if (!model.HaveSimObject(simObject.Name))
				{
					model.AddSimObject(simObject);
				}
			}
		}

		private static void LoadCustomMessages(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allMessages = element.Elements(ns + "Messages");
			var allMessageItems = new List<XElement>();

			foreach (var resultParameters in allMessages)
			{
				allMessageItems.AddRange(resultParameters.Elements(ns + "Message"));
			}

			foreach (var modelXElement in allMessageItems)
			{
				// Messages without a Name are skipped; the rest are filled by a nested LoadFrom
				// over their own element before the duplicate-name check.
				var name = (string) modelXElement.Element(ns + "Name");
				if (!string.IsNullOrEmpty(name))
				{
					var simObject = new CustomMessageType(model, name);
					Visitors.LoadFromXmlVisitor.LoadFrom(simObject, modelXElement);
					if (!model.HaveSimObject(simObject.Name))
					{
						model.AddSimObject(simObject);
					}
				}
			}
		}

		// NOTE: This creates groups and adds them to the model.
		// In all ways, this logic mirrors what you see immediately above for custom messages.
		private static void LoadGroups(ILmModelBase model, XContainer element, XNamespace ns)
		{
			var allGroups = element.Elements(ns + "Groups");
			var groupItems = new List<XElement>();

			foreach (var container in allGroups)
			{
				groupItems.AddRange(container.Elements(ns + "Group"));
			}

			foreach (var modelXElement in groupItems)
			{
				var name = (string)modelXElement.Element(ns + "Name");
				if (model != null && !string.IsNullOrEmpty(name))
				{
					// The model is cast to IModelType for the Group constructor; nameless groups
					// are skipped and the rest are filled by a nested LoadFrom.
					var group = new Group((IModelType)model, name);
					Visitors.LoadFromXmlVisitor.LoadFrom(group, modelXElement);
					if (!model.HaveSimObject(group.Name))
					{
						model.AddSimObject(group);
					}
				}
			}
		}

		/// <summary>
		/// Loads from XML variable boolean properties.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="container">The container.</param>
		private static void LoadFromXmlVariableBooleanProperties(IVariable variable, XContainer container)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

			LoadVariableSpecification(variable, container, ns);

			// LoadVariableBool gives false for an absent element and never null, so every flag
			// here is written on each load: absent clears it, empty sets it, and other text uses
			// the XML boolean cast.
			bool? isChange = LoadVariableBool(container, ns, "Required");
			if (isChange.HasValue)
			{
				variable.IsChangeRequired = isChange.Value;
			}

			bool? isFavorite = LoadVariableBool(container, ns, "Favorite");
			if (isFavorite.HasValue)
			{
				variable.IsFavorite = isFavorite.Value;
			}

			bool? isGlobal = LoadVariableBool(container, ns, "Global");
			if (isGlobal.HasValue)
			{
				variable.IsGlobal = isGlobal.Value;
			}

			bool? isInvariant = LoadVariableBool(container, ns, "Invariant");
			if (isInvariant.HasValue)
			{
				variable.IsInvariant = isInvariant.Value;
			}

			bool? isUplevelReference = LoadVariableBool(container, ns, "UplevelReference");
			if (isUplevelReference.HasValue)
			{
				variable.ConnectToTopLevel = isUplevelReference.Value;
			}

			bool? isTotalized = LoadVariableBool(container, ns, "TotalizedVariable");
			if (isTotalized.HasValue)
			{
				variable.TotalizedVariable = isTotalized.Value;
			}
		}

		private static void LoadVariableSpecification(IVariable variable, XContainer container, XNamespace ns)
		{
			// Each simulation mode reads its own element, where an empty element or true enables
			// the spec and the Lock attribute sets the lock option.
			var ps = LoadVariableSpecification(container, ns, "ProcessMode");
			variable.LoadSpec(SimulationMode.Process, ps.Item1);
			variable.ProcessSpecificationLocked = ps.Item2;

			var ps1 = LoadVariableSpecification(container, ns, "FluidFlowMode");
			variable.LoadSpec(SimulationMode.FluidFlow, ps1.Item1);
			variable.FluidFlowSpecificationLocked = ps1.Item2;

			var ps2 = LoadVariableSpecification(container, ns, "DynamicMode");
			variable.LoadSpec(SimulationMode.Dynamics, ps2.Item1);
			variable.DynamicsSpecificationLocked = ps2.Item2;
		}

		private static bool? LoadVariableBool(XContainer container, XNamespace ns, string property)
		{
			bool? flag = false;

			var element = container.Element(ns + property);
			if (element != null)
			{
				if (string.IsNullOrEmpty(element.Value))
				{
					flag = true;
				}
				else
				{
					flag = (bool)element;
				}
			}

			return flag;
		}

		private static Tuple<bool, VariableSpecificationLockOptions> LoadVariableSpecification(XContainer container, XNamespace ns, string mode)
		{
			bool flag = false;
			VariableSpecificationLockOptions psLocked = VariableSpecificationLockOptions.Editable;

			var element = container.Element(ns + mode);
			if (element != null)
			{
				if (string.IsNullOrEmpty(element.Value))
				{
					flag = true;
				}
				else
				{
					flag = (bool)element;
				}

				// Lock Always makes the spec permanently not editable, One makes it not editable
				// once, and any other or missing value keeps Editable.
				var lockElement = (string)element.Attribute("Lock");
				if (lockElement != null)
				{
					if (lockElement == "Always")
					{
						psLocked = VariableSpecificationLockOptions.AlwaysNotEditable;
					}
					else if (lockElement == "One")
					{
						psLocked = VariableSpecificationLockOptions.NotEditableOnce;
					}
				}
			}

			return new Tuple<bool, VariableSpecificationLockOptions>(flag, psLocked);
		}

		private static void LoadFromXmlMinMaxValue(IVariable variable, XContainer container)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			// Max is set before min and default, and validation runs only once all three are in
			// place.
			SetVariableMaxValue(variable, container, ns);
			SetVariableMinValue(variable, container, ns);
			SetVariableDefault(variable, container, ns);

			variable.ValidateVariableMinMax();
		}

		private static void SetVariableMinValue(IVariable variable, XContainer container, XNamespace ns)
		{
			var minDoc = container.Element(ns + "Min");
			if (minDoc != null)
			{
				// Min and Max are checked with the invariant culture and then cast with XML rules.
				// Text that is not a number is kept as a fluid-type link name.
				if (double.TryParse(minDoc.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				{
					variable.MinimumValue.Value = (double)minDoc;
				}
				else
				{
					variable.FluidTypeLinkVariableMin = minDoc.Value;
				}
			}
		}

		private static void SetVariableMaxValue(IVariable variable, XContainer container, XNamespace ns)
		{
			var maxDoc = container.Element(ns + "Max");
			if (maxDoc != null)
			{
				if (double.TryParse(maxDoc.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				{
					variable.MaximumValue.Value = (double)maxDoc;
				}
				else
				{
					variable.FluidTypeLinkVariableMax = maxDoc.Value;
				}
			}
		}

		private static void SetVariableDefault(IVariable variable, XContainer container, XNamespace ns)
		{
			var defaultDoc = container.Element(ns + "Default");
			if (defaultDoc != null)
			{
				// A numeric default becomes both the default and the current value and marks the
				// value as used; other text is taken as a fluid-type link, and an empty element
				// gives an empty link.
				if (double.TryParse(defaultDoc.Value, NumberStyles.Any,
					CultureInfo.InvariantCulture, out var val))
				{
					variable.DefaultValue = val;
					variable.Value = val;
					variable.UsingValue = true;
				}
				else
				{
					variable.FluidTypeLinkVariable = !string.IsNullOrEmpty(defaultDoc.Value) ? defaultDoc.Value : string.Empty;
				}
			}
		}

		/// <summary>
		/// Loads from XML port.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="ns">The namespace.</param>
		/// <param name="element">The element.</param>
		private static void LoadFromXmlPort(ILmModelBase model, XNamespace ns, XContainer element)
		{
			// The model must be an LmModelBase to reach its port templates; with no templates
			// there is nothing to position.
			ILmReadOnlySimObjectDictionary<LmModelBase> dictionary = ((LmModelBase)model).PortTemplateDictionary;
			if (!dictionary.Any())
			{
				return;
			}

			// HACK: This is a hack to dig the Ports out of the icon file, since graphics is encapsulated out for evolution needs and will later be fixed when the model's dictionary is adapted.
			IEnumerable<XElement> portElements = element.Elements(ns + "GraphicData").Elements(ns + "Icon").Elements(ns + "Images").Elements(ns + "Image").Elements(ns + "Ports").Elements(ns + "Port");
			// Ports from every image are applied in turn, so a later image's port with the same
			// name is applied after the earlier one.
			foreach (var portElement in portElements)
			{
				LoadPort(ns, portElement, dictionary);
			}
		}

		private static void LoadFromXmlPortXY(
			Dictionary<string, SubmodelsXmlInfo> modelPorts,
			XNamespace ns,
			XContainer element)
		{
			// HACK: This is a hack to dig the Ports out of the icon file, since graphics is encapsulated out for evolution needs and will later be fixed when the model's dictionary is adapted.
			if (modelPorts.Count == 0)
			{
				return;
			}

			// Unlike LoadFromXmlPort, only the first Image under GraphicData, Icon and Images
			// supplies coordinates here.
			XElement firstImageElement = GetTheFirstImageElementFromIcon(ns, element);

			if (firstImageElement == null) return;
			foreach (var portElement in firstImageElement.Elements(ns + "Ports").Elements(ns + "Port"))
			{
				var name = (string)portElement.Element(ns + "Name");
				if (name != null)
				{
					var condition = (string)portElement.Element(ns + "Condition");

					foreach (var submodel in modelPorts.Values)
					{
						// Names and conditions match ignoring case: a port element with a
						// condition positions only ports whose condition matches, and one without
						// a condition positions every port of that name, so for two Out ports with
						// conditions A and B, Out with condition b positions only the second.
						if (submodel.IsPort &&
							(submodel.SubName.ToUpperInvariant() == name.ToUpperInvariant()))
						{
							if (!string.IsNullOrEmpty(condition) &&
								!string.IsNullOrEmpty(submodel.ConditionName) &&
								(submodel.ConditionName.ToUpperInvariant() == condition.ToUpperInvariant()))
							{
								submodel.LoadFromXmlPortCoordinate(portElement);
							}
							else if (string.IsNullOrEmpty(condition))
							{
								submodel.LoadFromXmlPortCoordinate(portElement);
							}
						}
					}
				}
			}
		}

		private static XElement GetTheFirstImageElementFromIcon(XNamespace ns, XContainer element)
		{
			XElement imageElement = null;
			var graphicElement = element.Element(ns + "GraphicData");
			if (graphicElement != null)
			{
				var iconElement = graphicElement.Element(ns + "Icon");
				if (iconElement != null)
				{
					var imagesElement = iconElement.Element(ns + "Images");
					if (imagesElement != null)
					{
						imageElement = imagesElement.Element(ns + "Image");
					}
				}
			}

			return imageElement;
		}

		/// <summary>
		/// Loads from XML scalar vector.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="container">The container.</param>
		private static void LoadFromXmlScalarVector(IVariable variable, XContainer container)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var dimensionElement = container.Element(ns + "Dimension");
			if (dimensionElement != null)
			{
				variable.Dimension = !string.IsNullOrEmpty(dimensionElement.Value) ? dimensionElement.Value : string.Empty;
				return;
			}

			// Dimension wins over ArraySize: an ArraySize of 3 gives the dimension "3" only when
			// no Dimension element exists, and with neither element the dimension is empty.
			var arraySize = (int?)container.Element(ns + "ArraySize");
			if (arraySize.HasValue)
			{
				variable.Dimension = arraySize.Value.ToString(CultureInfo.InvariantCulture);
				return;
			}

			variable.Dimension = string.Empty;
		}

		/// <summary>
		/// Loads from XML var type.
		/// </summary>
		/// <param name="variable">The variable.</param>
		private static void LoadFromXmlVarType(IVariable variable)
		{
			var displayUnit = string.Empty;
			// ValidateVarTypeError returns the variable's type or null; its display unit becomes
			// the default unit, and the explicit unit value is cleared so the default is used.
			var currentVar = variable.ValidateVarTypeError();
			if (currentVar != null)
			{
				displayUnit = currentVar.DisplayUnit;
			}

			variable.UnitsOfMeasure.TheDefault = displayUnit;
			variable.UnitsOfMeasure.Value = null;
			variable.UnitsOfMeasure.UseTheValue = false;
		}

		/// <summary>
		/// Loads from XML port.
		/// </summary>
		/// <param name="ns">The namespace.</param>
		/// <param name="modelXElement">The model x element.</param>
		/// <param name="portTemplateDictionary">The port template dictionary.</param>
		private static void LoadPort(XNamespace ns, XElement modelXElement, ILmReadOnlySimObjectDictionary<LmModelBase> portTemplateDictionary)
		{
			var portElementName = (string) modelXElement.Element(ns + "Name");
			if (portElementName == null)
			{
				return;
			}

			// Ports without a Name or without a matching template are skipped, and coordinates go
			// to the template's ParentCanvas graphical object when it has one.
			var port = portTemplateDictionary[portElementName];
			if (port == null)
			{
				return;
			}

			var graphicalObect = port.GetGraphicalObject("ParentCanvas");
			graphicalObect?.LoadFromXmlPort(ns, modelXElement);
		}

		private static void LoadSubmodels(
			ILmModelBase model1,
			Dictionary<string, SubmodelsXmlInfo> modelPorts)
		{
			// This dictionary is local to one call, so the update branch only runs when two
			// collected entries share a ModelIdentifyName, and the later entry then updates the
			// model created for the earlier one.
			LmSimObjectDictionary<LmModelBase> submodelsDictionary = new LmSimObjectDictionary<LmModelBase>();
			foreach (var submodel in modelPorts.Values)
			{
				LmModelImplementationType implementationType = LmModelImplementationType.Model;
				if (submodel.IsPort)
				{
					implementationType = LmModelImplementationType.Port;
				}

				var modelIdentifyName = submodel.ModelIdentifyName;
				var libraryName = submodel.LibraryName;
				var subtype = submodel.Subtype;

				PrimaryKey modelTypeKey = null;
				// A type key is computed only when the owner is a Library: in the simulation
				// namespace a subtype with an empty library name or the name Models is keyed under
				// the owner, otherwise library and subtype form a library key, and without both
				// the key stays null.
				var simulation = model1.Owner as Library;
				if (simulation != null)
				{
					var modelPrimaryKey = model1.Owner.PrimaryKey;
					if (modelPrimaryKey.InSimulationNamespace && subtype != null && (string.IsNullOrEmpty(libraryName) || libraryName == "Models"))
					{
						modelTypeKey = new PrimaryKey(modelPrimaryKey, subtype);
					}
					else if (libraryName != null && subtype != null)
					{
						modelTypeKey = new PrimaryKey(NamespaceKey.KeyNamespace.Library, libraryName, subtype);
					}
				}

				if (submodelsDictionary.TryGetSimObject(modelIdentifyName, out var submodelOutput))
				{
					if (submodelOutput != null)
					{
						UpdateSubmodels(submodelOutput, submodel);
						if (submodelOutput.ModelType != null && !Equals(submodelOutput.ModelTypeKey, modelTypeKey))
						{
							// model type key should be null for an old simulation file. 
							// need this for evolving old file in which there was no libraryname stored in model type key.
							submodelOutput.ModelTypeKey = modelTypeKey;
							submodelOutput.ModelTypeParameter = submodel.ModelTypeParameter;
						}
					}
				}
				else
				{
					if (simulation == null)
					{
						// This code path is called when the submodels are being loaded on the SimCentral UI side
						submodelOutput = ModelFactory.CreateModel(model1.Owner, modelIdentifyName, model1.Implementation, null);
						submodelOutput.SubmodelName = submodel.SubName;
						model1.AddSimObject(submodelOutput);
					}
					else
					{
						// This code path is executed while running NgsHarness. This will also be executed
						// on the server side if someone creates a new instance model.
						// parent (model1).Owner will be the Model Object
						submodelOutput = ((LmModelBase)model1).AddModel(submodel.ModelIdentifyName, modelTypeKey,
							implementationType);
						submodelOutput.SubmodelName = submodel.SubName;
						submodelOutput.Description = submodel.Description;
					}

					submodelsDictionary.Add(modelIdentifyName, submodelOutput);

					// Both creation paths register the new model locally before updating it from
					// its info and type parameter.
					UpdateSubmodels(submodelOutput, submodel);
					submodelOutput.ModelTypeParameter = submodel.ModelTypeParameter;
				}
			}
		}


        /// <summary>
        /// Gets the submodels unique name.
        /// </summary>
        /// <returns></returns>
		private static string SubModelUniqueName(
			string submodelType,
			Dictionary<string, SubmodelsXmlInfo> modelsUniqueName)
		{
			// Tries Model1, Model2 and so on until a name is not in the table, comparing ignoring
			// case, so with Model1 and model2 taken the result is Model3.
			var index = 0;
			string name = null;
			do
			{
				index++;
				var newName = StringUtilities.FormatWith("{0}{1}", submodelType, index);
				if (!modelsUniqueName.Keys.Contains(newName, StringComparer.OrdinalIgnoreCase))
				{
					name = newName;
				}
			} while (name == null);
			return name;
		}

		private static void UpdateSubmodels(
			ILmModelBase model,
			Dictionary<string, SubmodelsXmlInfo> modelPorts,
			XContainer modelXElement,
			XNamespace ns,
			string submodelType,
			Dictionary<string, SubmodelsXmlInfo> modelsUniqueName,
			int index)
		{
			var modelIdentifyName = (string)modelXElement.Element(ns + "Name");
			// Three cases replace the XML name with a generated one: an empty name, a name already
			// used by one of the model's objects, and a name that fails the naming rules.
			var name = string.IsNullOrEmpty(modelIdentifyName) ? SubModelUniqueName(submodelType, modelsUniqueName) : modelIdentifyName;

			if (model.TryGetSimObject(name, out var existingSimObject))
				name = SubModelUniqueName(submodelType, modelsUniqueName);

			// Make sure the name of the model/port is not too big, or some invalid character has snuck in there, and if so, we'll just make up a simple name.
			try
			{
				// NOTE: we compare with different length limits.  This could cause different validation here in some cases.  This needs a higher level
				// Name validator to make sure we don't have an invalid combination.  Fortunately, since we autogenerate when there is a problem, we
				// don't need to be as careful here.
				var modelType = submodelType == "Port" ? ModelKernel.TypeId.GetKeyType(typeof(PortType)) : ModelKernel.TypeId.GetKeyType(typeof(LmModelBase));
				LmModelBase.ValidateNameRuleByType(name, modelType, null);
			}
			catch (Ixvoto.RuleEngine.RulesValidationException)
			{
				name = SubModelUniqueName(submodelType, modelsUniqueName);
			}

			if (!string.IsNullOrEmpty(name))
			{
				var submodel = new SubmodelsXmlInfo(name, ns);
				submodel.CreateFromXml(model, modelXElement, submodelType);
				// The info key uses kind and position, not the name, so entries with equal names
				// still get separate keys such as Model1 and Model2.
				var key = submodelType + index.ToString(CultureInfo.InvariantCulture);
				modelPorts.Add(key, submodel);
				// Only the first info with a given name is recorded in the name table.
				if (!modelsUniqueName.Keys.Contains(name, StringComparer.OrdinalIgnoreCase))
				{
					modelsUniqueName.Add(name, submodel);
				}
			}
		}

		private static void UpdateSubmodels(LmModelBase model, SubmodelsXmlInfo submodel)
		{
			if (model == null)
			{
				return;
			}

			// Condition and dimension are only copied when non-empty, so existing values are kept
			// otherwise.
			if (!string.IsNullOrEmpty(submodel.ConditionName))
			{
				model.ConditionName = submodel.ConditionName;
			}

			ModelType modelType = model as ModelType;
			if (modelType != null && !string.IsNullOrEmpty(submodel.Dimension))
			{
				modelType.Dimension = submodel.Dimension;
			}

			if (model.IsPort())
			{
				model.Direction = submodel.Direction;
				model.PortDeclarationConnections = submodel.PortDeclarationConnections;
			}

			// Graphics are loaded when missing so that ParentCanvas can exist before the stored
			// coordinates are applied to it.
			if (!model.GraphicalObjects.Any())
			{
				model.LoadGraphicData();
			}

			var parentCanvas = model.GetGraphicalObject("ParentCanvas");
			if (parentCanvas != null)
			{
				submodel.LoadFromXmlPortCoordinate2(parentCanvas);
			}
		}

		private void CollectHelpXmlInfo<T>(T simObject, XNamespace ns) where T : IHelpContainer
		{
			// An absent Help leaves the content untouched, while a Help without Content sets it to
			// null.
			var help = this.element.Element(ns + "Help");
			if (help == null)
			{
				return;
			}

			simObject.HelpInstance.Content = GetElementValue(help.Element(ns + "Content"));
		}

		private static string GetElementValue(XElement element)
		{
			return element?.Value;
		}

		#endregion
		/// <summary>
		/// Library names whose Henry's solutes count as active when the XML does not state
		/// HenrysActivity; matching is exact and case-sensitive.
		/// </summary>
		private static readonly string[] henryActivityComps = { "CO2", "H2S", "NH3", "HCL", "HPZCOO" };
	}
}
