/*
 * Writes each flowsheet's print settings into the saved simulation XML and reads them back.
 * Assemble emits a PrintInfos element with one PrintInfo child per print info. It writes only
 * settings that differ from the defaults: Main flowsheet, A4, scale 100, portrait, no page break
 * and multiple pages. Load finds that element, resolves each child to a flowsheet's print info and
 * runs one loader per setting. Each loader assigns only non-default values, so a missing or
 * default entry leaves the target's current value untouched. Both halves share the default
 * constants, so changing a default changes both what is omitted and what is ignored.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Print;

namespace SimCentral.Server.FrontEnd.Entities.Print
{
    [Export(typeof(ISimulationSerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintSerializer : ISimulationSerializer
    {
        /// <summary>
        /// Element names written by Assemble; the XPath constants below select the same names under
        /// the x prefix.
        /// </summary>
        private const string PrintInfosNode = "PrintInfos";
        private const string PrintInfoNode = "PrintInfo";
        private const string DefaultPageOrientation = "Portrait";
        private const string DefaultPageSize = "A4";
        private const double DefaultPageScale = 100.0;
        private const string DefaultSingleOrMultiplePage = "Multiple";
        /// <summary>
        /// Paths are relative to the element being searched and use the x prefix registered in
        /// Load; without that registration the XPath cannot resolve the prefix and throws.
        /// </summary>
        private const string PrintInfosElementPath = "./x:PrintInfos";
        private const string PageOrientationElementPath = "./x:PageOrientation";
        private const string PageSizeElementPath = "./x:PageSize";
        private const string PageBreakElementPath = "./x:PageBreak";
        private const string PageScaleElementPath = "./x:PageScale";
        private const string SingleOrMultiplePageElementPath = "./x:SingleOrMultiplePage";
        private const string FlowsheetNameAttribute = "FlowSheetName";
        private const string PageOrientationElement = "PageOrientation";
        private const string PageBreakElement = "PageBreak";
        private const string SingleOrMultiplePageElement = "SingleOrMultiplePage";


        public void Assemble(ISimulation simulation, XNamespace ns, XElement element)
        {
            // When print infos are null or empty, nothing is added, so the XML has no PrintInfos
            // element and Load returns early on it.
            var printInfos = PrintInfoHelper.GetAllPrintInfo(simulation);

            if (printInfos != null && printInfos.Any())
            {
                var parentElement = new XElement(ns + PrintInfosNode);

                foreach (var printInfo in printInfos)
                {
                    var printElement = new XElement(ns + PrintInfoNode);

                    // The Main flowsheet gets no attribute; Load reads a missing attribute as
                    // empty and maps it back to the main flowsheet.
                    if (!string.Equals(printInfo.FlowSheetName, "Main", StringComparison.Ordinal))
                    {
                        printElement.SetAttributeValue(FlowsheetNameAttribute, printInfo.FlowSheetName);
                    }

                    if (!string.IsNullOrEmpty(printInfo.PageSize) && !string.Equals(printInfo.PageSize, DefaultPageSize, StringComparison.Ordinal))
                    {
                        printElement.Add(new XElement(ns + "PageSize", printInfo.PageSize));
                    }

                    if (printInfo.IsLandscapeOrientation)
                    {
                        printElement.Add(new XElement(ns + PageOrientationElement, "Landscape"));
                    }

                    if (printInfo.ShowPageBreak)
                    {
                        // Only ever written as true, because false is the default and is skipped.
                        printElement.Add(new XElement(ns + PageBreakElement, printInfo.ShowPageBreak));
                    }

                    var pageScale = printInfo.PageScale;
                    // Zero, negative and default scales are not written. For example, 75 is
                    // written as 75, while 100 is omitted.
                    if (pageScale > 0.0 && pageScale != DefaultPageScale)
                    {
                        printElement.Add(new XElement(ns + "PageScale", printInfo.PageScale));
                    }

                    if (printInfo.IsSinglePage)
                    {
                        printElement.Add(new XElement(ns + SingleOrMultiplePageElement, "Single"));
                    }

                    parentElement.Add(printElement);
                }

                element.Add(parentElement);
            }
        }

        public void Load(ISimulation simulation, XElement element)
        {
            var namespaces = new XmlNamespaceManager(new NameTable());
            // Registers the x prefix that every XPath constant uses. The URI must match the
            // namespace of the saved document, or no element is found and Load returns without
            // changes.
            namespaces.AddNamespace("x", "http://schemas.example/NextGenSim/Schema2.0.0");
            var printInfosElement = element.XPathSelectElement(PrintInfosElementPath, namespaces);
            if (printInfosElement == null)
            {
                return;
            }

            // Every child element is treated as a print info, whatever its name.
            foreach (var printInfoElement in printInfosElement.Elements())
            {
                LoadPrintInfoElement(simulation, printInfoElement, namespaces);
            }
        }

        private void LoadPrintInfoElement(ISimulation simulation, XElement printInfoElement, XmlNamespaceManager namespaces)
        {
            // A missing FlowSheetName attribute yields an empty name, which selects the main
            // flowsheet.
            string sheetName = (string)printInfoElement.Attribute(FlowsheetNameAttribute) ?? string.Empty;
            IPrintInfo targetPrintInfo = GetTargetPrintInfo(simulation, sheetName);
            LoadPageSize(printInfoElement, namespaces, targetPrintInfo);
            LoadPageScale(printInfoElement, namespaces, targetPrintInfo);
            LoadPageOrientation(printInfoElement, namespaces, targetPrintInfo);
            LoadPageBreak(printInfoElement, namespaces, targetPrintInfo);
            LoadSingleOrMultiplePage(printInfoElement, namespaces, targetPrintInfo);
        }

        private static IPrintInfo GetTargetPrintInfo(ISimulation simulation, string flowsheetName)
        {
            // Named flowsheets are looked up through the internal simulation interface, so the
            // simulation must also implement ISimulationInternal or the cast throws.
            return string.IsNullOrEmpty(flowsheetName)
                ? PrintInfoHelper.GetPrintInfo(simulation.MainFlowsheet)
                : PrintInfoHelper.GetPrintInfo(((ISimulationInternal)simulation).MainIFlowsheet.GetFlowsheet(flowsheetName));
        }

        private static void LoadPageSize(XElement printInfoElement, XmlNamespaceManager namespaces, IPrintInfo targetPrintInfo)
        {
            XElement pageSizeElement = printInfoElement.XPathSelectElement(PageSizeElementPath, namespaces);
            // A stored A4 is skipped, so it never overwrites a page size the target already has.
            if (pageSizeElement != null && !string.Equals(pageSizeElement.Value, DefaultPageSize, StringComparison.Ordinal))
            {
                targetPrintInfo.PageSize = pageSizeElement.Value;
            }
        }

        private static void LoadPageScale(XElement printInfoElement, XmlNamespaceManager namespaces, IPrintInfo targetPrintInfo)
        {
            XElement pageScaleElement = printInfoElement.XPathSelectElement(PageScaleElementPath, namespaces);
            if (pageScaleElement == null)
            {
                return;
            }

            // Parsed with the invariant culture, so a scale written as 87.5 reads back the same
            // under any machine locale. Unparseable text and 100 leave the target unchanged.
            if (double.TryParse(pageScaleElement.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var pageScale) && pageScale != DefaultPageScale)
            {
                targetPrintInfo.PageScale = pageScale;
            }
        }

        private static void LoadPageOrientation(XElement printInfoElement, XmlNamespaceManager namespaces, IPrintInfo targetPrintInfo)
        {
            XElement pageOrientationElement = printInfoElement.XPathSelectElement(PageOrientationElementPath, namespaces);
            if (pageOrientationElement == null)
            {
                return;
            }

            // Any value other than Portrait, compared case-insensitively, counts as landscape. For
            // example, Landscape sets true, while portrait changes nothing.
            var isLandscape = !string.Equals(pageOrientationElement.Value, DefaultPageOrientation, StringComparison.OrdinalIgnoreCase);
            if (isLandscape)
            {
                targetPrintInfo.IsLandscapeOrientation = isLandscape;
            }
        }

        private static void LoadPageBreak(XElement printInfoElement, XmlNamespaceManager namespaces, IPrintInfo targetPrintInfo)
        {
            XElement pageBreakElement = printInfoElement.XPathSelectElement(PageBreakElementPath, namespaces);
            if (pageBreakElement == null)
            {
                return;
            }

            // bool.TryParse accepts true in any letter case, which covers the lowercase form
            // XElement writes. False or unparseable text leaves the target unchanged.
            var parseSucceeded = bool.TryParse(pageBreakElement.Value, out var showPageBreak);
            if (parseSucceeded && showPageBreak)
            {
                targetPrintInfo.ShowPageBreak = showPageBreak;
            }
        }

        private static void LoadSingleOrMultiplePage(XElement printInfoElement, XmlNamespaceManager namespaces, IPrintInfo targetPrintInfo)
        {
            XElement singleOrMultiplePageElement = printInfoElement.XPathSelectElement(SingleOrMultiplePageElementPath, namespaces);
            if (singleOrMultiplePageElement == null)
            {
                return;
            }

            // Mirrors the orientation rule: anything other than Multiple, ignoring case, sets
            // single page, and Multiple changes nothing.
            var isSinglePage = !string.Equals(singleOrMultiplePageElement.Value, DefaultSingleOrMultiplePage, StringComparison.OrdinalIgnoreCase);
            if (isSinglePage)
            {
                targetPrintInfo.IsSinglePage = isSinglePage;
            }
        }
    }
}
