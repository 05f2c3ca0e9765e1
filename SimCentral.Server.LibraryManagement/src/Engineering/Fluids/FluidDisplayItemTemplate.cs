using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
	public class FluidDisplayItemTemplate
	{
		public string Section { get; private set; }
		public FluidDisplayItemTemplateControlType Control { get; private set; }
		public string VarName { get; private set; }
		public string Publish { get; private set; }
		public string Bank { get; private set; }
		public string Group { get; private set; } // Drop Down Box Group
		public string Label { get; private set; }
		public bool Indent { get; private set; }
		public string Tooltip { get; private set; }
		public string UomClass { get; private set; }
		public string UomUnit { get; private set; }
		public string BaseUnit { get; private set; }
		public string FixedUom { get; private set; } // not recognized as Uom Class
		public List<string> RawComboOptions { get; private set; }
		public List<string> BaseComboOptions { get; private set; }
		public List<string> RawComboKeys { get; private set; }
		public List<string> BaseComboKeys { get; private set; }
		public List<Double?> RawComboValues { get; private set; }
		public List<Double?> BaseComboValues { get; private set; }
		public Double? InitialValue { get; private set; }
		public string InitialString { get; private set; }
		public string InitialKey { get; private set; }
		public string DefaultKey { get; private set; }
		public bool Required { get; private set; }
		public bool BadgeNeeded { get; private set; }

		public bool PersistDefault { get; private set; }

		public List<FluidDisplayItemCondition> IfElseList { get { return ifElseList; } }
		private readonly List<FluidDisplayItemCondition> ifElseList = new List<FluidDisplayItemCondition>();

		public FluidDisplayItemTemplate(string section, bool indent, XmlElement item, int index) : this(section)
		{
			VarName = item.HasAttribute("Name") ? item.GetAttribute("Name") : section + "." + index.ToString();
			Bank = item.HasAttribute("Bank") ? item.GetAttribute("Bank") : "";
			Group = item.HasAttribute("Group") ? item.GetAttribute("Group") : "";
			Label = GetChildElement(item, "Label", true);
			Tooltip = GetChildElement(item, "Tooltip", true);
			Required = GetChildElement(item, "Required", false) != null;
			Indent = indent;

			ReadControlType(item);
			Publish = GetChildElement(item, "Publish", false);
			if (Publish == string.Empty)
			{
				Publish = VarName;
			}

			// Override the default PersistDefault value with one specified in the XML (if any)
			OverridePersistDefault(item);

			ReadConditions(item);
		}

		public FluidDisplayItemTemplate(string section, string name, Double? value) : this(section)
		{
			VarName = name;
			Control = FluidDisplayItemTemplateControlType.Float;
			InitialValue = value;
		}

		private FluidDisplayItemTemplate(string section)
		{

			Section = section;
			VarName = string.Empty;
			Publish = null;
			Group = string.Empty;
			Indent = false;
			Control = default(FluidDisplayItemTemplateControlType);
			Label = string.Empty;
			Tooltip = string.Empty;
			RawComboOptions = null;
			RawComboKeys = null;
			RawComboValues = null;
			BaseComboOptions = null;
			BaseComboKeys = null;
			BaseComboValues = null;
			InitialValue = null;
			InitialKey = null;
			DefaultKey = null;
			Required = false;
			BadgeNeeded = false;
			UomClass = null;
			UomUnit = null;
			BaseUnit = null;
			FixedUom = null;
		}

		private static string GetChildElement(XmlElement item, string name, Boolean forceEmptyString)
		{
			XmlElement foundElement = item.SelectSingleNode(name) as XmlElement;
			if (foundElement != null)
			{
				return foundElement.InnerText;
			}

			return forceEmptyString ? string.Empty : null;
		}

		[System.CodeDom.Compiler.GeneratedCode("Exclude from Code Metrics Calculation.  Justification: Method Complexity is 8 but reported as 17 due to compiler 'optimization'.", "0.0.0.0")]
		private void ReadControlType(XmlElement item)
		{
			string type = item.GetAttribute("Type");
			switch (type)
			{
				case "Heading":
					ReadHeading();
					return;

				case "Float":
					ReadFloat(item);
					return;

				case "Text":
					ReadText(item);
					return;

				case "Bank":
					ReadBank(item);
					return;

				case "BankSearch":
					ReadBankSearch(item);
					return;

				case "ComboBox":
					ReadComboBox(item);
					return;

				case "CheckBox":
					ReadCheckOrRadio(item, FluidDisplayItemTemplateControlType.CheckBox);
					return;

				case "RadioButton":
					ReadCheckOrRadio(item, FluidDisplayItemTemplateControlType.RadioButton);
					return;

				case "Model":
					ReadModel(item);
					return;

				default:
					Label = "INVALID DISPLAY ITEM '" + type + "'";
					return;
			}
		}

		private void ReadHeading()
		{
			Control = FluidDisplayItemTemplateControlType.Heading;
			Indent = false;
		}

		private void ReadFloat(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.Float;

			// Initial Value
			string value = GetChildElement(item, "InitialValue", false);
			if (value != null && Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double initialValue))
			{
				InitialValue = initialValue;
			}

			BadgeNeeded = Required && !InitialValue.HasValue;

			// Uom DataType/Class
			string uomClass = GetChildElement(item, "DataType", false) ?? GetChildElement(item, "UomClass", false);

			// Preferred Display Unit - note: many Float controls refer to this property as just "Uom".
			string displayUnits = GetChildElement(item, "DisplayUnits", false) ?? GetChildElement(item, "Uom", false);
			if (string.IsNullOrEmpty(uomClass))
			{
				UomClass = null;
				UomUnit = null;
				BaseUnit = null;
				FixedUom = displayUnits;
			}
			else
			{
				var vt = SystemVariableTypes.VariableTypes.Values.FirstOrDefault(v => v.VarType == uomClass);
				if (vt == null)
				{
					UomClass = null;
					UomUnit = null;
					BaseUnit = null;
					FixedUom = "INVALID UOM CLASS '" + uomClass + "'";
				}
				else
				{
					UomClass = uomClass;
					UomUnit = vt.GetUomInternalName(displayUnits);
					BaseUnit = vt.InternalUnit;
					FixedUom = null;
					if (string.IsNullOrEmpty(UomUnit))
					{
						UomUnit = BaseUnit;
					}
				}
			}
		}

		private void ReadText(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.Text;
			InitialString = GetChildElement(item, "InitialValue", true);

			BadgeNeeded = Required;
		}

		private void ReadBank(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.Bank;
			InitialString = GetChildElement(item, "InitialValue", true);

			BadgeNeeded = true;
		}

		private void ReadBankSearch(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.BankSearch;
			InitialString = GetChildElement(item, "InitialValue", true);
		}

		private void ReadComboBox(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.ComboBox;
			PersistDefault = true;

			RawComboOptions = new List<string>();
			RawComboKeys = new List<string>();
			RawComboValues = new List<double?>();
			BaseComboOptions = new List<string>();
			BaseComboKeys = new List<string>();
			BaseComboValues = new List<double?>();

			var options = item.SelectNodes("Option");
			if (options != null)
			{
				foreach (XmlElement option in options)
				{
					RawComboOptions.Add(option.InnerText);
					RawComboKeys.Add(option.GetAttribute("Key"));
					RawComboValues.Add(GetValueAttribute(option));
				}
			}

			InitialKey = GetChildElement(item, "InitialValue", false);
			DefaultKey = GetChildElement(item, "Default", false);

			BadgeNeeded = AugmentComboBoxEntries(Required, DefaultKey, InitialKey, RawComboOptions, RawComboKeys, RawComboValues, BaseComboOptions, BaseComboKeys, BaseComboValues);
		}

		private static double? GetValueAttribute(XmlElement option)
		{
			return double.TryParse(option.GetAttribute("Value"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value) ? value : null;
		}

		private void ReadCheckOrRadio(XmlElement item, FluidDisplayItemTemplateControlType type)
		{
			Control = type;
			PersistDefault = true;
			ParseBooleanInitialValue(item, 0.0d);
		}

		private void ReadModel(XmlElement item)
		{
			Control = FluidDisplayItemTemplateControlType.Model;

			InitialString = GetChildElement(item, "InitialValue", true);
			BadgeNeeded = true;
		}

		private void ParseBooleanInitialValue(XmlElement item, double defaultValue)
		{
			double value;
			string init = GetChildElement(item, "InitialValue", false);
			if (init == null)
			{
				InitialValue = defaultValue;
			}
			else if (init == string.Empty)
			{
				InitialValue = 1.0d;
			}
			else if (!double.TryParse(init, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
			{
				InitialValue = 0.0d;
			}
			else
			{
				InitialValue = (value > 0.0d) ? 1.0d : 0.0d;
			}
		}

		/// <summary>
		/// Sets the PersistDefault property to the value in the xml element (if it is set).
		/// If PersistDefault property value is not set in the xml, do nothing and keep the value
		/// already set while reading the control type.
		/// </summary>
		/// <param name="item">Xml Element for the Display Item</param>
		private void OverridePersistDefault(XmlElement item)
		{
			var persist = GetChildElement(item, "PersistDefault", false);
			if (persist != null)
			{
				if (string.IsNullOrEmpty(persist))
				{
					PersistDefault = true;
				}
				else if (String.Equals(persist, "true", StringComparison.OrdinalIgnoreCase))
				{
					PersistDefault = true;
				}
				else if (String.Equals(persist, "false", StringComparison.OrdinalIgnoreCase))
				{
					PersistDefault = false;
				}
			}
		}

		private void ReadConditions(XmlElement item)
		{
			foreach (XmlElement element in item.SelectNodes("If | Else"))
			{
				FluidDisplayItemCondition cond = new FluidDisplayItemCondition(element.GetAttribute("Condition"));
				ifElseList.Add(cond);
				cond.WhenClause = GetChildElement(element, "When", true);

				if (GetChildElement(element, "Disable", false) != null)
				{
					cond.Visibility = FluidDisplayItemConditionVisibilityType.Disable;
				}
				else if (GetChildElement(element, "Hide", false) != null)
				{
					cond.Visibility = FluidDisplayItemConditionVisibilityType.Hide;
				}
				else
				{
					cond.Visibility = FluidDisplayItemConditionVisibilityType.Normal;
				}

				if (Control == FluidDisplayItemTemplateControlType.ComboBox)
				{
					ReadComboBoxConditions(element, cond);
				}
			}
		}

		private void ReadComboBoxConditions(XmlElement item, FluidDisplayItemCondition condition)
		{
			bool optional = Required;
			string defaultKey = DefaultKey;

			string initialKey = InitialKey;
			condition.ComboChanges = !(string.IsNullOrEmpty(defaultKey) && string.IsNullOrEmpty(initialKey));
			if (GetChildElement(item, "Optional", false) != null)
			{
				optional = false;
				defaultKey = null;

				condition.ComboChanges = true;
			}

			if (GetChildElement(item, "Required", false) != null)
			{
				optional = true;
				defaultKey = null;

				condition.ComboChanges = true;
			}

			if (GetChildElement(item, "Default", false) != null)
			{
				defaultKey = GetChildElement(item, "Default", false);
				condition.ComboChanges = true;
			}

			List<string> workingRawComboOptions = new List<string>(RawComboOptions);
			List<string> workingRawComboKeys = new List<string>(RawComboKeys);
			List<Double?> workingRawComboValues = new List<double?>(RawComboValues);

			if (ReadIncludeList(item, workingRawComboOptions, workingRawComboKeys, workingRawComboValues))
			{
				condition.ComboChanges = true;
			}
			else if (ReadExcludeList(item, workingRawComboOptions, workingRawComboKeys, workingRawComboValues))
			{
				condition.ComboChanges = true;
			}

			// Only augment if Included/Excluded or Changed
			if (condition.ComboChanges)
			{
				condition.ComboOptions = new List<string>();
				condition.ComboKeys = new List<string>();
				condition.ComboValues = new List<double?>();

				condition.BadgeNeeded = AugmentComboBoxEntries(optional, defaultKey, initialKey, workingRawComboOptions, workingRawComboKeys, workingRawComboValues,
					condition.ComboOptions, condition.ComboKeys, condition.ComboValues);
			}
		}

		bool ReadIncludeList(XmlElement item, List<string> workingOptions, List<string> workingKeys, List<Double?> workingValues)
		{
			char[] cSpaceCommas = new char[] { ' ', ',' };

			string include = GetChildElement(item, "Include", false);
			if (include == null)
			{
				return false;
			}

			workingOptions.Clear();
			workingKeys.Clear();
			workingValues.Clear();

			List<string> includeKeys = include.Split(cSpaceCommas, StringSplitOptions.RemoveEmptyEntries).ToList();
			for (int n = 0; n < RawComboKeys.Count; ++n)
			{
				if (includeKeys.Contains(RawComboKeys[n]))
				{
					workingOptions.Add(RawComboOptions[n]);
					workingKeys.Add(RawComboKeys[n]);
					workingValues.Add(RawComboValues[n]);
				}
			}
			return true;
		}

		bool ReadExcludeList(XmlElement item, List<string> workingOptions, List<string> workingKeys, List<Double?> workingValues)
		{
			char[] cSpaceCommas = new char[] { ' ', ',' };

			string exclude = GetChildElement(item, "Exclude", false);
			if (exclude == null)
			{
				return false;
			}

			// To avoid re-indexing problems, we loop over all (RawComboKeys) going BACKWARDS.
			List<string> excludeKeys = exclude.Split(cSpaceCommas, StringSplitOptions.RemoveEmptyEntries).ToList();
			for (int n = RawComboKeys.Count - 1; n >= 0; --n)
			{
				if (excludeKeys.Contains(RawComboKeys[n]))
				{
					workingOptions.RemoveAt(n);
					workingKeys.RemoveAt(n);
					workingValues.RemoveAt(n);
				}
			}
			return true;
		}

		public static bool AugmentComboBoxEntries(bool required, string defaultKey, string initialKey,
			List<string> optionsIn, List<string> keysIn, List<Double?> valuesIn,
			List<string> optionsOut, List<string> keysOut, List<Double?> valuesOut)
		{
			optionsOut.Clear();
			keysOut.Clear();
			valuesOut.Clear();

			if (!string.IsNullOrWhiteSpace(defaultKey))
			{
				int idx = LocateListEntry(keysIn, defaultKey);
				if (idx >= 0)
				{
					optionsOut.Add("Default - " + optionsIn[idx]);
					optionsOut.AddRange(optionsIn);

					keysOut.Add("Default (" + keysIn[idx] + ")");
					keysOut.AddRange(keysIn);
					valuesOut.Add(valuesIn[idx]);
					valuesOut.AddRange(valuesIn);

					return false; // badgeNeeded
				}
				// This property object may be re-used for other engine instances, so we 
				// do not report if defaultKey did not exist.
			}

			if (!required && string.IsNullOrEmpty(initialKey))
			{
				optionsOut.Add(string.Empty);
				keysOut.Add(string.Empty);
				valuesOut.Add(null);
			}
			optionsOut.AddRange(optionsIn);
			keysOut.AddRange(keysIn);
			valuesOut.AddRange(valuesIn);

			return required;
		}

		public static int LocateListEntry(List<string> list, string key)
		{
			for (int n = 0; n < list.Count; ++n)
			{
				if (list[n] == key)
				{
					return n;
				}
			}

			return -1;
		}

	}
}
