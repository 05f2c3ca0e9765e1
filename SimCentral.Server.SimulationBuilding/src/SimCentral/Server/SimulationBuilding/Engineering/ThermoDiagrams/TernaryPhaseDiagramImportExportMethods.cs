/*
 * Serializes a flowsheet's ternary phase diagrams to XML and rebuilds them from it. Export writes
 * one Ternary element per diagram with its name, an optional title, shared graphic data, a
 * Configuration block and a FluidType. It leaves out values that match the defaults: mole basis,
 * calculation at pressure, and both calculation options. Import creates a diagram under a name
 * that does not clash with existing children, then loads title, graphic data, fluid type and
 * configuration in that order. Any element missing from the XML leaves the new diagram's own value
 * in place, and the short fluid type written on export is re-qualified on import.
 */
using Ixvoto.Utilities;
using MoreLinq;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
   public class TernaryPhaseDiagramImportExportMethods : SimObjectImportExportCollection<ITernaryPhaseDiagram, IFlowsheet>
   {
      public override IEnumerable<ITernaryPhaseDiagram> AccessCollection(IFlowsheet owner)
      {
         return owner.TernaryPhaseDiagrams;
      }

      public override string XmlCollectionName
      {
         // Name under which these Ternary elements are grouped in the exported XML.
         get { return "ThermoDiagrams"; }
      }

      public override XElement AssembleObjectXmlMsg(ITernaryPhaseDiagram @object, XNamespace ns)
      {
         XElement root = new XElement(ns + "Ternary");

         XElement name = new XElement(ns + "Name", @object.Name);
         root.Add(name);

         XElement title = new XElement(ns + "Title", @object.Title);
         // The title is written only when it is non-empty and differs from the name, so a title
         // that just mirrors the name produces no Title element; LoadTitleFromXml applies the same
         // rule on import.
         if (!string.IsNullOrEmpty(title.Value) && @object.Title != @object.Name)
         {
            root.Add(title);
         }

         ThermoDiagramsImportExportMethods.AssembleThermoDiagramGraphicData(ns, @object, root);

         // Configuration is written before FluidType, but import looks up both by element name, so
         // import does not depend on this order.
         AssembleConfigurationsXml(@object, ns, root);
         AssembleFluidTypeXml(@object, ns, root);

         return root;
      }

      public static void CreateTernaryPhaseDiagramFromXml(IFlowsheet mainFlowsheet, XNamespace ns, XElement ternaryXElement)
      {
         string name = (string)ternaryXElement.Element(ns + "Name");

         string uniqueName;
         ISimObject foundObj;

         // On a name clash the diagram is added under a derived unique name rather than failing,
         // so importing the same XML twice adds a second diagram.
         if (((Flowsheet)mainFlowsheet).TryGetChildByName(name, out foundObj))
         {
            uniqueName = ((Flowsheet)mainFlowsheet).GetUniqueNameFromExistingName(name);
         }
         else
         {
            uniqueName = name;
         }

         var ternary = mainFlowsheet.AddTernaryPhaseDiagram(uniqueName);

         // Each loader assigns only values whose elements exist, so anything absent keeps what
         // AddTernaryPhaseDiagram gave the new diagram.
         LoadTitleFromXml(ternary, ns, ternaryXElement);
         ThermoDiagramsImportExportMethods.LoadGraphicalDataFromXml(ternary, ns, ternaryXElement);
         LoadFluidTypeFromXml(ternary, ns, ternaryXElement);
         LoadConfigurationFromXml(ternary, ns, ternaryXElement);
      }

      static void LoadTitleFromXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement element)
      {
         string title = (string)element.Element(ns + "Title");
         // The comparison is against the new diagram's name, which may be the uniquified one, so
         // after a rename a title equal to the original name is still stored.
         if (title != null && !title.Equals(ternary.Name, System.StringComparison.Ordinal))
         {
            ternary.Title = title;
         }
      }

      static void LoadFluidTypeFromXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement element)
      {
         XElement fluidTypeXml = element.Element(ns + "FluidType");
         if (fluidTypeXml != null)
         {
            string fluidType = (string)fluidTypeXml;
            // A bare fluid name, as AssembleFluidTypeXml writes it, is qualified with the first
            // level of the diagram's primary key: if that level is A, Water becomes
            // A.Models.Water. Names that already contain a dot are kept as they are.
            if (!fluidType.Contains('.'))
            {
               string primaryLassoIdentifier = ((NameKey)ternary.PrimaryKey).OriginalLevels[0];
               fluidType = primaryLassoIdentifier + ".Models." + fluidType;
            }
            ternary.FluidTypeStr = fluidType;
         }
      }

      static void AssembleFluidTypeXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement element)
      {
         if (!string.IsNullOrEmpty(ternary.FluidTypeStr))
         {
            // For qualified fluid types, export keeps only the third segment so that import can
            // re-qualify it against the destination diagram.
            string[] graphicalRepLocation = ternary.OriginalSubmodelFullName.Split('.');
            string[] fluidName = ternary.FluidTypeStr.Split('.');
            if (fluidName.Length > 2)
            {
               // When the fluid's first segment differs, ignoring case, from the first segment of
               // the submodel name, the diagram's own FluidTypeStr is rewritten during export.
               // With submodel Y.S and fluid X.Models.Water it becomes Y.Models.Water, while the
               // XML receives Water; segments after the third are dropped.
               if (!graphicalRepLocation[0].Equals(fluidName[0], System.StringComparison.OrdinalIgnoreCase))
               {
                  ternary.FluidTypeStr = graphicalRepLocation[0] + '.' + fluidName[1] + '.' + fluidName[2];
               }
               element.Add(new XElement(ns + "FluidType", fluidName[2]));
            }
            else
            {
               // Names with one or two segments are written whole; import adds the Models prefix
               // only when the name has no dot.
               element.Add(new XElement(ns + "FluidType", ternary.FluidTypeStr));
            }
         }
      }

      static void AssembleConfigurationsXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement element)
      {
         // Every child is optional, and Configuration is added only if something was written into
         // it, so a diagram with all defaults exports no Configuration element.
         XElement configurationXml = new XElement(ns + "Configuration");
         XElement componentsXml = new XElement(ns + "Components");

         // Mole is the implied basis and is written only when another basis is chosen.
         if (ternary.CompositionBasis != SolutionEngine.SolutionEngine.Basis.Mole)
         {
            configurationXml.Add(new XElement(ns + "CompositionBasis", ternary.CompositionBasis.ToString()));
         }

         if (!string.IsNullOrEmpty(ternary.FirstComponentStr))
         {
            componentsXml.Add(new XElement(ns + "First", ternary.FirstComponentStr));
         }

         if (!string.IsNullOrEmpty(ternary.SecondComponentStr))
         {
            componentsXml.Add(new XElement(ns + "Second", ternary.SecondComponentStr));
         }

         if (!string.IsNullOrEmpty(ternary.ThirdComponentStr))
         {
            componentsXml.Add(new XElement(ns + "Third", ternary.ThirdComponentStr));
         }

         if (componentsXml.HasElements)
         {
            configurationXml.Add(componentsXml);
         }

         XElement calculateOptionsXml = new XElement(ns + "CalculationOptions");

         // Pressure is the implied mode; Fixed is written only for other modes such as
         // BubblePointT.
         if (ternary.CalculateAt != TernaryCalculateAt.Pressure)
         {
            calculateOptionsXml.Add(new XElement(ns + "Fixed", ternary.CalculateAt.ToString()));
         }

         if (ternary.PressureIsSetByUser)
         {
            calculateOptionsXml.Add(new XElement(ns + "Pressure", ternary.ConstantPressure));
         }

         // Temperature is written only when calculating at pressure, which matches import reading
         // Temperature only in that branch.
         if (ternary.CalculateAt == TernaryCalculateAt.Pressure && ternary.TemperatureIsSetByUser)
         {
            calculateOptionsXml.Add(new XElement(ns + "Temperature", ternary.ConstantTemperature));
         }

         // The flag is true whenever the options differ from Both, and then CalculationOptions is
         // kept even if no other child was written.
         bool hasLLETieLines = AssembleCalculationOptionXml(ternary, ns, calculateOptionsXml);

         if (calculateOptionsXml.HasElements | hasLLETieLines)
         {
            configurationXml.Add(calculateOptionsXml);
         }

         if (configurationXml.HasElements)
         {
            element.Add(configurationXml);
         }
      }

      static bool AssembleCalculationOptionXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement calculateOptionsElement)
      {
         bool hasLLETieLines = false;
         // Both is the implied default and writes nothing. Any other value writes one element per
         // set flag, or None when neither flag is set, so import can tell None apart from an
         // absent element.
         if (ternary.CalculationOptions != TernaryDiagramCalculationOptions.Both)
         {
            hasLLETieLines = true;
            if (ternary.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes))
            {
               calculateOptionsElement.Add(new XElement(ns + "Azeotropes"));
            }

            if (ternary.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETieline))
            {
               calculateOptionsElement.Add(new XElement(ns + "LLETielines"));
            }

            if (!ternary.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes)
               && !ternary.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETieline))
            {
               calculateOptionsElement.Add(new XElement(ns + "None"));
            }
         }

         return hasLLETieLines;
      }

      static void LoadConfigurationFromXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement element)
      {
         XElement configurationXml = element.Element(ns + "Configuration");
         if (configurationXml == null)
         {
            return;
         }

         // Enum.TryParse here is case-sensitive, and an unrecognised basis string is ignored,
         // leaving the current basis.
         string compositionBasis = (string)configurationXml.Element(ns + "CompositionBasis");
         if (compositionBasis != null && System.Enum.TryParse(compositionBasis, out Basis basis))
         {
            ternary.CompositionBasis = basis;
         }

         XElement componentsXml = configurationXml.Element(ns + "Components");
         if (componentsXml != null)
         {
            // Each component is assigned only if its element exists, so missing positions keep the
            // diagram's current values.
            string firstComponent = (string)componentsXml.Element(ns + "First");
            if (firstComponent != null)
            {
               ternary.FirstComponentStr = firstComponent;
            }

            string secondComponent = (string)componentsXml.Element(ns + "Second");
            if (secondComponent != null)
            {
               ternary.SecondComponentStr = secondComponent;
            }

            string thirdComponent = (string)componentsXml.Element(ns + "Third");
            if (thirdComponent != null)
            {
               ternary.ThirdComponentStr = thirdComponent;
            }
         }

         LoadCaluclationOptionFromXml(ternary, ns, configurationXml);
      }

      static void LoadCaluclationOptionFromXml(ITernaryPhaseDiagram ternary, XNamespace ns, XElement xmlSpecElement)
      {

         XElement calculationOptionsXml = xmlSpecElement.Element(ns + "CalculationOptions");
         if (calculationOptionsXml != null)
         {
            // The presence of CalculationOptions resets the mode to Pressure. Only the exact,
            // case-sensitive value BubblePointT selects bubble-point mode; any other Fixed value
            // falls back to Pressure.
            ternary.CalculateAt = TernaryCalculateAt.Pressure;
            string fixedAt = (string)calculationOptionsXml.Element(ns + "Fixed");
            if (fixedAt != null && fixedAt == "BubblePointT")
            {
               ternary.CalculateAt = TernaryCalculateAt.BubblePointT;
            }
            else
            {
               ternary.CalculateAt = TernaryCalculateAt.Pressure;
               string tempAtStr = (string)calculationOptionsXml.Element(ns + "Temperature");
               if (tempAtStr != null)
               {
                  ternary.ConstantTemperature = tempAtStr;
               }
            }

            // Pressure is read in both modes, since export writes it whenever the user has set it.
            string pressureStr = (string)calculationOptionsXml.Element(ns + "Pressure");
            if (pressureStr != null)
            {
               ternary.ConstantPressure = pressureStr;
            }

            string none = (string)calculationOptionsXml.Element(ns + "None");
            // None takes precedence over any Azeotropes or LLETielines elements that may also be
            // present.
            if (none != null)
            {
               ternary.CalculationOptions = TernaryDiagramCalculationOptions.None;
               return;
            }

            string azeotropes = (string)calculationOptionsXml.Element(ns + "Azeotropes");
            string lleTielines = (string)calculationOptionsXml.Element(ns + "LLETielines");
            // Exactly one flag element selects that option alone. With both or neither present,
            // CalculationOptions is not assigned and keeps its current value, which covers the
            // Both default that export omits.
            if (azeotropes != null && lleTielines == null)
            {
               ternary.CalculationOptions = TernaryDiagramCalculationOptions.Azeotropes;
            }

            if (lleTielines != null && azeotropes == null)
            {
               ternary.CalculationOptions = TernaryDiagramCalculationOptions.LLETieline;
            }
         }
      }
   }
}
