/*
 * Writes the scanned components into the output library, adding each component to every bank and
 * then copying its fixed properties and correlations into that bank. Fixed properties go through a
 * read-modify-write cycle on the five static record buffers. The first property found for a
 * component loads its stored records, each property then updates one field, and after the
 * component's last property all five records are written back. The fixedDataChanged flag ties
 * these steps together and is reset per component, so a component with no fixed data is neither
 * read nor written. Correlations are handed to MapCorrelations, which has one mapping method per
 * function name.
 */
using TDMAccess;
using System;
using System.Collections.Generic;

namespace PPDXImport
{
    partial class ExportComponents
    {
        // buffers to hold the data read from the relevant files
        static CriticalCompData criticalData = new CriticalCompData();
        static FixedCompData fixedData = new FixedCompData();
        static HeatFormnCompData heatData = new HeatFormnCompData();
        static MolConstCompData molConstData = new MolConstCompData();
        static OtherPropCompData otherData = new OtherPropCompData();
        /// <summary>
        /// True once ReadPropertyData has loaded the current component's records. Export clears it
        /// before each component, FillFixedProperty checks it so the records are loaded at most
        /// once, and Export tests it to decide whether WritePropertyData runs.
        /// </summary>
        static bool fixedDataChanged;

        internal static void Export()
        {
            string savePrimaryFile;

            LMDataAccess library = Globals.library;

            // The current primary library name is saved and cleared for the export. At the end it
            // is restored only when the saved name is not blank, so a blank original leaves the
            // primary unset.
            savePrimaryFile = LMDataAccess.globalPrimaryFile;
            Globals.library.setPrimaryLib("");

            // With no bank names but at least one component, everything goes into a single bank
            // named PURE. With no components the bank list is left as it is, and an empty list
            // exports nothing.
            if (Globals.componentBankList.Count == 0 && Globals.componentList.Count > 0)
                Globals.componentBankList.Add("PURE");
            foreach (string bankName in Globals.componentBankList)
            {
                Utilities.UpcaseString(bankName);

                // Each bank gets its own report table, and these three lines set the headings and
                // rule that the rows printed by FillFixedProperty line up under.
                Utilities.PrintBankHeader("Component bank {0}", bankName);
                Utilities.PrintBankData("    PPDX       ZaldeLin      PPDX         ZaldeLin");
                Utilities.PrintBankData("    Name        Name     Property      Property         Value");
                Utilities.PrintBankData("------------  --------  ----------  ---------------  -----------");
                // The bank is added before its components, since addUserComponent and the property
                // reads and writes below address it by this name.
                Globals.library.AddBank(bankName, "PURECOMP");

                foreach (KeyValuePair<string, Component> kvp in Globals.componentList)
                {
                    Component component = kvp.Value;

                    // Width 12 plus two spaces plus width 8 gives the 22-character column that
                    // PrintBankData's {0,-22} expects under the PPDX and ZaldeLin name headings.
                    Globals.componentHeader = String.Format("{0,-12}  {1,-8}", component.PpdxName, component.SsiAliasNames[0]);

                    // The first alias also names the component in every later read and write of
                    // its property records, so SsiAliasNames must hold at least one entry. All
                    // aliases are stored joined by commas; for example, aliases A and B become
                    // "A,B".
                    Globals.library.addUserComponent(Globals.libraryPath, bankName, "PURECOMP", component.LibNum, component.SsiFullName,
                        String.Join(",", component.SsiAliasNames), (int)component.CasNum, component.Formula);

                    // Reset per component so that the buffers still holding the previous
                    // component's records are never modified and then written under this
                    // component's name.
                    fixedDataChanged = false;

                    // Every listed property name is tried against both tables, so a name found in
                    // both is exported as a fixed value and as a correlation. FindProperty and
                    // FindCorrelation take the bank name, so each bank gets its own data.
                    foreach (string PPDXpropName in Globals.componentPropertyList)
                    {
                        if (FixedPropertyInfo.validProps.ContainsKey(PPDXpropName))
                            FillFixedProperty(component, bankName, PPDXpropName);

                        if (CorrelationInfo.validProps.ContainsKey(PPDXpropName))
                            FillCorrelatedProperty(component, bankName, PPDXpropName);
                    }

                    // Runs once per component, after all its properties, and writes every field of
                    // the five records, including fields left as they were read.
                    if (fixedDataChanged)
                        WritePropertyData(component.SsiAliasNames[0], bankName);
                }

            }

            if (!String.IsNullOrWhiteSpace(savePrimaryFile))
                library.setPrimaryLib(savePrimaryFile);
        }

        /// <summary>
        /// Loads the component's five stored property records from the bank into the static
        /// buffers, so fields this import does not set keep their library values when
        /// WritePropertyData writes the records back. Setting fixedDataChanged here marks the
        /// buffers as belonging to the current component.
        /// </summary>
        static void ReadPropertyData(string compName, string bankName)
        {
            object temp;
            Globals.library.getPureComponentData(bankName, "PURECOMP", (int)ComponentDataType.critical, compName, out temp);
            criticalData = (CriticalCompData)temp;

            Globals.library.getPureComponentData(bankName, "PURECOMP", (int)ComponentDataType.@fixed, compName, out temp);
            fixedData = (FixedCompData)temp;

            Globals.library.getPureComponentData(bankName, "PURECOMP", (int)ComponentDataType.heatFormn, compName, out temp);
            heatData = (HeatFormnCompData)temp;

            Globals.library.getPureComponentData(bankName, "PURECOMP", (int)ComponentDataType.molConst, compName, out temp);
            molConstData = (MolConstCompData)temp;

            Globals.library.getPureComponentData(bankName, "PURECOMP", (int)ComponentDataType.otherProp, compName, out temp);
            otherData = (OtherPropCompData)temp;

            fixedDataChanged = true;
        }

        /// <summary>
        /// Writes all five buffers in the same order they were read. The result is only meaningful
        /// after ReadPropertyData has loaded them for this component and bank.
        /// </summary>
        static void WritePropertyData(string compName, string bankName)
        {
            Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)ComponentDataType.critical, compName, criticalData);
            Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)ComponentDataType.@fixed, compName, fixedData);
            Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)ComponentDataType.heatFormn, compName, heatData);
            Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)ComponentDataType.molConst, compName, molConstData);
            Globals.library.setPureCompData(Globals.libraryPath, bankName, "PURECOMP", (int)ComponentDataType.otherProp, compName, otherData);
        }

        /// <summary>
        /// Handles one fixed property. It finds the component's value for this bank, converts it to
        /// the base unit of the property's unit class, prints a report row and stores the value in
        /// the record buffers. Nothing happens when the component has no such value or the
        /// conversion yields null, and in neither case are the records loaded.
        /// </summary>
        static void FillFixedProperty(Component component, string bankName,string PPDXpropName)
        {
            FixedPropertyData data;
            double? value;

            data = component.FindProperty(bankName, PPDXpropName);
            if (data != null)
            {
                string zaldelinPropName = FixedPropertyInfo.validProps[PPDXpropName].propName;
                propertyCode propCode = FixedPropertyInfo.validProps[PPDXpropName].propCode;
                string uomClass = FixedPropertyInfo.validProps[PPDXpropName].uomClass;
                Uom.Convert(data.value, out value, uomClass, data.uom, data.sourceLine);
                if (value == null)
                    return;

                // DENC is a density but is stored as the critical volume, so the converted value
                // is inverted and reported in volume units; for example, a converted density of
                // 4.0 becomes 0.25. DENC and VC both fill criticalData.VC, so whichever comes
                // later in the property list wins.
                if (PPDXpropName == "DENC")
                {
                    value = 1.0 / value;
                    uomClass = "Volume";
                }

                Utilities.PrintBankData("{0,-22}  {1,-10}  {2,-15}  {3} {4}", Globals.componentHeader, PPDXpropName, zaldelinPropName,
                                                       value, Uom.GetBaseUnit(uomClass));

                // Loading happens just before the first change to the buffers, after conversion
                // and printing. Without it, FillOneFixedProperty would change buffers that still
                // hold the previous component's records or the initial empty ones.
                if (!fixedDataChanged)
                    ReadPropertyData(component.SsiAliasNames[0], bankName);
                FillOneFixedProperty(propCode, (double)value);
            }
        }

        /// <summary>
        /// Routes a converted value to the field of whichever record holds that property code.
        /// Codes without a case, such as None, are ignored.
        /// </summary>
        static void FillOneFixedProperty(propertyCode propCode, double value)
        {
            switch (propCode)
            {
                case propertyCode.MW:
                    fixedData.MW = value;
                    break;
                case propertyCode.TC:
                    criticalData.TC = value;
                    break;
                case propertyCode.PC:
                    criticalData.PC = value;
                    break;
                case propertyCode.VC:
                    criticalData.VC = value;
                    break;
                case propertyCode.ZC:
                    criticalData.ZC = value;
                    break;
                case propertyCode.ACENTRIC:
                    otherData.ACENTRIC = value;
                    break;
                case propertyCode.NBP:
                    fixedData.NBP = value;
                    break;
                case propertyCode.NMP:
                    fixedData.NMP = value;
                    break;
                case propertyCode.HVAPNBP:
                    heatData.HVAPNBP = value;
                    break;
                case propertyCode.HFUSIONNMP:
                    heatData.HFUSIONNMP = value;
                    break;
                case propertyCode.HFORMATION:
                    heatData.HFORMATION = value;
                    break;
                case propertyCode.GFORMATION:
                    heatData.GFORMATION = value;
                    break;
                case propertyCode.PARACHOR:
                    otherData.PARACHOR = value;
                    break;
                case propertyCode.DIPOLE:
                    otherData.DIPOLE = value;
                    break;
                case propertyCode.RADIUS:
                    molConstData.RADIUS = value;
                    break;
                case propertyCode.MVOL25C:
                    fixedData.MVOL25C = value;
                    break;
                case propertyCode.VDWA:
                    molConstData.VDWA = value;
                    break;
                case propertyCode.VDWV:
                    molConstData.VDWV = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles one correlated property. A correlation whose function name is not in
        /// validCorrels is skipped with a warning before any mapping. Otherwise it is mapped for
        /// the property itself and, when the property has an integrated counterpart, for that
        /// counterpart as well.
        /// </summary>
        static void FillCorrelatedProperty(Component component, string bankName, string PPDXpropName)
        {
            CorrelationData data;
            bool integrable;

            data = component.FindCorrelation(bankName, PPDXpropName);
            if (data != null)
            {
                CorrelationInfo correlInfo = CorrelationInfo.validProps[PPDXpropName];
                // A property counts as integrable when its CorrelationInfo names an integrated
                // property code other than None.
                integrable = (correlInfo.integrated.propCode != propertyCode.None);

                if (!CorrelationInfo.validCorrels.Contains(data.correlation))
                {
                    Utilities.PrintLine("*** Warning - property {0} ({1}, line {2}) skipped because correlaton {3} is not recognized",
                        PPDXpropName, correlInfo.property.propName, data.sourceLine, data.correlation);                 
                    return;
                }

                MapCorrelation(component, bankName, PPDXpropName, correlInfo.property, data, integrable);
                if (integrable)
                    MapIntegratedCorrelation(component, bankName, PPDXpropName, correlInfo.integrated, data);
            }
        }

        /// <summary>
        /// Picks the mapping method by an exact, case-sensitive match on the function name. An
        /// unmatched name is reported only when the property is not integrable, because an
        /// integrable property still goes on to MapIntegratedCorrelation. ALYLEE, for example, has
        /// no direct mapping but is handled there.
        /// </summary>
        static void MapCorrelation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo,
            CorrelationData correlationData, bool integrable)
        {
            if (correlationData.correlation == "POLYNOM")
                MapCorrelations.MapPolynomialEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "ANTOINE")
                MapCorrelations.MapAntoineEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "EXANTOINE")
                MapCorrelations.MapExtAntoineEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "WATSON")
                MapCorrelations.MapWatsonEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "WAGNER")
                MapCorrelations.MapWagnerEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "SUTHERLAND")
                MapCorrelations.MapSutherlandEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "KIRCHHOFF")
                MapCorrelations.MapKirchhoffEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "RACKETT")
                MapCorrelations.MapRackettEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "CPL1")
                MapCorrelations.MapLiquidHeatCapacity1Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "CPL2")
                MapCorrelations.MapLiquidHeatCapacity2Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "KIR1")
                MapCorrelations.MapExtendedKirchhoffEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "DIP4")
                MapCorrelations.MapDippr4Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "DIP5")
                MapCorrelations.MapDippr5Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (!integrable)
                Utilities.PrintLine("*** Warning - property {0} ({1}, line {2}) skipped because the {3} function cannot be mapped to a SimCentral correlation",
                    PPDXpropName, propertyInfo.propName, correlationData.sourceLine, correlationData.correlation);
        }

        /// <summary>
        /// Maps the integrated form of a correlation. Only POLYNOM, CPL1, CPL2 and ALYLEE have
        /// integrated forms, so any other function, such as DIP4, gets a warning here even when
        /// MapCorrelation mapped its direct form.
        /// </summary>
        static void MapIntegratedCorrelation(Component component, string bankName, string PPDXpropName, FixedPropertyInfo propertyInfo,
           CorrelationData correlationData)
        {
            if (correlationData.correlation == "POLYNOM")
                MapCorrelations.MapIntegratedPolynomialEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "CPL1")
                MapCorrelations.MapIntegratedLiquidHeatCapacity1Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "CPL2")
                MapCorrelations.MapIntegratedLiquidHeatCapacity2Equation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else if (correlationData.correlation == "ALYLEE")
                MapCorrelations.MapIntegratedAlyleeEquation(component, bankName, PPDXpropName, propertyInfo, correlationData);

            else
                Utilities.PrintLine("*** Warning - property {0} ({1}, line {2}) skipped because the {3} function cannot be integrated to a SimCentral correlation",
                    PPDXpropName, propertyInfo.propName, correlationData.sourceLine, correlationData.correlation);
        }
   }
}
