/*
 * Fills user-component defaults and builds the grid rows, column headers and plot data that show
 * thermodynamic method data for this fluid type, all read through an IThermoData source.
 * PopulateUserComponentDefaultData picks the pseudo components that have no override yet. It runs
 * the phase, constant-property and temperature-dependent fills for them in that order, then clears
 * their bank. The BIP fill methods key each row by component names, turn null values into NaN, and
 * pair every value with a tooltip built from the header list the caller passes. The BIP code maps
 * component indexes to and from AllFluidComponentDictionary ordered by SequenceId.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Ixvoto.Math;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Localization;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ThermoData;

using JetBrains.Annotations;

using Newtonsoft.Json;

using NextGenServices.Contract.ISimSessionService;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Thermo.External.Interfaces;


using static Ixvoto.Utilities.ThermoData.FluidTypeMethodDataUtils;

using Constants = Ixvoto.Utilities.Constants;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
	public partial class FluidType : FluidComponentBase
	{
		#region Public Methods

		/// <summary>
		/// Populate BIP tables with user component default data
		/// </summary>
		/// <param name="thermoDataInterface"></param>
		internal void PopulateUserComponentDefaultData(IThermoData thermoDataInterface)
		{
			AssertUtilities.IsNotNull(thermoDataInterface, "IThermoData should not be null");

			// Targets are the pseudo-type components whose names are not yet in the overridden
			// constant-data list, compared by ordinal (case-sensitive) match; ToList fixes the set
			// before any fill runs.
			var compData = AllFluidComponentDictionary.Where(b => b.CompType.Equals(FluidComponentCompTypes.Pseudo))
				.Select(b => b.Name)
				.Except(UserComponentDefaultConstantData.GetAllOverriddenComponents(), StringComparer.Ordinal)
				.ToList();

			// compData is evaluated once here. It reads the overridden list before the fills
			// below, although FillDefaultUserComponentConstantData adds entries to that list.
			if (compData.Any())
			{
				// The phase fill runs first. After the constant data is filled, those names count
				// as overridden, but compData keeps listing every target.
				FillUserComponentPhaseType(thermoDataInterface, compData);
				// Writes every constant property type for each target, so afterwards these names
				// appear in the overridden list that was used above to pick the targets.
				FillDefaultUserComponentConstantData(thermoDataInterface, compData);
				// Temperature-dependent defaults are stored separately in
				// UserComponentDefaultTempDepData, so their order relative to the constant fill
				// does not matter.
				FillDefaultUserComponentTemperatureDependentData(thermoDataInterface, compData);

				// Clear the bank as it has a PURE bank
				foreach (var component in AllFluidComponentDictionary.Where(component =>
					compData.Contains(component.Name, StringComparer.Ordinal)))
				{
					// The bank is cleared for every component in compData. That set was taken
					// before the fills above ran.
					component.Bank = string.Empty;
				}
			}
		}

		/// <summary>
		/// Copies default constant-property values from the thermo source into
		/// UserComponentDefaultConstantData, one record per property type and component,
		/// overwriting the record's values for each parameter row.
		/// </summary>
		internal void FillDefaultUserComponentConstantData([NotNull] IThermoData thermoDataInterface, IEnumerable<string> compNames)
		{
			// Enum.GetValues returns members sorted by value, so Skip(1) leaves out the
			// lowest-valued property type.
			foreach (ConstantPropertyType type in Enum.GetValues(typeof(ConstantPropertyType)).Cast<ConstantPropertyType>().Skip(1))
			{
				thermoDataInterface.GetDefaultConstantPropertyValues(type, out double?[,] data);
				// The returned table is indexed [parameter, component], so its first dimension
				// gives the number of parameters to copy for each component.
				int parameters = data.GetLength(0);
				foreach (var (index, compName) in GetCompIndexes(compNames))
				{
					// An index of -1 from GetCompIndexes is skipped, so names the thermo source
					// does not know get no record.
					if (index > -1)
					{
						// First throws if no component matches; the case-insensitive match then
						// supplies the stored name used as the record key.
						var fluidComponent = AllFluidComponentDictionary.First(b => b.Name.Equals(compName, StringComparison.OrdinalIgnoreCase));
						// GetOrAdd returns the existing record for this type and name when one
						// exists, so repeated fills overwrite values in place rather than adding
						// duplicates.
						ConstantOverriddenData fluidTypeConstantData = UserComponentDefaultConstantData.GetOrAdd(type, fluidComponent.Name);
						for (int i = 0; i < parameters; i++)
						{
							// A missing (null) default is stored as -1.5e+35, because the record
							// holds plain doubles.
							fluidTypeConstantData.Data[i] = data[i, index] ?? -1.5e+35;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the phases of all the components in the user pure component library.
		/// </summary>
		internal void FillUserComponentPhaseType([NotNull] IThermoData thermoDataInterface, IEnumerable<string> compNames)
		{
			// The phase array is indexed by the same component index that GetCompIndexes yields.
			int[] phases = thermoDataInterface.GetDefaultComponentPhase();
			foreach (var (index, compName) in GetCompIndexes(compNames))
			{
				if (index > -1)
				{
					var fluidComponent = AllFluidComponentDictionary.First(b => b.Name.Equals(compName, StringComparison.OrdinalIgnoreCase));
					// A phase code that is not a defined FluidComponentPhase value is ignored, and
					// the component keeps its current phase.
					if (Enum.IsDefined(typeof(FluidComponentPhase), phases[index]))
					{
						fluidComponent.Phase = (FluidComponentPhase)phases[index];
					}
				}
			}
		}

		/// <summary>
		/// Stores the default correlation data for every CorrProperty and every known component,
		/// with its temperature bounds converted before saving.
		/// </summary>
		internal void FillDefaultUserComponentTemperatureDependentData([NotNull] IThermoData thermoDataInterface, IEnumerable<string> compNames)
		{
			foreach (CorrProperty correlation in Enum.GetValues(typeof(CorrProperty)).Cast<CorrProperty>())
			{
				foreach (var (index, compName) in GetCompIndexes(compNames))
				{
					if (index > -1)
					{
						// Each call returns one correlation dataset for this component; its
						// dataset number is also part of the GetOrAdd key below.
						var (datasetNumber, tempUnit, propUnit, logform, basis, rPropertyReference, tMin, tMax, table) = thermoDataInterface.GetDefaultTemperatureDependentProperty(index, correlation);
						// Both bounds are converted out of the source unit, and the unit is then
						// set to Kelvin so the stored record labels them consistently.
						tMin = TemperatureConversion(tempUnit, tMin);
						tMax = TemperatureConversion(tempUnit, tMax);
						tempUnit = TempUnit.Kelvin;
						UserComponentDefaultTempDepData.GetOrAdd(correlation, datasetNumber, compName)
							.SetOverriddenData(datasetNumber, tempUnit, propUnit, logform, basis, rPropertyReference, tMin, tMax, table);
					}
				}
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Builds one seven-slot alpha row: slots 0-1 hold the temperature bounds, 2 the dataset
		/// number, 3 the coefficient count and 4-6 the first three coefficients, each with its own
		/// tooltip.
		/// </summary>
		private static FluidTypeBipParameterData GetAlphaDataForPSRK(IThermoData thermoDataInterface, IFluidComponent component, string[] headersArray)
		{
			var bipData = new double[7];
			var alphaTooltip = new[]
			{
				string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
			};
			// Passed by ref: the dataset number that GetAlphaFormCorrData leaves here selects the
			// equation and coefficient count read next.
			int datasetNumber = 0;
			(double[] coeffs, bool[] isCoeffSet, double[] tmMax, bool[] isMaxSet, string correlationName) = thermoDataInterface.GetAlphaFormCorrData(component.Name, ref datasetNumber);
			string equation = thermoDataInterface.GetAlphaFormEquation(datasetNumber);
			int coefficients = thermoDataInterface.GetAlphaCoeffCount(datasetNumber);

			// Fill Tmin, Tmax data
			for (var i = 0; i < 2; i++)
			{
				bipData[i] = tmMax[i];
				// The bound tooltip reads "Set by User" when that bound was user-set, otherwise
				// the correlation name; headersArray must hold at least two entries.
				var tooltipValue = isMaxSet[i] ? "Set by User" : correlationName;
				alphaTooltip[i] = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}  {3}", component.Name, tooltipValue, headersArray[i], bipData[i]);
			}

			// Fill Correlation No, Number of parameter, Equation
			bipData[2] = datasetNumber;
			bipData[3] = coefficients;
			// isCoeffSet[0] marks the equation as user-set; the coefficient flags start at
			// isCoeffSet[1].
			alphaTooltip[2] = isCoeffSet[0] ? "Set by User\n" + equation : equation;
			alphaTooltip[3] = coefficients.ToString(CultureInfo.InvariantCulture);

			// Fill Coeffset data
			for (var i = 4; i < 7; i++)
			{
				// The offsets differ: for i = 5 the value is coeffs[1] and its user-set flag is
				// isCoeffSet[2].
				bipData[i] = coeffs[i - 4];
				alphaTooltip[i] = isCoeffSet[i - 3] ? "Set by User\n" + bipData[i] : bipData[i].ToString(CultureInfo.InvariantCulture);
			}

			return new FluidTypeBipParameterData(bipData, alphaTooltip);
		}

		/// <summary>
		/// Adds one row per component pair to bipPairParameterData and returns false as soon as the
		/// thermo source has no data for a pair; rows added before that stay in the dictionary.
		/// </summary>
		private bool IterateComponentListAndFillBipData(string methodName, IThermoData thermoDataInterface, IList<IFluidComponent> list1, IList<IFluidComponent> list2, bool incrementalSecondIndex, Dictionary<string, FluidTypeBipParameterData> bipPairParameterData, IList<string> headers)
		{
			string[] headersArray = headers.Skip(3).ToArray();    // actual headers from dll, after Comp I, Comp J & Status
			int methodIndex = GetMethodIndex(methodName, thermoDataInterface);

			var componentsList = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).ToList();

			for (int comp1 = 0; comp1 < list1.Count; comp1++)
			{
				// if incrementalSecondIndex == true then comp2 index is comp1+1
				var initialIndex = incrementalSecondIndex ? comp1 + 1 : 0;
				if (methodName.Equals("HOCV", StringComparison.OrdinalIgnoreCase))
				{
					// HOCV also takes the diagonal, so the same three components give (0,0),
					// (0,1), (0,2), (1,1), (1,2) and (2,2).
					initialIndex = incrementalSecondIndex ? comp1 : 0;
				}

				for (int comp2 = initialIndex; comp2 < list2.Count; comp2++)
				{
					string key = FluidTypeMethodDataUtils.CreateBipDataKey(list1[comp1].Name, list2[comp2].Name);

					// compI and compJ are positions in the full list ordered by SequenceId, not
					// positions in list1 or list2; the thermo source is queried with these.
					int compI = componentsList.FindIndex(b => b.Name == list1[comp1].Name);
					int compJ = componentsList.FindIndex(b => b.Name == list2[comp2].Name);

					thermoDataInterface.GetMethodData(methodIndex, compI, compJ, out double?[] data);
					if (data == null)
					{
						LogUtilities.WriteError<string>("unsupported method for BIP data: {0}", methodName);
						return false;
					}

					string[] tooltips = new string[data.Length];
					// headersArray must have at least as many entries as the returned data has
					// values; each tooltip names the pair and the value's header.
					for (int index = 0; index < data.Length; index++)
					{
						IFluidComponent compII = componentsList[compI];
						IFluidComponent compJJ = componentsList[compJ];
						string header = headersArray[index];
						string upperLowerBoundLine = FormatTooltip(compII.Name + "," + compJJ.Name, string.Empty, header, header, false, false);
						tooltips[index] = upperLowerBoundLine.TrimStart('\n');
					}

					FluidTypeBipParameterData fluidTypeBipParameterData = new FluidTypeBipParameterData(Array.ConvertAll(data, value => value ?? double.NaN), tooltips);
					// Add throws on a key that is already present, so the dictionary must not
					// already hold this pair.
					bipPairParameterData.Add(key, fluidTypeBipParameterData);
				}
			}

			return true;
		}

		/// <summary>
		/// Retrieves bip pair data and populates bipPairParameterData dictionary
		/// </summary>
		/// <param name="methodName">method name</param>
		/// <param name="thermoDataInterface">ThermoDataInterface</param>
		/// <param name="parameterIndex">0 for unary data, otherwise the parameter index for binary interaction tables</param>
		/// <param name="bipData">Bip Pair Parameter Datas dictionary to be filled</param>
		/// <param name="headers">user property headers</param>
		/// <returns>True on success</returns>
		private bool IterateComponentListAndFillBipDataForEnrtl(string methodName, IThermoData thermoDataInterface, int parameterIndex,
			Dictionary<string, FluidTypeBipParameterData> bipData, IList<string> headers)
		{
			// Unary data (parameterIndex 0) and the interaction tables use different thermo calls
			// and key layouts, so the work is split; this method itself always returns true.
			int methodIndex = GetMethodIndex(methodName, thermoDataInterface);
			var componentsList = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).ToList();
			if (parameterIndex == 0)
			{
				FillUnaryData(thermoDataInterface, bipData, methodIndex, componentsList, headers);
			}
			else
			{
				FillBinaryTernaryAndQuartenaryData(thermoDataInterface, parameterIndex, bipData, methodIndex, componentsList, headers);
			}

			return true;
		}

		/// <summary>
		/// Fills the unary eNRTL data of the components
		/// </summary>
		private static void FillUnaryData(IThermoData thermoDataInterface, Dictionary<string, FluidTypeBipParameterData> bipParameterDatas, int methodIndex,
			List<IFluidComponent> componentsList, IList<string> headers)
		{
			// Fills one row per component, taking its values from the unary table and the last
			// parameterCount headers.
			var (componentIndexes, _, parameterNames, values) = thermoDataInterface.GetUnaryMethodData(methodIndex);
			int rowCount = componentIndexes.GetLength(0);
			int parameterCount = parameterNames.GetLength(1);
			string[] headersArray = headers.Skip(headers.Count - parameterCount).ToArray();
			// This buffer is reused for every row; ConvertAll below copies it into a new array, so
			// earlier rows keep their values.
			double?[] data = new double?[parameterCount];

			for (int row = 0; row < rowCount; row++)
			{
				int componentIndex = componentIndexes[row];
				// The key is the component name followed by each parameter name: component Water
				// with parameters A and B gives "Water#A#B", shown in tooltips as "Water,A,B".
				string key = componentsList[componentIndex].Name;
				for (int col = 0; col < parameterCount; col++)
				{
					string parameterName = parameterNames[row, col];
					key = key + "#" + parameterName;
				}

				string[] tooltips = new string[data.Length];
				for (int index = 0; index < data.Length; index++)
				{
					data[index] = values[row, index];
					string header = headersArray[index];
					string tooltip = FormatTooltip(key.Replace("#", ","), string.Empty, header, "UOM", false, false);
					tooltips[index] = tooltip.TrimStart('\n');
				}

				FluidTypeBipParameterData fluidTypeBipParameterData = new FluidTypeBipParameterData(Array.ConvertAll(data, value => value ?? double.NaN), tooltips);
				bipParameterDatas.Add(key, fluidTypeBipParameterData);
			}
		}

		/// <summary>
		/// Fills the binary, ternary and quaternary eNRTL data of the components
		/// </summary>
		private static void FillBinaryTernaryAndQuartenaryData(IThermoData thermoDataInterface, int parameterIndex, Dictionary<string, FluidTypeBipParameterData> bipParameterDatas,
			int methodIndex, List<IFluidComponent> componentsList, IList<string> headers)
		{
			// Each row lists the component indexes of one interaction (two, three or four
			// components) followed by its value columns.
			var (componentIndexes, columnHeadings, values, isUserSet, _) = thermoDataInterface.GetAllMethodData(methodIndex, parameterIndex);
			// Skipping parameterIndex + 2 headers leaves the headers that line up with this
			// table's value columns.
			string[] headersArray = headers.Skip(parameterIndex + 2).ToArray();
			int rowCount = componentIndexes.GetLength(0);
			int componentCount = componentIndexes.GetLength(1);

			for (int row = 0; row < rowCount; row++)
			{
				string key = string.Empty;
				for (int col = 0; col < componentCount; col++)
				{
					int componentIndex = componentIndexes[row, col];
					// The key is built with a leading "#": components A and B give "#A#B", stored
					// as "A#B" and shown in tooltips as "A,B".
					key = key + "#" + componentsList[componentIndex].Name;
				}

				// Only the columns after the component-index columns hold values, so their count
				// is the total headings minus the component count.
				double?[] data = new double?[columnHeadings.Length - componentCount];
				string[] tooltips = new string[data.Length];
				for (int index = 0; index < data.Length; index++)
				{
					bool isSetByUser = isUserSet[row, index];
					data[index] = values[row, index];
					string tooltip = FormatTooltip(key.TrimStart('#').Replace("#", ","), string.Empty, headersArray[index], "UOM", false, false).TrimStart('\n');
					if (isSetByUser)
					{
						// A value the user set gets a "Set by User" line at the top of its
						// tooltip.
						tooltip = "Set by User\n" + tooltip;
					}

					tooltips[index] = tooltip;
				}

				FluidTypeBipParameterData fluidTypeBipParameterData = new FluidTypeBipParameterData(Array.ConvertAll(data, value => value ?? double.NaN), tooltips);
				bipParameterDatas.Add(key.TrimStart('#'), fluidTypeBipParameterData);
			}
		}

		/// <summary>
		/// adds List of column headers for each method as per the methodName
		/// In case of alpha as names two columns are pre-defined and the rest of
		/// columns are defined and populated.
		/// </summary>
		/// <param name="methodIndex">method index</param>
		/// <param name="thermoDataInterface">Thermo Data Interface</param>
		/// <param name="methodName">name of the method</param>
		/// <param name="parameterIndex">eNRTL parameter index</param>
		/// <returns>List of header for the method</returns>
		private IList<PropertyColumnData> AddMethodHeaders(int methodIndex, IThermoData thermoDataInterface, string methodName, int parameterIndex)
		{
			// Status is always the first column; the component and value columns for the method
			// follow it.
			var headers = new List<PropertyColumnData>()
			{
				new PropertyColumnData("Status", "Status", false)
			};
			if (methodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase))
			{
				// If index is 0 add Unary BIP headers
				if (parameterIndex == 0)
				{
					string[] colHeadings = thermoDataInterface.GetUnaryMethodData(methodIndex).Item2;
					// Unary headings get no unit classes, so every entry of units stays null.
					string[] units = new string[colHeadings.Length];
					Array.ForEach(colHeadings, b => Regex.Replace(b, "_{\\w+}", "\\w+"));

					for (int i = 0; i < colHeadings.Length; i++)
					{
						string header = thermoDataColumnHeaderTranslator.AddMethodDataColumnHeader((colHeadings, units), i);
						headers.Add(new PropertyColumnData(header, header, false));
					}
				}
				else
				{
					// else add respective binary, ternary or quaternary headers
					var interactionData = thermoDataInterface.GetAllMethodData(methodIndex, parameterIndex);
					string[] units = new string[interactionData.ColumnHeadings.Length];
					string[] colHeadings = interactionData.ColumnHeadings;
					// Only the temperature-bound columns get a unit class here; editability of
					// each column's unit comes from IsUomEditable.
					UpdateUomListAsPerColumnNames(colHeadings, units);
					Array.ForEach(colHeadings, b => Regex.Replace(b, "_{\\w+}", "\\w+"));

					for (int i = 0; i < colHeadings.Length; i++)
					{
						string header = thermoDataColumnHeaderTranslator.AddMethodDataColumnHeader((colHeadings, units), i);
						headers.Add(new PropertyColumnData(header, header, interactionData.IsUomEditable[i]));
					}
				}
			}
			else
			{
				var table = thermoDataInterface.GetTableFormat(methodIndex);
				var colHeadings = table.TableHeadings;
				var uomClasses = table.UOMClasses;
				var tooltips = table.Tooltips;

				// Alpha-parameter methods have one component per row and so one Name column; other
				// methods describe pairs and get two component columns.
				if (Constants.AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
				{
					headers.Add(new PropertyColumnData("Name", "Component Name", false));
				}
				else
				{
					headers.Add(new PropertyColumnData("Component i", "Component i", false));
					headers.Add(new PropertyColumnData("Component j", "Component j", false));
				}

				ConvertColumnHeadersToLexical(methodName, headers, colHeadings, uomClasses, tooltips);
			}

			return headers;
		}

		/// <summary>
		/// Updating UOM as Temperature for T_{min} and T_{max}
		/// </summary>
		private static void UpdateUomListAsPerColumnNames(string[] columnHeadings, string[] uomClass)
		{
			// Headings are matched exactly and case-sensitively, so only the literal T_{min} and
			// T_{max} get the Temperature unit class.
			for (int col = 0; col < columnHeadings.Length; col++)
			{
				string colHeading = columnHeadings[col];
				if (colHeading.Equals("T_{min}", StringComparison.Ordinal) ||
					colHeading.Equals("T_{max}", StringComparison.Ordinal))
				{
					uomClass[col] = "Temperature";
				}
			}
		}

		/// <summary>
		/// Converts headers to Lexical header
		/// </summary>
		/// <param name="methodName">Thermo method name</param>
		/// <param name="headers">header list</param>
		private void ConvertColumnHeadersToLexical(string methodName, List<PropertyColumnData> headers, string[] colHeadings, string[] uomClasses, string[] toolTip)
		{
			// Any method whose name contains "_Alpha", in any case, counts as an alpha method
			// here.
			var isAlpha = methodName.Contains("_Alpha", StringComparison.OrdinalIgnoreCase);
			Array.ForEach(colHeadings, b => Regex.Replace(b, "_{\\w+}", "\\w+"));

			for (int i = 0; i < colHeadings.Length; i++)
			{
				// Each header and its tooltip go through the same translator with the same unit
				// classes, so both arrays must be as long as colHeadings.
				string header = thermoDataColumnHeaderTranslator.AddMethodDataColumnHeader((colHeadings, uomClasses), i);
				string tooltip = thermoDataColumnHeaderTranslator.AddMethodDataColumnHeader((toolTip, uomClasses), i);

				// For alpha methods the Coeffs column is added as not editable; every other column
				// is added as editable.
				if (isAlpha && header == "Coeffs")
				{
					headers.Add(new PropertyColumnData(header, tooltip, false));
				}
				else
				{
					headers.Add(new PropertyColumnData(header, tooltip, true));
				}
			}
		}

		/// <summary>
		/// Update MethodData Visibility
		/// </summary>
		private void UpdateMethodDataVisibility()
		{
			// Hides the method data section and clears the list of methods it shows.
			MethodDataVisibility = false;
			MethodDataSectionMethods = string.Empty;
		}
		#endregion

		#region Temperature Dependent Property Plot Data

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
		private List<PlotData> GeneratePropertyTemperaturePlotData(IThermoData thermoDataInterface, IList<TemperatureDependentData> temperatureDependentData,
			CorrProperty propertyName, bool plotAllComp, IList<string> plotComponents)
		{
			// Get the component names.
			IList<string> compPlotList = GetComponentNames(plotAllComp, plotComponents);
			string title = string.Empty;
			// The property's internal unit comes from propertyToInternalUOM, which must hold an
			// entry for propertyName; the temperature unit is fixed to K.
			string xAxisUom = propertyToInternalUOM[propertyName];
			string yAxisUom = "K";

			// Two plots are built from the same components: one of the property and one of its
			// natural log.
			var plotType = new PlotType[] { PlotType.property, PlotType.lnproperty };
			var temperatureDependentPlotsData = new List<PlotData>();

			foreach (var type in plotType)
			{
				// The series counter and point lists are reset for each plot, while title carries
				// over and holds the last value written by series generation.
				int plotSeriesCount = 0;
				List<PlotSeries> series = new List<PlotSeries>();

				// List of SinglePoint Definitions( current point on each plot series)
				List<SinglePointDefinition> singlePointDefinitions = new List<SinglePointDefinition>();
				foreach (var (index, compName) in GetCompIndexes(compPlotList))
				{
					// Each component adds its series and current point to this plot's lists; the
					// title is passed by ref and may be updated.
					GenerateSingleComponentSeries(thermoDataInterface, propertyName, type, ref title, ref plotSeriesCount, series, singlePointDefinitions, index, compName);
				}

				var singlePlotData = GeneratePlotConfiguration(title, yAxisUom, xAxisUom, type, series, singlePointDefinitions);
				temperatureDependentPlotsData.Add(singlePlotData);
			}

			return temperatureDependentPlotsData;
		}

		private IList<string> GetComponentNames(bool plotAllComp, IList<string> plotComponents)
		{
			IList<string> compPlotList;
			// Names in SequenceId order, used as is when all components are plotted.
			List<string> thermoCompList = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).Select(b => b.Name).ToList();
			if (plotAllComp)
			{
				compPlotList = thermoCompList;
			}
			else
			{
				// Intersect keeps the order and casing of plotComponents, drops duplicates and
				// names the fluid type lacks, and returns an empty list for an empty request.
				compPlotList = plotComponents.Intersect(thermoCompList, StringComparer.InvariantCultureIgnoreCase).ToList();
			}

			return compPlotList;
		}

		#endregion
	}
}
