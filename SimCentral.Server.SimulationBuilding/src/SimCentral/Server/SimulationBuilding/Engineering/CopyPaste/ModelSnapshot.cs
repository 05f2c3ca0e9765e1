/*
 * Snapshots model variable values into XML and reads the CSV part back. TakeSnapshot walks each
 * model's kernel, its submodels and its ports, and records every variable value into the shared
 * static VariableValue dictionary. Arrays are recorded one entry per element. It then appends a
 * ModelSnapshots element that describes a two-column CSV layout, followed by a Data element
 * holding one "name,value" line per entry. GetValueFromSnapshot parses that CSV into a caller's
 * dictionary. While parsing, it leaves the last name read in CopiedSimulationName. Because
 * VariableValue is static, every call shares it, and concurrent snapshots would mix their entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;

#nullable enable

namespace SimCentral.Server.SimulationBuilding.Engineering.CopyPaste
{

    using NewCode;

    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;

    using System.Xml.Linq;

    using Ixvoto.Utilities;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
    using SimCentral.Server.SimulationBuilding.Engineering.Variables;

    /// <summary>
    /// ModelSnapshot
    /// </summary>
    [DebuggerDisplay("ModelSnapshot")]
    public static class ModelSnapshot
    {
        private const string CsvDataFormat = "{0},{1}\n";
        private const string Data = "Data";

        /// <summary>
        /// Keyed by the submodel full name plus the variable or element name, so writing the same
        /// key twice keeps only the last value.
        /// </summary>
        private static readonly Dictionary<string, double> VariableValue = new Dictionary<string, double>();

        public static string? CopiedSimulationName { get; set; }

        public static XElement TakeSnapshot(IList<IModelBase> models, XElement elements)
        {
            AssertUtilities.IsNotNull(models);
            // Clearing first keeps values from an earlier snapshot out of this one.
            VariableValue.Clear();
            RecordUpdatedVariable(models);

            // The ModelSnapshots format element is added before the Data element, so the column
            // description comes first in the output.
            var snapshotRecords = AssembleSnapshotRecords();
            elements.Add(snapshotRecords);
            AssembleSnapshotData(elements);

            return elements;
        }

        private static void RecordUpdatedVariable(IEnumerable<IModelBase> models)
        {
            foreach (var item in models)
            {
                var model = item.GetModelKernel();
                if (model != null)
                {
                    RecordVariableValuesFromModel(model);

                    // RecordVariableValuesFromModel already descends into submodels and ports, so
                    // these loops visit some kernels again. Each repeat only overwrites the same
                    // dictionary keys.
                    foreach (ModelKernel submodel in model.GetAllModels())
                    {
                        RecordVariableValuesFromModel(submodel);
                    }

                    foreach (ModelKernel submodel in model.GetPorts())
                    {
                        RecordVariableValuesFromModel(submodel);
                    }
                }
            }
        }

        /// <summary>
        /// Works depth first, recording all nested submodels and ports before this kernel's own
        /// variables.
        /// </summary>
        private static void RecordVariableValuesFromModel(ModelKernel kernel)
        {
            foreach (ModelKernel submodel in kernel.GetAllModels())
            {
                RecordVariableValuesFromModel(submodel);
            }

            foreach (ModelKernel submodel in kernel.GetPorts())
            {
                RecordVariableValuesFromModel(submodel);
            }

            var modelSubmodelFullName = kernel.GetSubmodelFullName();

            // Loops over the backing array A by index, bounded by Variables.Count, and takes each
            // item by reference.
            ref var ext = ref kernel.Variables;
            var extCount = kernel.Variables.Count;

            for (int j = 0; j < extCount; j++)
            {
                ref var item = ref ext.A[j];

                //There is no chance of Variable being null, but to satisfy Code Safety.
                if (item.Declaration == null)
                {
                    continue;
                }

                // A variable that passes IsScalarVariable gives one pass. Any other variable gives
                // ArraySize passes, so an array of size 3 writes three entries, for k = 0, 1 and
                // 2.
                for (int i = IsScalarVariable(ref item) ? 1 : item.ArraySize, k = 0; k < i; k++)
                {
                    var variableName = item.Name;

                    if (!item.IsScalar)
                    {
                        // Array elements get per-element names, so each index has its own key.
                        variableName = VariableSvc.GetElementName(ref item, null, k);
                    }

                    VariableValue[modelSubmodelFullName + "." + variableName]
                         = VariableSvc.GetValue(item, k);
                }
            }
        }

        /// <summary>
        /// Counts as scalar only when IsScalar is set and an element array exists on the variable
        /// itself or on its State.
        /// </summary>
        private static bool IsScalarVariable(ref Variable variable)
        {
            return variable.IsScalar &&
                        (variable.Arr.Element != null || variable.State?.Arr.Element != null);
        }

        private static XElement AssembleSnapshotRecords()
        {
            return new XElement(
                "ModelSnapshots",
                new XElement("Format",
                        new XAttribute("data", "CSV"),
                        CreateColumnNameElement("Name", 1),
                        CreateColumnNameElement("Value", 2)));
        }

        /// <summary>
        /// For example, ("Name", 1) produces a Column element with position="1" and the text Name.
        /// </summary>
        private static XElement CreateColumnNameElement(string columnName, int position)
        {
            return new XElement("Column", new XAttribute("position", position))
            {
                Value = columnName,
            };
        }

        private static void AssembleSnapshotData(XElement element)
        {
            var instance = PooledStringBuilder.GetInstance();
            var stringBuilder = instance.Builder;
            foreach (var item in VariableValue)
            {
                // Uses the invariant culture, so 2.5 is written as "key,2.5\n" with a dot whatever
                // the server's locale.
                stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, CsvDataFormat, item.Key, item.Value);
            }

            // ToStringAndFree returns the pooled builder after use. The CDATA section keeps the
            // text from being escaped.
            var element2 = new XElement(Data, new XCData(instance.ToStringAndFree()));
            element.Add(element2);
        }

        /// <summary>
        /// Reads records split by Snapshot.RecordDelimiterAsSpan, and stops when only whitespace is
        /// left or no further item can be taken.
        /// </summary>
        public static void GetValueFromSnapshot(string csvData, IDictionary<string, double> variableDict)
        {
            ReadOnlySpan<char> csvDataSpan = csvData.AsSpan();

            // Separate entire csvData based on delimiter "\n", and go through each record one by one
            for (var nextIndexAfterDelimiter = 0; !csvDataSpan.IsWhiteSpace(); csvDataSpan = csvDataSpan.Next(nextIndexAfterDelimiter))
            {
                if (!csvDataSpan.GetItem(ref nextIndexAfterDelimiter, out var csvDataRecord, Snapshot.RecordDelimiterAsSpan))
                {
                    break;
                }

                GetValueFromSnapshotRecord(variableDict, ref csvDataRecord);
            }
        }

        private static void GetValueFromSnapshotRecord(IDictionary<string, double> variableDict, ref ReadOnlySpan<char> csvDataRecord)
        {
            var nextIndexAfterDelimiter = 0;

            // There are 2 fields in each record, Variable Full Name (string) deliminates with variable value (DateTime/Double) with delimiter ","
            for (var fieldIndex = 0; !csvDataRecord.IsWhiteSpace(); fieldIndex++)
            {
                if (!csvDataRecord.GetItem(ref nextIndexAfterDelimiter, out var csvDataField, Snapshot.FieldDelimiterAsSpan))
                {
                    break;
                }

                // Field 0 is the full variable name. Field 1 is parsed with the invariant culture
                // and added under that name, so "A.B,1.5" yields variableDict["A.B"] = 1.5. Any
                // further fields are ignored.
                switch (fieldIndex)
                {
                    case 0:
                        CopiedSimulationName = csvDataField.ToString();
                        break;
                    case 1:
                        // IDictionary.Add throws if the name is already present, so the CSV must
                        // not repeat a variable name.
                        variableDict.Add(CopiedSimulationName!, Convert.ToDouble(csvDataField.ToString(), CultureInfo.InvariantCulture));
                        break;
                    default:
                        break;
                }

                csvDataRecord = csvDataRecord.Next(nextIndexAfterDelimiter);
            }
        }
    }
}
