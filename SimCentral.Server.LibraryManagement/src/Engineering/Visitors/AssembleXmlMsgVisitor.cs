/*
 * Serializes library objects such as assays, blends, fluids, curves, cut sets, models, parameters,
 * variables and icons into LINQ to XML elements, with one visitor instance per object. A Visit
 * method for a top-level kind creates a new root in the public element field, named after the kind
 * and seeded with the constructor's extra elements. Visit methods for members such as parameters,
 * equations or connections only append children, so element must already hold a root before they
 * run. Nested collections are serialized by a fresh visitor per child, ordered by SequenceId, and
 * SequenceId is stripped before the list is attached. Optional values are mostly written only when
 * they are non-empty, non-default or flagged visible, and the static AssembleXmlMsg runs one
 * object through Accept and returns the resulting element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using ThermoConstants = Thermo.ThermoMethodConstants;
using NamedPoint = SimCentral.Server.Shared.NamedPoint;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
	/// <summary>
	/// Each instance builds one XML element in element; nested objects are serialized by new
	/// instances that share only ns and elements, so siblings never touch each other's output.
	/// </summary>
	public class AssembleXmlMsgVisitor : LmSimObjectVisitor
	{
		#region Fields and constants

		/// <summary>
		/// Placeholder type string compared case-insensitively in VisitBlendType; when a blend or
		/// blend assay still holds it, the CutSet or Type element is left out.
		/// </summary>
		private const string defaultAssayType = "select type";
		/// <summary>
		/// Extra children given to the constructor; every root created here, and by every child
		/// visitor this one spawns, receives them as its first children.
		/// </summary>
		private readonly XElement[] elements;
		private readonly XNamespace ns;
		/// <summary>
		/// The visitor's output. Root-creating visits replace it, member visits append to it, and
		/// VisitFluidDisplayItem can set it to null when there is nothing to persist.
		/// </summary>
		public XElement element;
		private const string Interval = "Interval";
		private const string CutSet = "CutSet";
		/// <summary>
		/// Values exactly equal to this constant are omitted from user-component data and from user
		/// TMin and TMax attributes.
		/// </summary>
		private const double NullNegative = -1.5e+35;
		private const string DefaultIconName = "Default";
		/// <summary>
		/// Compared for exact equality with stored icon XAML; a matching icon is sent without a
		/// Rendering element, and the value also feeds the default-state test in
		/// IsIconDataInNonDefaultState.
		/// </summary>
		private const string DefaultIconXaml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t            </Canvas>\r\n            </Viewbox>";

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Builds an Assay root and fills it in a fixed order: type data, then an optional HideType
		/// flag, then GraphicData when the icon data is not in its default state.
		/// </summary>
		public override void VisitAssayType(IAssayType assayType)
		{
			XName name2 = ns + "Assay";
			element = new XElement(name2, null, elements);
			SetAssayProperties(assayType);
			ModelHideObjectPropertySet(assayType);
			AssembleXmlMsgGraphics(assayType, false);
		}

		/// <summary>
		/// Writes nothing when the assay has no name. Otherwise the children come out as Type,
		/// optional Description, then the four groups, because the groups are built before
		/// Description but added after it.
		/// </summary>
		private void SetAssayProperties(IAssayType assayType)
		{
			if (!String.IsNullOrEmpty(assayType.Name))
			{
				var xTypeVal = new XElement(ns + "Type", assayType.Name);
				element.Add(xTypeVal);
				var xAssayPropertyVal = AssembleAssayConfigurationProperties(assayType);
				if (!String.IsNullOrEmpty(assayType.Description))
				{
					var xDescriptionVal = new XElement(ns + "Description", assayType.Description);
					element.Add(xDescriptionVal);
				}
				element.Add(xAssayPropertyVal);
			}
		}

		/// <summary>
		/// Assemble Assay Property Set into XML.
		/// </summary>
		/// <param name="assayType">IAssayType</param>
		/// <returns>XmlElement containing assay property set</returns>
		private XElement[] AssembleAssayConfigurationProperties(IAssayType assayType)
		{
			// LightEndData gets its three scalar settings first and, when components are visible,
			// a Components list as its last child.
			var lightEndsDataElement = new XElement(ns + "LightEndData");
			AssembleLightEndsProperties(assayType, lightEndsDataElement);
			if (assayType.ComponentVisibility)
			{
				XElement xElement = null;
				// FilterComponentsWithIncludedTrue chooses between the included-only dictionary
				// and the full one. AssembleElements creates the wrapper through the ref argument
				// even for an empty dictionary, so a Components element is always added here when
				// visible.
				AssembleElements("Components", FilterComponentsWithIncludedTrue ? assayType.FluidComponentDictionary : assayType.AllFluidComponentDictionary, ref xElement);
				lightEndsDataElement.Add(xElement);
			}

			var distillationDataElement = new XElement(ns + "DistillationData");
			AssembleDistillationProperties(assayType, distillationDataElement);
			var inspectionPropertiesDataElement = new XElement(ns + "InspectionPropertiesData");
			AssembleInspectionProperties(assayType, inspectionPropertiesDataElement);
			var previewDataElement = new XElement(ns + "Preview");

			// Preview holds a CutSet child only when the assay names a cut set type; otherwise it
			// is returned empty.
			AssembleCutSetTypeTypeXml(assayType, ns, previewDataElement);

			// The array order fixes the order of the four groups inside the Assay element.
			return new[] { lightEndsDataElement, distillationDataElement, inspectionPropertiesDataElement, previewDataElement };
		}

		private void AssembleLightEndsProperties(IAssayType assayType, XElement lightEndDataElement)
		{
			lightEndDataElement.Add(new XElement(ns + "FractionType", assayType.LightEndsFractionType));
			lightEndDataElement.Add(new XElement(ns + "Basis", assayType.LightEndsBasisTypes));
			lightEndDataElement.Add(new XElement(ns + "PercentInAssay", assayType.LightEndsPercentInAssayValue));
		}

		/// <summary>
		/// The parts are added to DistillationData in this order: common settings, Distillation,
		/// Gravity, MolecularWeight.
		/// </summary>
		private void AssembleDistillationProperties(IAssayType assayType, XElement distillationDataElement)
		{
			AssembleDistillationCommonProperties(assayType, distillationDataElement);
			AssembleDistillation(assayType, distillationDataElement);
			AssembleGravity(assayType, distillationDataElement);
			AssembleMolecularWeight(assayType, distillationDataElement);
		}

		private void AssembleDistillationCommonProperties(IAssayType assayType, XElement distillationDataElement)
		{
			distillationDataElement.Add(new XElement(ns + "DistillationType", assayType.DistillationType));
			distillationDataElement.Add(new XElement(ns + "Pressure", assayType.DistillationPressure));
			distillationDataElement.Add(new XElement(ns + "PDisplayUOM", assayType.DistillationPressureUom));
			distillationDataElement.Add(new XElement(ns + "Basis", assayType.DistillationBasisTypes));
		}

		/// <summary>
		/// MolecularWeight is always added, even with no average and no points; MWAvg, when set,
		/// precedes the Data list.
		/// </summary>
		private void AssembleMolecularWeight(IAssayType assayType, XElement distillationDataElement)
		{
			var molecularWeight = new XElement(ns + "MolecularWeight");
			distillationDataElement.Add(molecularWeight);
			if (assayType.MolecularWeightAverageValue.HasValue)
			{
				molecularWeight.Add(new XElement(ns + "MWAvg", assayType.MolecularWeightAverageValue.Value));
			}

			AssembleDistillationMolecularWeights(assayType, molecularWeight);
		}

		/// <summary>
		/// Gravity always carries its UOM and option; GravityAvg appears only when set and comes
		/// before the Data list.
		/// </summary>
		private void AssembleGravity(IAssayType assayType, XElement distillationDataElement)
		{
			var gravity = new XElement(ns + "Gravity");
			distillationDataElement.Add(gravity);
			gravity.Add(new XElement(ns + "GravityUOM", assayType.DistillationGravityUom));
			gravity.Add(new XElement(ns + "GravityOption", assayType.GravityOptions));
			if (assayType.GravityAverageValue.HasValue)
			{
				gravity.Add(new XElement(ns + "GravityAvg", assayType.GravityAverageValue));
			}

			AssembleDistillationGravities(assayType, gravity);
		}

		/// <summary>
		/// Distillation holds the temperature display unit followed by the temperature Data list.
		/// </summary>
		private void AssembleDistillation(IAssayType assayType, XElement distillationDataElement)
		{
			var distillation = new XElement(ns + "Distillation");
			distillationDataElement.Add(distillation);
			distillation.Add(new XElement(ns + "TDisplayUOM", assayType.DistillationTemperatureUom));
			AssembleDistillationTemperatures(assayType, distillation);
		}

		/// <summary>
		/// Visits MolecularWeight
		/// </summary>
		/// <param name="assayType">AssayType</param>
		/// <param name="distillationDataElement">XElement</param>
		private void AssembleDistillationMolecularWeights(IAssayType assayType, XElement distillationDataElement)
		{
			// Points are written in SequenceId order, not in the order the collection holds them.
			foreach (var item in assayType.MolecularWeights.OrderBy(b => b.SequenceId))
			{
				AssembleDataEntries(distillationDataElement, item.PercentDistilled, item.MolecularWeight);
			}
		}

		/// <summary>
		/// Visits DistillationGravity
		/// </summary>
		/// <param name="assayType">AssayType</param>
		/// <param name="distillationDataElement">XElement</param>
		private void AssembleDistillationGravities(IAssayType assayType, XElement distillationDataElement)
		{
			foreach (var item in assayType.Gravities.OrderBy(b => b.SequenceId))
			{
				AssembleDataEntries(distillationDataElement, item.PercentDistilled, item.Gravity);
			}
		}

		/// <summary>
		/// Visits DistillationTemperature
		/// </summary>
		/// <param name="assayType">AssayType</param>
		/// <param name="distillationDataElement">XElement</param>
		private void AssembleDistillationTemperatures(IAssayType assayType, XElement distillationDataElement)
		{
			foreach (var item in assayType.Temperatures.OrderBy(b => b.SequenceId))
			{
				AssembleDataEntries(distillationDataElement, item.PercentDistilled, item.Temperature);
			}
		}

		/// <summary>
		/// Assemble data entries for distillation
		/// </summary>
		/// <param name="distillationDataElement">distillationDataElement XElement</param>
		/// <param name="percentDistilled">percentDistilled value</param>
		/// <param name="parameterValue">parameter value eg MW, temperature etc.</param>
		private void AssembleDataEntries(XElement distillationDataElement, double? percentDistilled, double? parameterValue)
		{
			// A point with neither percent nor value is dropped entirely, and no Data element is
			// created on its account.
			if (!percentDistilled.HasValue && !parameterValue.HasValue)
			{
				return;
			}

			// Data is found or created on first use, so all points of one series share a single
			// Data element. For temperature points (10, 350), (50, null) and (null, null) this
			// gives one Data with two Entry children, the second holding only Percent.
			var dataElement = AssembleDataElement(distillationDataElement);
			AssembleEntryElement(percentDistilled, parameterValue, dataElement);
		}

		/// <summary>
		/// Assemble entry XElement
		/// </summary>
		/// <param name="percentDistilled">percent distilled value</param>
		/// <param name="parameterValue">parameter value</param>
		/// <param name="dataElement">data XElement</param>
		private void AssembleEntryElement(double? percentDistilled, double? parameterValue, XElement dataElement)
		{
			// The Entry is always added once this runs, but it may hold only Percent or only
			// Value.
			var entryElement = new XElement(ns + "Entry");
			SetPercentDistilled(percentDistilled, entryElement);
			if (parameterValue.HasValue)
			{
				entryElement.Add(new XElement(ns + "Value", parameterValue.Value));
			}

			dataElement.Add(entryElement);
		}

		/// <summary>
		/// Assemble data XElement
		/// </summary>
		/// <param name="distillationDataElement">distillationDataElement</param>
		/// <returns>data XElement</returns>
		private XElement AssembleDataElement(XElement distillationDataElement)
		{
			// Reuses the first existing Data child, so repeated calls for one parent append to the
			// same list.
			XElement dataElement = distillationDataElement.Element(ns + "Data");
			if (dataElement == null)
			{
				dataElement = new XElement(ns + "Data");
				distillationDataElement.Add(dataElement);
			}

			return dataElement;
		}

		/// <summary>
		/// Assemble percent distilled XElement
		/// </summary>
		/// <param name="percentDistilled">percentDistilled</param>
		/// <param name="entryElement">entry XElement</param>
		private void SetPercentDistilled(double? percentDistilled, XElement entryElement)
		{
			if (percentDistilled.HasValue)
			{
				entryElement.Add(new XElement(ns + "Percent", percentDistilled.Value));
			}
		}

		/// <summary>
		/// Assemble cutset preview XElement
		/// </summary>
		/// <param name="assayType">assayType</param>
		/// <param name="ns">XNamespace</param>
		/// <param name="element">previewDataElement XElement</param>
		private static void AssembleCutSetTypeTypeXml(IAssayType assayType, XNamespace ns, XElement element)
		{
			// The CutSet content is the text returned by SimObjectHelper.AssembleSimObjectTypeXml
			// for the type string; the method is static and so takes ns as a parameter.
			if (!String.IsNullOrEmpty(assayType.CutSetTypeStr))
			{
				string elementValue = SimObjectHelper.AssembleSimObjectTypeXml(assayType, ns, assayType.CutSetTypeStr);
				element.Add(new XElement(ns + CutSet, elementValue));
			}
		}

		/// <summary>
		/// Assemble inspection properties data
		/// </summary>
		/// <param name="assayType">assayType</param>
		/// <param name="inspectionPropertiesDataElement">inspectionPropertiesDataElement XElement</param>
		private void AssembleInspectionProperties(IAssayType assayType, XElement inspectionPropertiesDataElement)
		{
			// Basis and TDisplayUOM are always written; AverageValue only when it has a value.
			inspectionPropertiesDataElement.Add(new XElement(ns + "Basis", assayType.InspectionPropertiesBasisTypes));
			inspectionPropertiesDataElement.Add(new XElement(ns + "TDisplayUOM", assayType.InspectionPropertiesTemperatureUom));
			if (assayType.InspectionPropertiesAverageValue.HasValue)
			{
				inspectionPropertiesDataElement.Add(new XElement(ns + "AverageValue", assayType.InspectionPropertiesAverageValue));
			}
		}

		/// <summary>
		/// Builds a Blend root with a Name child. Unlike the other root-creating visits, it does
		/// not include the constructor's extra elements.
		/// </summary>
		public override void VisitBlendType(IBlend blend)
		{
			element = new XElement(ns + "Blend", new XElement(ns + "Name", blend.Name));

			// The Signature attribute is added only when both the resolved cut set type and its
			// signature are non-null.
			if (!blend.CutSetTypeStr.Equals(defaultAssayType, StringComparison.OrdinalIgnoreCase))
			{
				string elementValue = SimObjectHelper.AssembleSimObjectTypeXml(blend, ns, blend.CutSetTypeStr);
				var xCutSetType = new XElement(ns + CutSet, elementValue);
				element.Add(xCutSetType);
				if (blend.CutSetType != null && blend.CutSetSignature != null)
				{
					xCutSetType.Add(new XAttribute("Signature", blend.CutSetSignature));
				}
			}

			if (!String.IsNullOrEmpty(blend.BlendBasis))
			{
				element.Add(new XElement(ns + "Basis", blend.BlendBasis));
			}

			// HasProcessingError is an empty flag element, emitted when either the flag is set or
			// an error text exists.
			if (blend.HasProcessingError || !String.IsNullOrEmpty(blend.BlendProcessingError))
			{
				element.Add(new XElement(ns + "HasProcessingError"));
			}

			if (!String.IsNullOrEmpty(blend.Description))
			{
				element.Add(new XElement(ns + "Description", blend.Description));
			}

			// Each blend assay becomes an Assay element. Type is skipped for the placeholder,
			// while BlendRatio and Description are always written; a null Description gives an
			// empty element.
			if (blend.BlendAssays.Count > 0)
			{
				var assays = new XElement(ns + "Assays");
				element.Add(assays);
				foreach (var item in blend.BlendAssays)
				{
					var assay = new XElement(ns + "Assay");
					assays.Add(assay);

					if (!item.AssayTypeStr.Equals(defaultAssayType, StringComparison.OrdinalIgnoreCase))
					{
						var assayType = new XElement(ns + "Type", SimObjectHelper.AssembleSimObjectTypeXml(item, ns, item.AssayTypeStr));
						assay.Add(assayType);
						if (item.AssaySignature != null)
						{
							assayType.Add(new XAttribute("Signature", item.AssaySignature));
						}
					}

					var ratio = new XElement(ns + "BlendRatio", item.BlendRatio);
					assay.Add(ratio);
					var blendDescription = new XElement(ns + "Description", item.Description);
					assay.Add(blendDescription);
				}
			}
		}

		/// <summary>
		/// ns prefixes every element name. elements is kept as given and handed to every visitor
		/// this one creates.
		/// </summary>
		public AssembleXmlMsgVisitor(XNamespace ns, params XElement[] elements)
		{
			this.ns = ns;
			this.elements = elements;
		}

		/// <summary>
		/// Flags whether to filter components with included = true or include all fluid components
		/// </summary>
		public bool FilterComponentsWithIncludedTrue { get; set; }

		/// <summary>
		/// Only ConditionTemplate instances contribute; any other condition adds nothing. The
		/// Expression is appended to the root already in element.
		/// </summary>
		public override void VisitCondition(IAbstractCondition abstractCondition)
		{
			if (!(abstractCondition is ConditionTemplate condition))
			{
				return;
			}

			if (!String.IsNullOrEmpty(condition.Expression))
			{
				element.Add(new XElement(ns + "Expression", condition.Expression));
			}
		}

		/// <summary>
		/// Appends to an existing root. The From and To text comes from the connection's state as
		/// joined iterator expressions, and each is written only when its endpoint object is set.
		/// </summary>
		public override void VisitConnection(IConnection connection)
		{
			if (!String.IsNullOrEmpty(connection.ConnectionType))
			{
				element.Add(new XElement(ns + "Type", connection.ConnectionType));
			}

			if (connection.ConnectionFrom != null)
			{
				var f = new XElement(ns + "From", connection.State.GetConnFromIteratorExpressionJoined());
				element.Add(f);
			}

			if (connection.ConnectionTo != null)
			{
				var f = new XElement(ns + "To", connection.State.GetConnToIteratorExpressionJoined());
				element.Add(f);
			}

			if (!String.IsNullOrEmpty(connection.StartIteratorExpression))
			{
				element.Add(new XElement(ns + "Start", connection.StartIteratorExpression));
			}

			if (!String.IsNullOrEmpty(connection.EndIteratorExpression))
			{
				element.Add(new XElement(ns + "End", connection.EndIteratorExpression));
			}
		}

		/// <summary>
		/// Appends Formula, Start and End to an existing root, each only when non-empty.
		/// </summary>
		public override void VisitEquation(ILmEquation equation)
		{
			if (!String.IsNullOrEmpty(equation.Formula))
			{
				element.Add(new XElement(ns + "Formula", equation.Formula));
			}

			if (!String.IsNullOrEmpty(equation.StartIteratorExpression))
			{
				element.Add(new XElement(ns + "Start", equation.StartIteratorExpression));
			}

			if (!String.IsNullOrEmpty(equation.EndIteratorExpression))
			{
				element.Add(new XElement(ns + "End", equation.EndIteratorExpression));
			}
		}

		/// <summary>
		/// Creates an External root whose children come out as Name, Description, Condition,
		/// DllName, ClassName, then Parameters, each optional.
		/// </summary>
		public override void VisitExternalDllInterface(IExternalDllInterface externalDllInterface)
		{
			XName name2 = ns + "External";
			element = new XElement(name2, null, elements);
			if (!string.IsNullOrEmpty(externalDllInterface.Name))
			{
				var xNameVal = new XElement(ns + "Name", externalDllInterface.Name);
				element.Add(xNameVal);
			}
			AssembleXmlMsgBase(externalDllInterface);
			if (!string.IsNullOrEmpty(externalDllInterface.DllName))
			{
				element.Add(new XElement(ns + "DllName", externalDllInterface.DllName));
			}
			if (!string.IsNullOrEmpty(externalDllInterface.ClassName))
			{
				element.Add(new XElement(ns + "ClassName", externalDllInterface.ClassName));
			}
			AssembleXmlMsgParameters(externalDllInterface);
		}

		/// <summary>
		/// Creates a Component root and writes the type-specific fields chosen by CompType: Petro,
		/// User, or the library path for anything else. Composition is always written, followed by
		/// visibility-gated settings, Description and the Included flag.
		/// </summary>
		public override void VisitFluidComponent(IFluidComponent fluidComponent)
		{
			XName name2 = ns + "Component";
			element = new XElement(name2, null, elements);
			if (!string.IsNullOrEmpty(fluidComponent.Name))
			{
				element.Add(new XElement(ns + "Name", fluidComponent.Name));
			}

			switch (fluidComponent.CompType)
			{
				case FluidComponentCompTypes.Petro:
					VisitFluidPetroComponent(fluidComponent);
					break;
				case FluidComponentCompTypes.User:
					VisitFluidUserComponent(fluidComponent);
					break;

				default:
					VisitFluidLibraryComponent(fluidComponent);
					break;
			}

			element.Add(new XElement(ns + "Composition", fluidComponent.Composition));
			// Only components owned by a fluid type template get the visibility-dependent fields;
			// the cast in AssembleVisibilityPropertiesOfComponents relies on that owner being an
			// IFluidType.
			if (fluidComponent.Owner.ItemType.Equals(SimObject.ItemTypes.FluidTypeTemplate))
			{
				AssembleVisibilityPropertiesOfComponents(fluidComponent);
			}
			if (!string.IsNullOrEmpty(fluidComponent.Description))
			{
				element.Add(new XElement(ns + "Description", fluidComponent.Description));
			}

			AssembleFluidComponentIncludedElement(fluidComponent);
		}

		/// <summary>
		/// Each field needs both the fluid type's visibility switch and a meaningful component
		/// value. RefT, RefH and PhaseChangeT also need an enthalpy route other than None and a
		/// stored value.
		/// </summary>
		private void AssembleVisibilityPropertiesOfComponents(IFluidComponent fluidComponent)
		{
			var fluidType = (IFluidType)fluidComponent.Owner;
			// HenrysSolute and HenrysActivity test the same two conditions, so they are emitted
			// together or not at all.
			if (fluidType.HenrySoluteVisibility && fluidComponent.HenrysSolute)
			{
				element.Add(new XElement(ns + "HenrysSolute"));
			}
			if (fluidComponent.HenrysSolute && fluidType.HenrySoluteVisibility)
			{
				element.Add(new XElement(ns + "HenrysActivity", fluidComponent.HenrysActivity));
			}
			if (fluidType.SolidVisibility && fluidComponent.Solid)
			{
				element.Add(new XElement(ns + "Solid"));
			}
			if (fluidType.KeyComponentVisibility && (fluidComponent.KeyComponent != FluidComponentKeyComponent.None))
			{
				element.Add(new XElement(ns + "KeyComponent", fluidComponent.KeyComponent));
			}
			if (fluidType.EnthalpyRouteVisibility && fluidComponent.EnthalpyRoute != FluidComponentEnthalpyRoute.None)
			{
				element.Add(new XElement(ns + "EnthalpyRoute", fluidComponent.EnthalpyRoute));
			}
			if (fluidType.RefTVisibility && fluidComponent.EnthalpyRoute != FluidComponentEnthalpyRoute.None)
			{
				if (fluidComponent.RefT.HasValue)
				{
					element.Add(new XElement(ns + "RefT", fluidComponent.RefT));
				}
			}
			if (fluidType.RefHVisibility && fluidComponent.EnthalpyRoute != FluidComponentEnthalpyRoute.None)
			{
				if (fluidComponent.RefH.HasValue)
				{
					element.Add(new XElement(ns + "RefH", fluidComponent.RefH));
				}
			}
			if (fluidType.PhaseChangeTVisibility && fluidComponent.EnthalpyRoute != FluidComponentEnthalpyRoute.None)
			{
				if (fluidComponent.PhaseChangeT.HasValue)
				{
					element.Add(new XElement(ns + "PhaseChangeT", fluidComponent.PhaseChangeT));
				}
			}
		}

		/// <summary>
		/// Included is written only as False; an included component gets no element, so absence
		/// means included.
		/// </summary>
		private void AssembleFluidComponentIncludedElement(IFluidComponent fluidComponent)
		{
			if (!fluidComponent.Included)
			{
				element.Add(new XElement(ns + "Included", "False"));
			}
		}

		/// <summary>
		/// Library components carry their identifying fields, each only when set.
		/// </summary>
		public void VisitFluidLibraryComponent(IFluidComponent fluidComponent)
		{
			if (!string.IsNullOrEmpty(fluidComponent.FullName))
			{
				element.Add(new XElement(ns + "FullName", fluidComponent.FullName));
			}
			if (!string.IsNullOrEmpty(fluidComponent.LibraryName))
			{
				element.Add(new XElement(ns + "LibraryName", fluidComponent.LibraryName));
			}
			// Bank is compared with this literal by ordinal equality and omitted when equal; a
			// null Bank differs from it and yields an empty Bank element.
			if (fluidComponent.Bank != "System:ZALDELIN")
			{
				element.Add(new XElement(ns + "Bank", fluidComponent.Bank));
			}
			if (!string.IsNullOrEmpty(fluidComponent.Formula))
			{
				element.Add(new XElement(ns + "Formula", fluidComponent.Formula));
			}
			if (!string.IsNullOrEmpty(fluidComponent.CasNum))
			{
				element.Add(new XElement(ns + "CasNum", fluidComponent.CasNum));
			}
			// Charge is left out when unset or zero, so a charge of 0 and a missing charge produce
			// the same output.
			if (fluidComponent.Charge.HasValue && fluidComponent.Charge != 0)
			{
				element.Add(new XElement(ns + "Charge", fluidComponent.Charge));
			}
		}

		/// <summary>
		/// Petro components carry a Type of Petro and up to three Property elements named NBP,
		/// SG60F and MW, each only when its value is set.
		/// </summary>
		public void VisitFluidPetroComponent(IFluidComponent fluidComponent)
		{
			element.Add(new XElement(ns + "Type", "Petro"));
			if (fluidComponent.PetroNBP.HasValue)
			{
				element.Add(new XElement(ns + "Property", new XAttribute("Name", "NBP"), fluidComponent.PetroNBP.Value));
			}
			if (fluidComponent.PetroSG.HasValue)
			{
				element.Add(new XElement(ns + "Property", new XAttribute("Name", "SG60F"), fluidComponent.PetroSG.Value));
			}
			if (fluidComponent.PetroMW.HasValue)
			{
				element.Add(new XElement(ns + "Property", new XAttribute("Name", "MW"), fluidComponent.PetroMW.Value));
			}
		}

		/// <summary>
		/// User components carry a Type of User followed by their optional descriptive fields.
		/// </summary>
		public void VisitFluidUserComponent(IFluidComponent fluidComponent)
		{
			element.Add(new XElement(ns + "Type", "User"));
			if (!string.IsNullOrEmpty(fluidComponent.FullName))
			{
				element.Add(new XElement(ns + "FullName", fluidComponent.FullName));
			}
			if (!string.IsNullOrEmpty(fluidComponent.CasNum))
			{
				element.Add(new XElement(ns + "CasNum", fluidComponent.CasNum));
			}
			if (!string.IsNullOrEmpty(fluidComponent.Formula))
			{
				element.Add(new XElement(ns + "Formula", fluidComponent.Formula));
			}
			if (fluidComponent.Phase != FluidComponentPhase.None)
			{
				element.Add(new XElement(ns + "Phase", fluidComponent.Phase));
			}
			if (fluidComponent.Charge.HasValue && fluidComponent.Charge != 0)
			{
				element.Add(new XElement(ns + "Charge", fluidComponent.Charge));
			}
			// LibraryName is tied to Bank here: both appear only when Bank is non-empty, and
			// LibraryName may then be empty.
			if (!string.IsNullOrEmpty(fluidComponent.Bank))
			{
				element.Add(new XElement(ns + "Bank", fluidComponent.Bank));
				element.Add(new XElement(ns + "LibraryName", fluidComponent.LibraryName));
			}
		}

		/// <summary>
		/// Appends to an existing root and uses isNotEmpty to decide whether the item is worth
		/// keeping. When nothing meaningful was written, element becomes null; because
		/// XContainer.Add ignores null, the item then vanishes from the parent list.
		/// </summary>
		public override void VisitFluidDisplayItem(IFluidDisplayItem fluidDisplayItem)
		{
			bool isNotEmpty;

			switch (fluidDisplayItem.Control)
			{
				case FluidDisplayItemTemplateControlType.Text:
				case FluidDisplayItemTemplateControlType.Label:
					isNotEmpty = AssembleTextElement(fluidDisplayItem);
					break;
				case FluidDisplayItemTemplateControlType.Bank:
					isNotEmpty = AssembleBankElement(fluidDisplayItem);
					break;
				case FluidDisplayItemTemplateControlType.BankSearch:
					isNotEmpty = AssembleBankSearchElement(fluidDisplayItem);
					break;
				case FluidDisplayItemTemplateControlType.ComboBox:
					isNotEmpty = AssembleComboBoxElement(fluidDisplayItem);
					break;
				// Any control type not listed above goes through AssembleNumericValue.
				default:
					isNotEmpty = AssembleNumericValue(fluidDisplayItem);
					break;
			}
			// A display unit that differs from the base unit counts as content by itself, so an
			// item whose only change is its unit is kept.
			if ((!string.IsNullOrEmpty(fluidDisplayItem.UomClass)) && (fluidDisplayItem.UomUnit != fluidDisplayItem.BaseUnit))
			{
				element.Add(new XElement(ns + "DisplayUnits", fluidDisplayItem.UomUnit));
				isNotEmpty = true;
			}

			// Disabled does not set isNotEmpty, so an item whose only content would be Disabled is
			// still dropped.
			if (fluidDisplayItem.Visibility != FluidDisplayItemConditionVisibilityType.None)
			{
				element.Add(new XElement(ns + "Disabled"));
			}
			if (!isNotEmpty)
			{
				element = null;
			}
		}

		/// <summary>
		/// Text and Label values are written only when the user set them; PersistDefault has no
		/// effect for these controls.
		/// </summary>
		private bool AssembleTextElement(IFluidDisplayItem fluidDisplayItem)
		{
			if (fluidDisplayItem.IsTextValueSetByUser)
			{
				element.Add(new XElement(ns + "Value", fluidDisplayItem.TextValue));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Bank values are kept when the user set them or when PersistDefault asks for defaults.
		/// </summary>
		private bool AssembleBankElement(IFluidDisplayItem fluidDisplayItem)
		{
			if (fluidDisplayItem.PersistDefault || fluidDisplayItem.IsTextValueSetByUser)
			{
				element.Add(new XElement(ns + "Value", fluidDisplayItem.TextValue));
				return true;
			}
			return false;
		}

		/// <summary>
		/// BankSearch always writes its text value, so it is always kept.
		/// </summary>
		private bool AssembleBankSearchElement(IFluidDisplayItem fluidDisplayItem)
		{
			element.Add(new XElement(ns + "Value", fluidDisplayItem.TextValue));
			return true;
		}

		/// <summary>
		/// Empty keys are never written. A key beginning with Default (ordinal, case-sensitive) is
		/// treated as a default and written only under PersistDefault, so a key of DefaultMethod
		/// without PersistDefault writes nothing.
		/// </summary>
		private bool AssembleComboBoxElement(IFluidDisplayItem fluidDisplayItem)
		{
			if (string.IsNullOrEmpty(fluidDisplayItem.KeyValue) == false)
			{
				if ((fluidDisplayItem.PersistDefault || !fluidDisplayItem.KeyValue.StartsWith("Default", StringComparison.Ordinal)))
				{
					element.Add(new XElement(ns + "Value", fluidDisplayItem.KeyValue));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The value is written when present and either PersistDefault is set or it differs from
		/// DefaultValue. The comparison is exact nullable equality, so 1.0 against a default of 1.0
		/// is dropped while 1.0000001 is kept.
		/// </summary>
		private bool AssembleNumericValue(IFluidDisplayItem fluidDisplayItem)
		{
			if (fluidDisplayItem.NumericValue.HasValue)
			{
				if ((fluidDisplayItem.PersistDefault) || (!(fluidDisplayItem.NumericValue == fluidDisplayItem.DefaultValue)))
				{
					element.Add(new XElement(ns + "Value", fluidDisplayItem.NumericValue.Value));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates a Fluid root and adds general data, user-added elements, child sections,
		/// HideType and graphics, in that order.
		/// </summary>
		public override void VisitFluidType(IFluidType fluidType)
		{
			XName name2 = ns + "Fluid";
			element = new XElement(name2, null, elements);
			SetFluidGeneralData(fluidType);
			SetFluidUserAddedData(fluidType);
			SetFluidChildData(fluidType);
			ModelHideObjectPropertySet(fluidType);
			AssembleXmlMsgGraphics(fluidType, false);
		}

		/// <summary>
		/// Creates a Curve root and adds basic properties, the independent variable, dependents,
		/// parameters, curve sets, tables, HideType and graphics, in that order.
		/// </summary>
		public override void VisitCurveType(ICurveType curveType)
		{
			XName name = ns + "Curve";
			element = new XElement(name, null, elements);

			SetCurveBasicProperties(curveType);
			SetIndependentVariable(curveType);
			SetDependentVariables(curveType);
			SetParametricVariables(curveType);
			SetCurveSets(curveType);
			SetCurveTypeTables(curveType);
			ModelHideObjectPropertySet(curveType);
			AssembleXmlMsgGraphics(curveType, false);
		}

		/// <summary>
		/// Parameter variables get a Parameter root and every other variable type a Dependent root.
		/// Interpolation is always written; CommonImage and ShowCurveSet only when true.
		/// </summary>
		public override void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable)
		{
			XName name;
			CurveVariableType variableType = curveTypeVariable.CurveVariableType;
			if (variableType == CurveVariableType.ParameterVariable)
			{
				name = ns + "Parameter";
			}
			else
			{
				name = ns + "Dependent";
			}
			element = new XElement(name, null, elements);
			AddBasicCurveTypeVariablePropertiesToXmlElement(element, curveTypeVariable);
			element.Add(new XElement(ns + "Interpolation", curveTypeVariable.InterpolationType));
			if (curveTypeVariable.CommonImage)
			{
				element.Add(new XElement(ns + "CommonImage", curveTypeVariable.CommonImage));
			}
			if (curveTypeVariable.ShowCurveSet)
			{
				element.Add(new XElement(ns + "ShowCurveSet", curveTypeVariable.ShowCurveSet));
			}
		}

		/// <summary>
		/// Each curve set parameter becomes a Parameter element, with the key in a Name attribute
		/// and the value as content.
		/// </summary>
		public override void VisitCurveTypeCurveSet(ICurveTypeCurveSet curveSet)
		{
			XName name = ns + "CurveSet";
			element = new XElement(name, null, elements);
			element.Add(new XElement(ns + "Name", curveSet.Name));
			foreach (var parameter in curveSet.Parameters)
			{
				var xParameter = new XElement(ns + "Parameter", parameter.Value);
				xParameter.Add(new XAttribute("Name", parameter.Key));
				element.Add(xParameter);
			}
		}

		/// <summary>
		/// CurveSet is referenced by name only. Dependent and Data are always written, clip
		/// rectangle strings only when non-empty, and the background image as CDATA marked rtfzip.
		/// </summary>
		public override void VisitCurveTypeTable(ICurveTypeTable curveTable)
		{
			XName name = ns + "Table";
			element = new XElement(name, null, elements);
			if (curveTable.CurveSet != null)
			{
				element.Add(new XElement(ns + "CurveSet", curveTable.CurveSet.Name));
			}
			element.Add(new XElement(ns + "Dependent", curveTable.DependentVariableName));
			element.Add(new XElement(ns + "Data", curveTable.CurveTableData));
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleMinX))
			{
				element.Add(new XElement(ns + "ClipRectangleMinX", curveTable.ClipRectangleMinX));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleMaxX))
			{
				element.Add(new XElement(ns + "ClipRectangleMaxX", curveTable.ClipRectangleMaxX));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleMinY))
			{
				element.Add(new XElement(ns + "ClipRectangleMinY", curveTable.ClipRectangleMinY));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleMaxY))
			{
				element.Add(new XElement(ns + "ClipRectangleMaxY", curveTable.ClipRectangleMaxY));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleLocationX))
			{
				element.Add(new XElement(ns + "ClipRectangleLocationX", curveTable.ClipRectangleLocationX));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleLocationY))
			{
				element.Add(new XElement(ns + "ClipRectangleLocationY", curveTable.ClipRectangleLocationY));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleWidth))
			{
				element.Add(new XElement(ns + "ClipRectangleWidth", curveTable.ClipRectangleWidth));
			}
			if (!String.IsNullOrEmpty(curveTable.ClipRectangleHeight))
			{
				element.Add(new XElement(ns + "ClipRectangleHeight", curveTable.ClipRectangleHeight));
			}
			if (curveTable.CurveBackgroundImage != null)
			{
				element.Add(new XElement(ns + "CurveBackgroundImage", new XAttribute("format", "rtfzip"), new XCData(curveTable.CurveBackgroundImage)));
			}
		}

		/// <summary>
		/// Visits CustomMessageType
		/// </summary>
		/// <param name="customMessageType">ICustomMessageType</param>
		public override void VisitCustomMessageType(ICustomMessageType customMessageType)
		{
			// Appends to the root already in element.
			if (!String.IsNullOrEmpty(customMessageType.Severity))
			{
				element.Add(new XElement(ns + "Severity", customMessageType.Severity));
			}

			if (!String.IsNullOrEmpty(customMessageType.Message))
			{
				element.Add(new XElement(ns + "DisplayMessage", customMessageType.Message));
			}

			// The rename comes last and keeps every child already on element, so the root becomes
			// Message whatever name it was created with.
			element.Name = ns + "Message";
		}

		/// <summary>
		/// Writes overridden method data as one MethodData element, with a Data child per usable
		/// entry.
		/// </summary>
		internal void AssembleXmlMsgMethodData(IFluidType fluidType)
		{
			List<string> compNumTags = new List<string>() { "Comp_i", "Comp_j", "Comp_k", "Comp_l" };
			// Method names are de-duplicated ignoring case, so names differing only in case are
			// visited once, using the first spelling met.
			List<string> MethodNamesListValues = fluidType.OverriddenBipData.MethodNames.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			if (MethodNamesListValues.Count > 0)
			{
				XElement element1 = new XElement(ns + "MethodData");
				foreach (string method in MethodNamesListValues)
				{
					foreach (FluidTypeOverriddenBipDataForMethod overriddenData in fluidType.OverriddenBipData.GetMethodData(method))
					{
						// An overridden entry that refers to any component absent from
						// AllFluidComponentDictionary is skipped as a whole.
						bool skipData = false;
						for (int index = 0; index < overriddenData.Components.Count; index++)
						{
							if (!fluidType.AllFluidComponentDictionary.Contains(overriddenData.Components[index]))
							{
								skipData = true;
								break;
							}
						}
						if (!skipData)
						{
							List<XAttribute> xAttributes = new List<XAttribute>() { new XAttribute("Name", method) };
							// The attribute name comes from compNumTags by position: the first
							// component gets Comp_i, the second Comp_j, and so on up to Comp_l for
							// the fourth.
							for (int compIndex = 0; compIndex < overriddenData.Components.Count; compIndex++)
							{
								xAttributes.Add(new XAttribute(compNumTags[compIndex], overriddenData.Components[compIndex]));
							}
							XElement dataElement = new XElement(ns + "Data", xAttributes);
							foreach (string parameterName in overriddenData.ParameterNames)
							{
								double value = overriddenData[parameterName];
								// Each parameter becomes a child whose element name
								// MethodDataHelper.GetXmlFromHeader derives from the parameter
								// name.
								dataElement.Add(new XElement(ns + MethodDataHelper.GetXmlFromHeader(parameterName), value));
							}
							element1.Add(dataElement);
						}
					}
				}
				// MethodData is added whenever at least one method name exists, even if every
				// entry was skipped and it is empty.
				element.Add(element1);
			}
		}

		/// <summary>
		/// Writes overridden temperature-dependent and constant component data under ComponentData,
		/// one Data element per component.
		/// </summary>
		internal void AssembleXmlMsgComponentData(IFluidType fluidType)
		{
			if (fluidType.OverriddenTempDepData.Any || fluidType.OverriddenConstantData.Any)
			{
				XElement xComponentData = new XElement(ns + "ComponentData");
				// Component names from both override stores are merged with ordinal
				// de-duplication, so a component with both kinds of override gets one Data element
				// holding both.
				IEnumerable<string> overriddenComponents = fluidType.OverriddenTempDepData.GetAllOverriddenComponents().Concat(fluidType.OverriddenConstantData.GetAllOverriddenComponents()).Distinct(StringComparer.Ordinal);
				foreach (var componentName in overriddenComponents)
				{
					// Components no longer in the fluid are skipped; a listed component with no
					// ready entries still gets an empty Data element.
					if (fluidType.AllFluidComponentDictionary.Contains(componentName))
					{
						XElement xData = new XElement(ns + "Data", new XAttribute("Name", componentName));
						// Only entries whose IsReady is true are written.
						foreach (TemperatureDependentOverriddenData property in fluidType.OverriddenTempDepData.GetOverriddenDataForComponent(componentName).Where(b => b.IsReady))
						{
							var xProp = AssembleTempDepPropetyElement(property);
							AssembleTemperatureDependentCoefficientElements(property, xProp);
							xData.Add(xProp);
						}
						foreach (ConstantOverriddenData property in fluidType.OverriddenConstantData.GetOverriddenDataForComponent(componentName).Where(b => b.IsReady))
						{
							foreach (int index in property.Data.Keys)
							{
								// ConstantPropertyMapper.Map turns the property and key into an
								// identifier; keys that map to an empty identifier are skipped.
								string identifier = ConstantPropertyMapper.Map(property.Property, index);
								if (!string.IsNullOrEmpty(identifier))
								{
									XAttribute attributeValue = new XAttribute("Name", identifier);
									XElement propElement = new XElement(ns + "Property", attributeValue, property.Data[index]);
									xData.Add(propElement);
								}
							}
						}
						xComponentData.Add(xData);
					}
				}
				element.Add(xComponentData);
			}
		}

		/// <summary>
		/// Mirrors AssembleXmlMsgComponentData for user-component defaults under UserData, with two
		/// differences: entries are not filtered by IsReady, and constant values exactly equal to
		/// NullNegative are left out.
		/// </summary>
		internal void AssembleXmlMsgUserComponentData(IFluidType fluidType)
		{
			if (fluidType.UserComponentDefaultTempDepData.Any || fluidType.UserComponentDefaultConstantData.Any)
			{
				var xComponentData = new XElement(ns + "UserData");
				var overriddenComponents = fluidType.UserComponentDefaultTempDepData.GetAllOverriddenComponents().Concat(fluidType.UserComponentDefaultConstantData.GetAllOverriddenComponents()).Distinct(StringComparer.Ordinal);
				foreach (var componentName in overriddenComponents)
				{
					if (fluidType.AllFluidComponentDictionary.Contains(componentName))
					{
						var xData = new XElement(ns + "Data", new XAttribute("Name", componentName));
						foreach (TemperatureDependentOverriddenData property in fluidType.UserComponentDefaultTempDepData.GetOverriddenDataForComponent(componentName))
						{
							var xProp = AssembleUserTempDepPropetyElement(property);
							AssembleTemperatureDependentCoefficientElementsForUserComponent(property, xProp);
							xData.Add(xProp);
						}
						foreach (ConstantOverriddenData property in fluidType.UserComponentDefaultConstantData.GetOverriddenDataForComponent(componentName))
						{
							foreach (int index in property.Data.Keys)
							{
								string identifier = ConstantPropertyMapper.Map(property.Property, index);
								if (!string.IsNullOrEmpty(identifier))
								{
									if (!property.Data[index].Equals(NullNegative))
									{
										XAttribute attributeValue = new XAttribute("Name", identifier);
										XElement propElement = new XElement(ns + "Property", attributeValue, property.Data[index]);
										xData.Add(propElement);
									}
								}
							}
						}

						xComponentData.Add(xData);
					}
				}
				element.Add(xComponentData);
			}
		}

		/// <summary>
		/// Writes each coefficient whose status flag is set as an element named c plus key plus
		/// startingIndex, both taken from HToCpAdjustment. When the mapping applies, the value is
		/// divided by the mapped multiplier for that equation and key, and keys past the multiplier
		/// array are skipped; for equation 41 the key equal to Coeffs.Count - 1 keeps a multiplier
		/// of 1. With startingIndex 1, key 2, multiplier 2.0 and stored 8.0, the result is c3 with
		/// value 4.
		/// </summary>
		private void AssembleTemperatureDependentCoefficientElements(TemperatureDependentOverriddenData property, XElement propertyElement)
		{
			(bool useHToCpCoefMap, int startingIndex) = property.HToCpAdjustment();

			foreach (var index in property.Coeffs.Keys)
			{
				if (property.CoeffStatus[index])
				{
					var multiplier = 1.0;
					if (useHToCpCoefMap)
					{
						if (index >= ThermoConstants.Constants.CpCoefsToHCoefsMapping[property.Equation.Value].Item2.Length)
						{
							continue;
						}
						multiplier = ThermoConstants.Constants.CpCoefsToHCoefsMapping[property.Equation.Value].Item2[index];
						if (property.Equation == 41 && index == property.Coeffs.Count - 1)
						{
							multiplier = 1.0;
						}
					}
					var value = property.Coeffs[index] / multiplier;

					var xCoeff = new XElement(ns + ("c" + (index + startingIndex)), value);
					propertyElement.Add(xCoeff);
				}
			}
		}

		/// <summary>
		/// User component coefficients are written unchanged and without status checks, numbered
		/// from 1, so key 0 becomes c1.
		/// </summary>
		private void AssembleTemperatureDependentCoefficientElementsForUserComponent(TemperatureDependentOverriddenData property, XElement propertyElement)
		{
			foreach (var index in property.Coeffs.Keys)
			{
				var value = property.Coeffs[index];

				var xCoeff = new XElement(ns + ("c" + (index + 1)), value);
				propertyElement.Add(xCoeff);
			}
		}

		/// <summary>
		/// Each attribute is written only when its status flag is set; Name comes from the property
		/// enum's string form.
		/// </summary>
		private XElement AssembleTempDepPropetyElement(TemperatureDependentOverriddenData property)
		{
			var nameValue = new XAttribute("Name", property.Property.ToString());
			var xProp = new XElement(ns + "Property", nameValue);
			if (property.TminStatus)
			{
				xProp.SetAttributeValue("TMin", property.TMin);
			}
			if (property.TmaxStatus)
			{
				xProp.SetAttributeValue("TMax", property.TMax);
			}
			if (property.LogStatus)
			{
				xProp.SetAttributeValue("Log", property.Log);
			}
			if (property.EqStatus)
			{
				xProp.SetAttributeValue("Equation", property.Equation);
			}

			return xProp;
		}

		/// <summary>
		/// User properties always carry TempUnit, Log and Equation. PropUnit and Basis are skipped
		/// when null or None, and TMin and TMax when exactly equal to NullNegative.
		/// </summary>
		private XElement AssembleUserTempDepPropetyElement(TemperatureDependentOverriddenData property)
		{
			XAttribute nameValue = new XAttribute("Name", property.Property.ToString());
			XElement propElement = new XElement(ns + "Property", nameValue);
			if (property.PropUnit.HasValue)
			{
				if (!property.PropUnit.Equals(PropUnit.None))
				{
					// Only the part of the enum name after its first underscore is written, so a
					// member named X_Y produces Y; the name must contain an underscore for index 1
					// to exist.
					string properyUnit = property.PropUnit.ToString().Split('_')[1];
					propElement.SetAttributeValue("PropUnit", properyUnit);
				}
			}
			if (property.Basis.HasValue)
			{
				if (!(property.Basis.Value.Equals(PropBasis.None)))
				{
					propElement.SetAttributeValue("Basis", property.Basis.Value);
				}
			}
			propElement.SetAttributeValue("TempUnit", property.TempUnit);
			if (!property.TMin.Equals(NullNegative))
			{
				propElement.SetAttributeValue("TMin", property.TMin);
			}
			if (!property.TMax.Equals(NullNegative))
			{
				propElement.SetAttributeValue("TMax", property.TMax);
			}
			propElement.SetAttributeValue("Log", property.Log);
			propElement.SetAttributeValue("Equation", property.Equation);
			return propElement;
		}

		/// <summary>
		/// Writes nothing for an unnamed curve type; otherwise Type, then an optional Description
		/// and an empty Scaled flag.
		/// </summary>
		private void SetCurveBasicProperties(ICurveType curveType)
		{
			if (!String.IsNullOrEmpty(curveType.Name))
			{
				XElement xType = new XElement(ns + "Type", curveType.Name);
				element.Add(xType);
				if (!String.IsNullOrEmpty(curveType.Description))
				{
					XElement xDescription = new XElement(ns + "Description", curveType.Description);
					element.Add(xDescription);
				}
				if (curveType.Scaled)
				{
					element.Add(new XElement(ns + "Scaled"));
				}
			}
		}

		private void SetFluidGeneralData(IFluidType fluidType)
		{
			if (!String.IsNullOrEmpty(fluidType.Name))
			{
				element.Add(new XElement(ns + "Type", fluidType.Name));
			}
			if (!String.IsNullOrEmpty(fluidType.Description))
			{
				element.Add(new XElement(ns + "Description", fluidType.Description));
			}
			// The thermo type string is sent under the element name Class.
			if (!String.IsNullOrEmpty(fluidType.ThermoType))
			{
				element.Add(new XElement(ns + "Class", fluidType.ThermoType));
			}
		}

		/// <summary>
		/// User-added elements are written only for named fluid types; each tuple gives the element
		/// name in Item1 and the content in Item2.
		/// </summary>
		private void SetFluidUserAddedData(IFluidType fluidType)
		{
			if (!String.IsNullOrEmpty(fluidType.Name))
			{
				if (fluidType.UserAddedElements.Count > 0)
				{
					XElement xUserAdded = new XElement(ns + "UserAdded");
					foreach (var item in fluidType.UserAddedElements)
					{
						xUserAdded.Add(new XElement(ns + item.Item1, item.Item2));
					}
					element.Add(xUserAdded);
				}
			}
		}

		/// <summary>
		/// Nothing here runs for a fluid type without children. Sections appear in a fixed order:
		/// Parameters, StartingValues, Methods with MethodData, Transport, Components with
		/// ComponentData and UserData, Blends, Models.
		/// </summary>
		private void SetFluidChildData(IFluidType fluidType)
		{
			if (fluidType.Children.Any())
			{
				if (fluidType.ParameterVisibility)
				{
					AssembleXmlMsgElement("Parameters", fluidType.ParameterDisplayItemDictionary);
				}
				if (fluidType.StartingValueVisibility)
				{
					AssembleXmlMsgElement("StartingValues", fluidType.StartingValueDisplayItemDictionary);
				}

				bool isMethodAdded = false;
				if (fluidType.MethodVisibility)
				{
					// The three method dictionaries are merged into one Methods element, in this
					// argument order.
					AssembleXmlMsgElement("Methods", fluidType.MethodDisplayItemDictionary, fluidType.EquilibriumMethodDisplayItemDictionary, fluidType.PropertyMethodDisplayItemDictionary);
					isMethodAdded = true;
				}
				// MethodData is tied to Methods visibility, so hiding methods also hides their
				// overridden data.
				if (isMethodAdded)
				{
					AssembleXmlMsgMethodData(fluidType);
				}
				if (fluidType.TransportVisibility)
				{
					AssembleXmlMsgElement("Transport", fluidType.TransportDisplayItemDictionary);
				}
				if (fluidType.ComponentVisibility)
				{
					var component = FilterComponentsWithIncludedTrue ? fluidType.FluidComponentDictionary : fluidType.AllFluidComponentDictionary;
					// The Components list is skipped when the chosen dictionary is empty, but
					// override data is still written because it checks AllFluidComponentDictionary
					// instead.
					if (component.Any())
					{
						var xComponentsList = new XElement(ns + "Components");
						// UOM tags are added before the component entries so they lead the list.
						AddUOMTagsToComponents(xComponentsList, fluidType);
						AssembleElements("Component", component, ref xComponentsList);
						element.Add(xComponentsList);
					}
					AssembleXmlMsgComponentData(fluidType);
					AssembleXmlMsgUserComponentData(fluidType);
				}
				AssembleXmlMsgElement("Blends", fluidType.Blends);
				AssembleXmlMsgElement("Models", fluidType.ModelDisplayItemDictionary);
			}
		}

		private void AddUOMTagsToComponents(XElement componentsElement, IFluidType fluidType)
		{
			// K for NBP and SG for gravity count as defaults and are omitted; any other unit
			// string, null included, is written.
			if (!string.Equals(fluidType.SelectedNBPUnit, "K", StringComparison.Ordinal))
			{
				componentsElement.Add(new XElement(ns + "TemperatureDisplayUOM", fluidType.SelectedNBPUnit));
			}
			if (!string.Equals(fluidType.SelectedSGUnit, "SG", StringComparison.Ordinal))
			{
				componentsElement.Add(new XElement(ns + "GravityDisplayUOM", fluidType.SelectedSGUnit));
			}
		}

		/// <summary>
		/// Independent is built in place rather than by a child visitor, so it gets only the basic
		/// name, description, type and unit.
		/// </summary>
		private void SetIndependentVariable(ICurveType curveType)
		{
			var independentElement = new XElement(ns + "Independent");
			ICurveTypeVariable curveTypeVariable = curveType.IndependentVariable;
			AddBasicCurveTypeVariablePropertiesToXmlElement(independentElement, curveTypeVariable);
			element.Add(independentElement);
		}

		private void AddBasicCurveTypeVariablePropertiesToXmlElement(XElement xmlElement, ICurveTypeVariable curveTypeVariable)
		{
			if (!string.IsNullOrEmpty(curveTypeVariable.Name))
			{
				var xName = new XElement(ns + "Name", curveTypeVariable.Name);
				xmlElement.Add(xName);
			}
			if (!String.IsNullOrEmpty(curveTypeVariable.Description))
			{
				var xDescription = new XElement(ns + "Description", curveTypeVariable.Description);
				xmlElement.Add(xDescription);
			}
			if (!String.IsNullOrEmpty(curveTypeVariable.DataType))
			{
				var xType = new XElement(ns + "Type", curveTypeVariable.DataType);
				xmlElement.Add(xType);
			}
			// UOM is written only when a display unit is set and differs from the internal unit.
			if (!String.IsNullOrEmpty(curveTypeVariable.DisplayUnits) && curveTypeVariable.DisplayUnits != curveTypeVariable.InternalUnit)
			{
				var xUOM = new XElement(ns + "UOM", curveTypeVariable.DisplayUnits);
				xmlElement.Add(xUOM);
			}
		}

		/// <summary>
		/// A null reference, or a nullable with no value, writes nothing.
		/// </summary>
		private void AddPropertyIfNotNull(XElement parentElement, string propertyName, object value)
		{
			if (value != null)
			{
				var xProperty = new XElement(ns + propertyName, value);
				parentElement.Add(xProperty);
			}
		}

		private void SetDependentVariables(ICurveType curveType)
		{
			AssembleXmlMsgElement("Dependents", curveType.DependentVariablesDictionary);
		}

		private void SetParametricVariables(ICurveType curveType)
		{
			AssembleXmlMsgElement("Parameters", curveType.ParametricVariableDictionary);
		}

		private void SetCurveSets(ICurveType curveType)
		{
			AssembleXmlMsgElement("CurveSets", curveType.CurveSetDictionary);
		}

		private void SetCurveTypeTables(ICurveType curveType)
		{
			AssembleXmlMsgElement("Tables", curveType.CurveTables);
		}

		/// <summary>
		/// Graphical containers get GraphicData whenever they have icon data, because isPort is
		/// passed as true and bypasses the default-state test.
		/// </summary>
		public override void VisitGraphicalContainer(IGraphicalContainer graphicalContainer)
		{
			AssembleXmlMsgGraphics(graphicalContainer, true);
		}

		/// <summary>
		/// Builds an Icon root with a DefaultIcon name and one Image per icon, each carrying port
		/// positions when the owner has ports.
		/// </summary>
		public override void VisitGraphicalObject(IGraphicalObject graphicalObject)
		{
			// Objects with no entries in Icons fall back to a single Default image built by the
			// legacy path.
			if (graphicalObject.Icons.Count == 0)
			{
				VisitGraphicalObjectLegacyLogic(graphicalObject);
				return;
			}

			element = new XElement(ns + "Icon", null, elements);
			var xDefaultIcon = new XElement(ns + "DefaultIcon", graphicalObject.DefaultIcon);
			element.Add(xDefaultIcon);

			var xImages = new XElement(ns + "Images");
			// Images follow the order of the SequenceIds values, and only icon names present in
			// SequenceIds are written.
			foreach (var iconName in graphicalObject.SequenceIds.OrderBy(s => s.Value).Select(s => s.Key))
			{
				var xImage = AssembleImageItemMsg2(graphicalObject, iconName);

				object xPort = AssemblePortItemMsg2(iconName, graphicalObject);
				if (xPort != null)
				{
					xImage.Add(xPort);
				}

				xImages.Add(xImage);
			}
			element.Add(xImages);
		}

		private void VisitGraphicalObjectLegacyLogic(IGraphicalObject graphicalObject)
		{
			element = new XElement(ns + "Icon", null, elements);
			var xDefaultIcon = new XElement(ns + "DefaultIcon", "Default");
			element.Add(xDefaultIcon);

			var xImages = new XElement(ns + "Images");
			var xImage = new XElement(ns + "Image");
			var xName = new XElement(ns + "Name", "Default");
			xImage.Add(xName);

			// The legacy image gets a Rendering only when its Default XAML differs from
			// DefaultIconXaml; the XAML written is read back through AssembleItemMsg2 and
			// ItemMessageUtilities, not from GetSValue.
			if (graphicalObject.GetSValue("Default") != DefaultIconXaml)
			{
				var rendering = new XElement(ns + "Rendering");
				XElement drawing = new XElement(ns + "Drawing",
					new XAttribute("Format", "xaml"),
					null,
					elements);
				string xaml = ItemMessageUtilities.GetValue<string>(graphicalObject.AssembleItemMsg2().Strings, "Default");
				drawing.Add(xaml);
				rendering.Add(drawing);
				xImage.Add(rendering);
			}

			// Ports are attached to the legacy Default image too.
			object xPort = AssemblePortItemMsg2("Default", graphicalObject);
			if (xPort != null)
			{
				xImage.Add(xPort);
			}

			xImages.Add(xImage);
			element.Add(xImages);
		}

		/// <summary>
		/// Condition and Description are optional per icon. Rendering is added only for XAML that
		/// differs from DefaultIconXaml, so a stock icon is sent by name only.
		/// </summary>
		private XElement AssembleImageItemMsg2(IGraphicalObject graphicalObject, string iconName)
		{
			XElement xImage = new XElement(ns + "Image");
			var xName = new XElement(ns + "Name", iconName);
			xImage.Add(xName);

			if (graphicalObject.Conditions.TryGetValue(iconName, out string condition))
			{
				var xCondition = new XElement(ns + "Condition", condition);
				xImage.Add(xCondition);
			}
			if (graphicalObject.Descriptions.TryGetValue(iconName, out string description))
			{
				var xDescription = new XElement(ns + "Description", description);
				xImage.Add(xDescription);
			}

			string icon = graphicalObject.Icons[iconName];
			if (icon != DefaultIconXaml)
			{
				var rendering = new XElement(ns + "Rendering");
				XElement drawing = new XElement(ns + "Drawing",
					new XAttribute("Format", "xaml"),
					null,
					elements);
				drawing.Add(icon);
				rendering.Add(drawing);
				xImage.Add(rendering);
			}

			return xImage;
		}

		/// <summary>
		/// Appends help and drag-drop warning modes to the root already in element, then each
		/// child's element in SequenceId order.
		/// </summary>
		public override void VisitLibrary(ILibrary library)
		{
			AssembleXmlHelpMsg(library);

			AssembleModesForModelDragDrop(library);

			foreach (var item in library.Children.OrderBy(item => item.SequenceId))
			{
				// Each child gets its own visitor, so children never overwrite this visitor's
				// element; a null child result is ignored by Add.
				var visitor = new AssembleXmlMsgVisitor(ns, elements);
				item.Accept(visitor);
				XElement xElement = visitor.element;
				element.Add(xElement);
			}
		}

		/// <summary>
		/// Writes the modes in which dropping a model of the library raises a warning to the xml message.
		/// </summary>
		private void AssembleModesForModelDragDrop(ILibrary library)
		{
			// No warning settings, or none of the three modes set, means no element at all.
			if (library.ModesForModelDragDropWarning == null)
			{
				return;
			}
			if (library.ModesForModelDragDropWarning.Process || library.ModesForModelDragDropWarning.FluidFlow || library.ModesForModelDragDropWarning.Dynamics)
			{
				var xModesForDD = new XElement(ns + "ModesForModelDragDropWarning");
				if (library.ModesForModelDragDropWarning.Process)
				{
					xModesForDD.Add(new XElement(ns + "Process"));
				}
				if (library.ModesForModelDragDropWarning.FluidFlow)
				{
					xModesForDD.Add(new XElement(ns + "FluidFlow"));
				}
				if (library.ModesForModelDragDropWarning.Dynamics)
				{
					xModesForDD.Add(new XElement(ns + "Dynamics"));
				}
				element.Add(xModesForDD);
			}
		}

		/// <summary>
		/// Builds the full model element: basic properties, flags, port line settings, child
		/// sections, graphics and help, in that order.
		/// </summary>
		public override void VisitModel(ILmModelBase model)
		{
			XName nameValue = ns + model.ItemTypeString;
			XName name2 = ns + "Type";

			// Port models are always rooted as Port, whatever their item type string.
			if (model.IsPort())
			{
				nameValue = ns + "Port";
			}

			element = new XElement(nameValue, null, elements);

			SetModelBasicProperties(model, name2);
			ModelHideObjectPropertySet(model);
			SetModelPortProperties(model);
			SetConnectionModelProperties(model);
			SetReplaceableModelProperties(model);
			AssembleXmlMsgProperties(model);

			bool hasPort = false;

			// Child sections are written only when HaveSimObjects is true. Several dictionaries
			// are read through a cast to LmModelBase, so the model must be that concrete type
			// here.
			if ((model).HaveSimObjects())
			{
				AssembleXmlMsgElement("Parameters", model.ParameterDictionary);
				AssembleXmlMsgElement("Conditions", model.ConditionDictionary);
				AssembleXmlMsgElement("Connections", model.ConnectionDictionary);
				AssembleXmlMsgElement("Variables", ((LmModelBase)model).VariableDictionary);
				AssembleXmlMsgElement("Equations", model.EquationDictionary);
				AssembleXmlMsgElement("Externals", ((LmModelBase)model).ExternalDllInterfaceDictionary);
				// Submodels and ports go through AssembleXmlMsgSubmodels, which writes a reference
				// (name, type, library) instead of visiting them fully.
				AssembleXmlMsgModelElement("Models", ((LmModelBase)model).ModelTemplateDictionary);

				if (((LmModelBase)model).PortTemplateDictionary.Any())
				{
					AssembleXmlMsgModelElement("Ports", ((LmModelBase)model).PortTemplateDictionary);
					// hasPort forces GraphicData output below, even for icons in the default
					// state.
					hasPort = true;
				}

				AssembleXmlMsgElement("Groups", model.GroupsDictionary);
				AssembleXmlMsgElement("Messages", ((LmModelBase)model).CustomMessageTypeDictionary);
			}

			AssembleXmlMsgGraphics(model, hasPort);

			AssembleXmlHelpMsg(model);
		}

		/// <summary>
		/// name2 is the Type element name passed in by VisitModel, so the model name is written as
		/// Type.
		/// </summary>
		private void SetModelBasicProperties(ILmModelBase model, XName name2)
		{
			var modelElement = element;
			if (!string.IsNullOrEmpty(model.Name))
			{
				var xVal = new XElement(name2, model.Name);
				modelElement.Add(xVal);
			}
			if (!string.IsNullOrEmpty(model.Description))
			{
				var xDescriptionVal = new XElement(ns + "Description", model.Description);
				modelElement.Add(xDescriptionVal);
			}
			if (!string.IsNullOrEmpty(model.NamePrefix))
			{
				var xNamePrefixVal = new XElement(ns + "NamePrefix", model.NamePrefix);
				modelElement.Add(xNamePrefixVal);
			}
			if (model.NameStartingNumber.HasValue)
			{
				var xStartNumVal = new XElement(ns + "NameStartingNumber", model.NameStartingNumber);
				modelElement.Add(xStartNumVal);
			}
		}

		/// <summary>
		/// HideType is an empty flag element added only for hidden library objects.
		/// </summary>
		private void ModelHideObjectPropertySet(IGraphicalContainer model)
		{
			if (!model.HideLibraryObject)
			{
				return;
			}
			var xHideTypeVal = new XElement(ns + "HideType");
			element.Add(xHideTypeVal);
		}

		private void SetModelPortProperties(ILmModelBase model)
		{
			if (model.IsPort())
			{
				if (model.Direction != LmModelDirectionType.None)
				{
					var xDirectionVal = new XElement(ns + "Direction", model.Direction);
					element.Add(xDirectionVal);
				}
			}
		}

		private void SetConnectionModelProperties(ILmModelBase model)
		{
			if (model.IsConnectionModel)
			{
				element.Add(new XElement(ns + "IsConnectionModel"));
			}
		}

		private void SetReplaceableModelProperties(ILmModelBase model)
		{
			if (model.IsReplaceableModel)
			{
				element.Add(new XElement(ns + "IsReplaceableModel"));
			}
		}

		/// <summary>
		/// Appends type, dimension, group, default value, flags and type-specific limits to an
		/// existing root.
		/// </summary>
		public override void VisitParameter(IParameter parameter)
		{
			bool isTypeDefined = false;

			LmParameterDataType parameterType = parameter.ParameterDataType;
			// For these data types the enum name itself is the Type. For Real, the Type is the
			// display name of a known system variable type, and an unknown ParameterType leaves it
			// out. isTypeDefined records whether a Type was written and later gates the Real Max
			// and Min.
			if (parameterType == LmParameterDataType.Integer || parameterType == LmParameterDataType.Enum || parameterType == LmParameterDataType.Array || parameterType == LmParameterDataType.DateTime || parameterType == LmParameterDataType.Boolean || parameterType == LmParameterDataType.String)
			{
				element.Add(new XElement(ns + "Type", parameter.ParameterDataType));
				isTypeDefined = true;
			}
			else if (parameter.ParameterDataType == LmParameterDataType.Real && !String.IsNullOrEmpty(parameter.ParameterType))
			{
				var siType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
				if (siType != null)
				{
					string valueName = siType.DisplayName;
					element.Add(new XElement(ns + "Type", valueName));
					isTypeDefined = true;
				}
			}
			// Dimension and Group are read through interface casts, so the parameter must
			// implement ILmArraySupport and IGroupable.
			if (!String.IsNullOrEmpty(((ILmArraySupport)parameter).Dimension))
			{
				element.Add(new XElement(ns + "Dimension", ((ILmArraySupport)parameter).Dimension));
			}
			if (!String.IsNullOrEmpty(((IGroupable)parameter).Group))
			{
				element.Add(new XElement(ns + "Group", ((IGroupable)parameter).Group));
			}
			VisitParameterBool(parameter);
			AssembleXmlMsgParameterType(parameter, isTypeDefined);
		}

		/// <summary>
		/// Writes the user-set default and one empty flag element per set boolean. Invariant and
		/// Revertible cannot both appear because they test the same InvariantType.
		/// </summary>
		private void VisitParameterBool(IParameter parameter)
		{
			if (parameter.IsSetByUser)
			{
				element.Add(new XElement(ns + "Default", parameter.InstanceValueForXmlMessage));
			}
			if (parameter.IsChangeRequired)
			{
				element.Add(new XElement(ns + "Required"));
			}
			if (parameter.IsFavorite)
			{
				element.Add(new XElement(ns + "Favorite"));
			}
			if (parameter.IsGlobal)
			{
				element.Add(new XElement(ns + "Global"));
			}
			if (parameter.InvariantType == InvariantType.Invariant)
			{
				element.Add(new XElement(ns + "Invariant"));
			}
			if (parameter.InvariantType == InvariantType.Revertible)
			{
				element.Add(new XElement(ns + "Revertible"));
			}
			if (parameter.ConnectToTopLevel)
			{
				element.Add(new XElement(ns + "UplevelReference"));
			}
		}

		/// <summary>
		/// Generic root builder: the root is named by the item type string, followed by optional
		/// Name, Description, library version data, Condition and SequenceId.
		/// </summary>
		public override void VisitSimObject(ISimObject simObject)
		{
			XName name2 = ns + simObject.ItemTypeString;
			element = new XElement(name2, null, elements);

			if (!string.IsNullOrEmpty(simObject.Name))
			{
				var xNameVal = new XElement(ns + "Name", simObject.Name);
				element.Add(xNameVal);
			}

			if (!String.IsNullOrEmpty(simObject.Description))
			{
				var xDescriptionVal = new XElement(ns + "Description", simObject.Description);
				element.Add(xDescriptionVal);
			}

			// Version data is written only for a library object whose top object is a library.
			// SoftwareVersion sits in the informational namespace derived from ns and holds the
			// running product version.
			if (simObject.TopObject.ItemType == SimObject.ItemTypes.Library)
			{
				if (simObject is ILibrary library)
				{
					var xSoftwareVersionVal = new XElement(ns.InformationalNamespace() + "SoftwareVersion", VersionUtilities.ProductVersion);
					element.Add(xSoftwareVersionVal);
					var xVersionVal = new XElement(ns + "Version", library.Version);
					element.Add(xVersionVal);
				}
			}

			if (!String.IsNullOrEmpty(simObject.ConditionName))
			{
				var xConditionVal = new XElement(ns + "Condition", simObject.ConditionName);
				element.Add(xConditionVal);
			}

			// SequenceId is written only when positive; the list builders strip it from children
			// again in AssembleXmlMsgElementBySequence.
			if (simObject.SequenceId > 0)
			{
				XElement xSequenceIdVal = new XElement(ns + "SequenceId", simObject.SequenceId);
				element.Add(xSequenceIdVal);
			}
		}

		/// <summary>
		/// Appends to an existing root: Type as the display name of a known variable type,
		/// Dimension, Group, mode specifications and flags, then min, max and default values.
		/// </summary>
		public override void VisitVariable(IVariable variable)
		{
			if (variable.VarType != null)
			{
				var siType = SystemVariableTypes.GetVariableTypeObject(variable.VarType);
				if (siType != null)
				{
					string valueName = siType.DisplayName;
					element.Add(new XElement(ns + "Type", valueName));
				}
			}
			if (!string.IsNullOrEmpty(((ILmArraySupport)variable).Dimension))
			{
				element.Add(new XElement(ns + "Dimension", ((ILmArraySupport)variable).Dimension));
			}
			if (!string.IsNullOrEmpty(((IGroupable)variable).Group))
			{
				element.Add(new XElement(ns + "Group", ((IGroupable)variable).Group));
			}
			AssembleVariableProperties(variable);
			AssembleVariableValueProperties(variable);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Assembles the XML containing core SimMessage data.
		/// </summary>
		/// <returns>A XmlElement containing core SimMessage data.</returns>
		public static XElement AssembleXmlMsg(ISimObject simObject, XNamespace ns, params XElement[] elements)
		{
			// A fresh visitor per call, so the result depends only on simObject, ns and elements.
			// The returned element can be null, for example for a display item with nothing to
			// persist.
			var visitor = new AssembleXmlMsgVisitor(ns, elements);
			simObject.Accept(visitor);
			return visitor.element;
		}

		/// <summary>
		/// Assemble the XML containing core SimMessage data.
		/// </summary>
		/// <returns>A XmlElement containing core SimMessage data.</returns>
		public static XElement AssembleXmlMsgSubmodels(ILmModelBase model, XNamespace ns, params XElement[] subElements)
		{
			// Builds a reference element for a submodel or port: root named by item type or Port,
			// then Name, Description, Dimension, Condition, port direction and connections, and
			// finally type information.
			XName name2 = ns + model.ItemTypeString;
			XName name3 = ns + "Name";

			if (model.IsPort())
			{
				name2 = ns + "Port";
			}

			var subElement = new XElement(name2, null, subElements);

			// SubmodelName takes priority over Name; when both are empty, no Name element is
			// written.
			string modelName = null;
			if (!String.IsNullOrEmpty(model.SubmodelName))
			{
				modelName = model.SubmodelName;
			}
			else if (!String.IsNullOrEmpty(model.Name))
			{
				modelName = model.Name;
			}
			if (!string.IsNullOrEmpty(modelName))
			{
				var xNameVal = new XElement(name3, modelName);
				subElement.Add(xNameVal);
			}
			if (!String.IsNullOrEmpty(model.Description))
			{
				var xDescriptionVal = new XElement(ns + "Description", model.Description);
				subElement.Add(xDescriptionVal);
			}

			// Dimension is written only for concrete ModelType instances.
			if (model is ModelType modelType && !String.IsNullOrEmpty(modelType.Dimension))
			{
				var xDimensionVal = new XElement(ns + "Dimension", modelType.Dimension);
				subElement.Add(xDimensionVal);
			}
			if (!string.IsNullOrEmpty(model.ConditionName))
			{
				var xConditionVal = new XElement(ns + "Condition", model.ConditionName);
				subElement.Add(xConditionVal);
			}
			if (model.IsPort())
			{
				AssemblePortDeclarationDirectionAndConnections(model, ns, subElement);
			}
			AssembleXmlMsgSubmodelsType(model, ns, subElement);
			return subElement;
		}

		/// <summary>
		/// Direction and Connections are each left out when None; the connections value is read
		/// through a cast to LmModelBase.
		/// </summary>
		private static void AssemblePortDeclarationDirectionAndConnections(ILmModelBase model, XNamespace ns, XElement subElement)
		{
			if (model.Direction != LmModelDirectionType.None)
			{
				var xDirectionVal = new XElement(ns + "Direction", model.Direction);
				subElement.Add(xDirectionVal);
			}
			if (((LmModelBase)model).PortDeclarationConnections != LmModelBase.PortDeclarationConnectionsType.None)
			{
				var xConnectionsVal = new XElement(ns + "Connections", ((LmModelBase)model).PortDeclarationConnections);
				subElement.Add(xConnectionsVal);
			}
		}

		/// <summary>
		/// Appends to an existing root; IsExpandedByDefault is written only when true, so its
		/// content is always true.
		/// </summary>
		public override void VisitGroup(IGroup group)
		{
			if (group.IsExpandedByDefault)
			{
				element.Add(new XElement(ns + "IsExpandedByDefault", group.IsExpandedByDefault));
			}
		}

		/// <summary>
		/// Assemble the XML containing core SimMessage data.
		/// </summary>
		/// <returns>A XmlElement containing core SimMessage data.</returns>
		private static void AssembleXmlMsgSubmodelsType(ILmModelBase model, XNamespace ns, XElement element)
		{
			// A ModelTypeParameter takes precedence and ends the method, so no Type or Library is
			// written in that case.
			if (!string.IsNullOrEmpty(model.ModelTypeParameter))
			{
				var xModelTypeParameterVal = new XElement(ns + "ModelTypeParameter", model.ModelTypeParameter);
				element.Add(xModelTypeParameterVal);
				return;
			}

			if (model.ModelType != null)
			{
				// Type is written only for a key with more than one original level. A Library tag
				// comes first when the key is in the Ext namespace and its first name differs from
				// the model's own; it names the key's first original level and that source's
				// library version.
				if (model.ModelTypePrimaryKey.OriginalLevels.Count > 1)
				{
					if (model.ModelTypePrimaryKey.keyNamespace == NamespaceKey.KeyNamespace.Ext && model.PrimaryKey.FirstName != model.ModelTypePrimaryKey.FirstName)
					{
						var libraryName = model.ModelTypePrimaryKey.OriginalLevels[0];
						string libraryVersion = AssembleXmlMsgVisitor.SetLibraryVersionFromSource(ModelCompileMethods.GetModelTypeSource(model, model.ModelTypePrimaryKey) as LmModelBase);
						AssembleXmlMsgVisitor.AddLibraryTag(ns, libraryName, libraryVersion, element);
					}

					var xTypeVal = new XElement(ns + "Type", model.ModelTypePrimaryKey.LastName);
					element.Add(xTypeVal);
				}
			}
		}

		/// <summary>
		/// Falls back to the running product version when the source is null or its top object is
		/// not a library.
		/// </summary>
		public static string SetLibraryVersionFromSource(ILmModelBase sourceModel)
		{
			var libraryVersion = VersionUtilities.ProductVersion;
			if (sourceModel != null)
			{
				if (sourceModel.TopObject is ILibrary library)
				{
					libraryVersion = library.Version;
				}
			}

			return libraryVersion;
		}

		/// <summary>
		/// The Version attribute is omitted for an empty or null version string.
		/// </summary>
		public static void AddLibraryTag(XNamespace ns, string library, string libraryVersion, XElement element)
		{
			var xLibraryVal = new XElement(ns + "Library", library);
			if (!string.IsNullOrEmpty(libraryVersion))
			{
				xLibraryVal.SetAttributeValue("Version", libraryVersion);
			}

			element.Add(xLibraryVal);
		}

		/// <summary>
		/// Assembles port Condition on Graphical data port template condition element using the given port name matching criteria.
		/// </summary>
		/// <param name="portName">Port Name</param>
		/// <param name="portTemplateDictionary">list of Port Templates dictionary</param>
		/// <param name="porTemplate">Port Template</param>
		/// <param name="xmlPort">xml Port</param>
		private void AssemblePortGraphicalDataWithCondition(string portName, IEnumerable<ILmModelBase> portTemplateDictionary, ISimObject porTemplate, XContainer xmlPort)
		{
			// Counts port templates whose original last name equals portName and stops at two.
			// Condition is written only when at least two templates share the name, the current
			// one included; an empty portName never counts.
			int totalConditionPortMatchingFound = 0;
			if (!string.IsNullOrEmpty(portName))
			{
				foreach (var item1 in portTemplateDictionary)
				{
					if (item1.OriginalSubmodelLastName == portName)
					{
						totalConditionPortMatchingFound++;
					}
					if (totalConditionPortMatchingFound > 1)
					{
						break;
					}
				}
			}
			if (totalConditionPortMatchingFound > 1)
			{
				var xConditionVal = new XElement(ns + "Condition", porTemplate.ConditionName);
				xmlPort.Add(xConditionVal);
			}
		}

		/// <summary>
		/// Returns null when the owner is not an LmModelBase or has no port templates. Otherwise
		/// returns one Ports element listing every template, with its name, optional Condition and
		/// position data for this icon.
		/// </summary>
		private object AssemblePortItemMsg2(string iconName, IGraphicalObject graphicalObject)
		{
			if (!(graphicalObject.Owner is LmModelBase state))
			{
				return null;
			}

			var portTemplates = state.PortTemplateDictionary;

			if (!portTemplates.Any())
			{
				return null;
			}

			var xPorts = new XElement(ns + "Ports");

			foreach (LmModelBase porTemplate in portTemplates)
			{
				var xPort = new XElement(ns + "Port");

				var portName = porTemplate.OriginalSubmodelLastName;

				if (!string.IsNullOrEmpty(portName))
				{
					var xName = new XElement(ns + "Name", portName);
					xPort.Add(xName);
				}

				if (!string.IsNullOrEmpty(porTemplate.ConditionName))
				{
					AssemblePortGraphicalDataWithCondition(portName, portTemplates, porTemplate, xPort);
				}

				// A ParentCanvas graphical object is added to any template that lacks one, so
				// building the message changes the template.
				if (porTemplate.GetGraphicalObject("ParentCanvas") == null)
				{
					porTemplate.AddGraphicalObject("ParentCanvas");
				}

				AddPositionsDataToThePortXml(iconName, graphicalObject, portName, porTemplate.IsMultiple, xPort);

				xPorts.Add(xPort);
			}

			return xPorts;
		}

		/// <summary>
		/// Positions data on the port xml element.
		/// </summary>
		/// <param name="iconName">Graphical item name</param>
		/// <param name="graphicalObject">Graphical Data</param>
		/// <param name="portName">Port Name</param>
		/// <param name="isMultiple">Whether it is a single value port or multi value port</param>
		/// <param name="xmlPort">Xml port element</param>
		private void AddPositionsDataToThePortXml(string iconName, IGraphicalObject graphicalObject, string portName, bool isMultiple, XElement xmlPort)
		{
			// Positions default to 0 and orientation to None when this icon has no port data or no
			// point matches the port name.
			double x = 0.0;
			double y = 0.0;
			double x2 = 0.0;
			double y2 = 0.0;
			bool isPointPort = false;
			var orientation = Orientation.None;

			if (graphicalObject.PortsData.TryGetValue(iconName, out var points))
			{
				// Points are matched by name ignoring case, and the first match wins.
				var point = points.FirstOrDefault(p
					=> string.Equals(p.Name, portName, StringComparison.OrdinalIgnoreCase));

				if (point != null)
				{
					x = point.X;
					y = point.Y;
					x2 = point.X2;
					y2 = point.Y2;
					isPointPort = point.IsPointPort;
					orientation = point.Orientation;
				}
			}

			xmlPort.Add(new XElement(ns + "X", x));
			xmlPort.Add(new XElement(ns + "Y", y));

			// Single ports get only X and Y; multiple ports add either an IsPointPort flag or a
			// second point X2, Y2.
			if (isMultiple)
			{
				if (isPointPort)
				{
					xmlPort.Add(new XElement(ns + "IsPointPort", bool.TrueString));
				}
				else
				{
					xmlPort.Add(new XElement(ns + "X2", x2));
					xmlPort.Add(new XElement(ns + "Y2", y2));
				}
			}

			if (orientation != Orientation.None)
			{
				xmlPort.Add(new XElement(ns + "Orientation", orientation));
			}
		}

		private void AssembleXmlMsgBase(ISimObject externalDllInterface)
		{
			if (!string.IsNullOrEmpty(externalDllInterface.Description))
			{
				var xDescriptionVal = new XElement(ns + "Description", externalDllInterface.Description);
				element.Add(xDescriptionVal);
			}
			if (!string.IsNullOrEmpty(externalDllInterface.ConditionName))
			{
				var xConditionVal = new XElement(ns + "Condition", externalDllInterface.ConditionName);
				element.Add(xConditionVal);
			}
		}

		/// <summary>
		/// Merges every non-empty dictionary into one wrapper named elementType through the ref
		/// argument. The wrapper is added only if it ended up with children, so it is dropped when,
		/// for example, every item was system generated.
		/// </summary>
		private void AssembleXmlMsgElement<T>(string elementType, params ILmReadOnlySimObjectDictionary<T>[] elementListList)
			where T : class, ISimObject
		{
			XElement xmlElement = null;

			foreach (var elementList in elementListList.Where(b => b.Any()))
			{
				AssembleElements(elementType, elementList, ref xmlElement);
			}
			if (xmlElement?.HasElements == true)
			{
				var subVarElement = AssembleXmlMsgElementBySequence(xmlElement, ns, elementType);
				element.Add(subVarElement);
			}
		}

		/// <summary>
		/// Creates the wrapper on first call and appends one child-visitor result per item in
		/// SequenceId order, skipping system-generated items. A null elementList still leaves an
		/// empty wrapper in xmlElement.
		/// </summary>
		public void AssembleElements<T>(string elementType, ILmReadOnlySimObjectDictionary<T> elementList, ref XElement xmlElement)
			where T : class, ISimObject
		{
			if (xmlElement == null)
			{
				xmlElement = new XElement(ns + elementType);
			}

			if (elementList != null)
			{
				foreach (var item in elementList.OrderBy(item => item.SequenceId))
				{
					if (!item.SystemGenerated)
					{
						// The child visitor keeps FilterComponentsWithIncludedTrue at false, since
						// only ns and elements are passed on.
						var visitor = new AssembleXmlMsgVisitor(ns, elements);
						item.Accept(visitor);
						xmlElement.Add(visitor.element);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other list builders, items here are serialized as references through
		/// AssembleXmlMsgSubmodels, and system-generated items are not skipped.
		/// </summary>
		private void AssembleXmlMsgModelElement<T>(string elementType, ILmReadOnlySimObjectDictionary<T> elementList)
			where T : ILmModelBase
		{
			if (elementList.Any())
			{
				var orderedDictionary = elementList.OrderBy(item => item.SequenceId);
				var xVar = new XElement(ns + elementType);
				foreach (var item in orderedDictionary)
				{
					var subVarElement = AssembleXmlMsgSubmodels(item, ns);
					xVar.Add(subVarElement);
				}

				var subVarElement1 = AssembleXmlMsgElementBySequence(xVar, ns, elementType);
				element.Add(subVarElement1);
			}
		}

		/// <summary>
		/// Overload for list dictionaries: visits every item without the SystemGenerated filter and
		/// adds the wrapper whenever the dictionary has items.
		/// </summary>
		private void AssembleXmlMsgElement<T>(string elementType, IReadOnlySimObjectListDictionary<T> elementList)
			where T : class, ISimObject
		{
			if (elementList.Any())
			{
				var orderedDictionary = elementList.OrderBy(item => item.SequenceId);
				var xVar = new XElement(ns + elementType);
				foreach (var item in orderedDictionary)
				{
					var visitor = new AssembleXmlMsgVisitor(ns, elements);
					item.Accept(visitor);
					xVar.Add(visitor.element);
				}

				var subVarElement = AssembleXmlMsgElementBySequence(xVar, ns, elementType);
				element.Add(subVarElement);
			}
		}

		/// <summary>
		/// Rebuilds the list under a fresh element of the same name, removing each child's
		/// SequenceId element first; the order set earlier from SequenceId is kept while the value
		/// itself is not sent.
		/// </summary>
		private static XElement AssembleXmlMsgElementBySequence(XElement varelement, XNamespace ns, string elementType)
		{
			var xmlElement = new XElement(ns + elementType);

			foreach (var element1 in varelement.Elements())
			{
				element1.Element(ns + "SequenceId")?.Remove();

				xmlElement.Add(element1);
			}

			return xmlElement;
		}

		/// <summary>
		/// Returns false when there is no Default XAML. Otherwise returns true unless the object
		/// still has stock XAML, a DefaultIcon of Default and at most one icon, so stock XAML with
		/// two icons counts as non-default.
		/// </summary>
		private static bool IsIconDataInNonDefaultState(IGraphicalObject graph)
		{
			string defaultContents = graph.GetSValue("Default");

			bool isGraphical = (defaultContents != null);
			// model is set to default state - not interesting for transaction message
			bool isIconDataInNonDefaultState = isGraphical && !(
				defaultContents == DefaultIconXaml &&
				string.Equals(graph.DefaultIcon, DefaultIconName, StringComparison.Ordinal) &&
				graph.Icons.Count <= 1);
			return isIconDataInNonDefaultState;
		}

		/// <summary>
		/// GraphicData is written only for a graphical object named Icons, and only when its data
		/// is non-default or isPort is true; a fresh visitor serializes it.
		/// </summary>
		private void AssembleXmlMsgGraphics(IGraphicalContainer graphicalContainer, bool isPort)
		{
			if (graphicalContainer.GraphicalObjects.Any())
			{
				var iconData = graphicalContainer.GraphicalObjects.FirstOrDefault(g => g.Name == "Icons");
				if ((iconData != null) && (IsIconDataInNonDefaultState(iconData) || isPort))
				{
					var xGraph = new XElement(ns + "GraphicData");
					var visitor = new AssembleXmlMsgVisitor(ns, elements);
					iconData.Accept(visitor);
					XElement xElement = visitor.element;
					xGraph.Add(xElement);
					element.Add(xGraph);
				}
			}
		}

		/// <summary>
		/// Called only from the Real branch. Writes error details for parameters used directly,
		/// min/max details for expression-based ones, and nothing when ParameterType is blank.
		/// </summary>
		private void AssembleXmlMsgMinMaxToolTip(IParameter parameter)
		{
			// Unspecified type parameters do not need the going to the ValidationTooltips
			if (string.IsNullOrWhiteSpace(parameter.ParameterType))
			{
				return;
			}

			if (parameter.Implementation == LmModelImplementationType.UseParameter && parameter.HasError)
			{
				element.Add(new XElement(ns + "HasError", parameter.HasError));
				element.Add(new XElement(ns + "ParameterErrorMessage", parameter.ParameterErrorMessage));
			}
			else if (parameter.Implementation == LmModelImplementationType.UsingExpression && parameter.IsMinMaxInvalid)
			{
				element.Add(new XElement(ns + "IsMinMaxInvalid", parameter.IsMinMaxInvalid));
				element.Add(new XElement(ns + "InvalidMinMaxTooltip", parameter.InvalidMinMaxTooltip));
			}
		}

		/// <summary>
		/// Each of the three modes is written through AssembleVariableSpecification, followed by
		/// one empty flag element per set boolean.
		/// </summary>
		private void AssembleVariableProperties(IVariable variable)
		{
			AssembleVariableSpecification(variable.Process, variable.ProcessSpecificationLocked, "ProcessMode");
			AssembleVariableSpecification(variable.FluidFlow, variable.FluidFlowSpecificationLocked, "FluidFlowMode");
			AssembleVariableSpecification(variable.Dynamics, variable.DynamicsSpecificationLocked, "DynamicMode");
			if (variable.IsChangeRequired)
			{
				element.Add(new XElement(ns + "Required"));
			}
			if (variable.IsFavorite)
			{
				element.Add(new XElement(ns + "Favorite"));
			}
			if (variable.IsInvariant)
			{
				element.Add(new XElement(ns + "Invariant"));
			}
			if (variable.IsGlobal)
			{
				element.Add(new XElement(ns + "Global"));
			}
			if (variable.ConnectToTopLevel)
			{
				element.Add(new XElement(ns + "UplevelReference"));
			}
			if (variable.TotalizedVariable)
			{
				element.Add(new XElement(ns + "TotalizedVariable"));
			}
		}

		/// <summary>
		/// Specified and unlocked gives an empty element; any lock gives an element holding the
		/// specified state, plus a Lock attribute for Always or Initial; unspecified and unlocked
		/// writes nothing. For example, specified with an Initial lock gives content true with Lock
		/// One.
		/// </summary>
		private void AssembleVariableSpecification(bool isSpecifiedInMode, VariableSpecificationLockOptions lockInMode, string specificationMode)
		{
			if (isSpecifiedInMode && lockInMode == VariableSpecificationLockOptions.None)
			{
				var elem = new XElement(ns + specificationMode);
				element.Add(elem);
			}
			else if (lockInMode != VariableSpecificationLockOptions.None)
			{
				XElement xElement = new XElement(ns + specificationMode, isSpecifiedInMode);
				element.Add(xElement);
				if (lockInMode == VariableSpecificationLockOptions.Always)
				{
					xElement.Add(new XAttribute("Lock", "Always"));
				}
				else if (lockInMode == VariableSpecificationLockOptions.Initial)
				{
					xElement.Add(new XAttribute("Lock", "One"));
				}
			}
		}

		/// <summary>
		/// Only Enum, Real and Integer parameters get extra type data.
		/// </summary>
		private void AssembleXmlMsgParameterType(IParameter parameter, bool isTypeDefined)
		{
			switch (parameter.ParameterDataType)
			{
				case LmParameterDataType.Enum:
					AssembleXmlMsgParameterTypeEnum(parameter);
					break;
				case LmParameterDataType.Real:
					AssembleXmlMsgParameterTypeReal(parameter, isTypeDefined);
					break;
				case LmParameterDataType.Integer:
					// Integer limits are skipped when empty or, after a cast to int, zero, so a
					// limit of exactly 0 is never written.
					if (!Validate.IsNullOrEmpty(parameter.MaxValue) && (int)parameter.MaxValue != 0)
					{
						element.Add(new XElement(ns + "Max", parameter.MaxValue));
					}
					if (!Validate.IsNullOrEmpty(parameter.MinValue) && (int)parameter.MinValue != 0)
					{
						element.Add(new XElement(ns + "Min", parameter.MinValue));
					}
					break;
			}
		}

		private void AssembleXmlMsgParameterTypeEnum(IParameter parameter)
		{
			if (!Validate.IsNullOrEmpty(parameter.ParameterEnumValues))
			{
				// Values are split on commas without trimming, so "A, B" yields A and a value with
				// a leading space.
				var enumArray = parameter.ParameterEnumValues.Split(',');
				if (!Validate.IsNullOrEmpty(enumArray))
				{
					var xValues = new XElement(ns + "Values");
					foreach (string enumValue in enumArray)
					{
						xValues.Add(new XElement(ns + "Value", enumValue));
					}
					element.Add(xValues);
				}
			}
		}

		private void AssembleXmlMsgParameterTypeReal(IParameter parameter, bool isTypeDefined)
		{
			// Real limits need a non-empty value, a Type written by VisitParameter and the
			// matching user-set flag.
			if (!Validate.IsNullOrEmpty(parameter.MaxValue) & isTypeDefined && parameter.IsMaxSetByUser)
			{
				element.Add(new XElement(ns + "Max", parameter.MaxValue));
			}
			if (!Validate.IsNullOrEmpty(parameter.MinValue) & isTypeDefined && parameter.IsMinSetByUser)
			{
				element.Add(new XElement(ns + "Min", parameter.MinValue));
			}

			AssembleXmlMsgMinMaxToolTip(parameter);
		}

		/// <summary>
		/// Each dictionary entry is written as key=value text. Entries from
		/// DuplicateParameters.KeyValueCache follow as stored, and none are written when the
		/// dictionary itself is empty.
		/// </summary>
		private void AssembleXmlMsgParameters(IExternalDllInterface externalDllInterface)
		{
			if (externalDllInterface.ParameterDictionary.Count > 0)
			{
				var xParameters = new XElement(ns + "Parameters");
				foreach (var keyValueRecord in externalDllInterface.ParameterDictionary)
				{
					var parameterStr = keyValueRecord.Key + "=" + keyValueRecord.Value;
					xParameters.Add(new XElement(ns + "Parameter", parameterStr));
				}
				if (externalDllInterface.DuplicateParameters.KeyValueCache.Count > 0)
				{
					foreach (var keyValueRecord in externalDllInterface.DuplicateParameters.KeyValueCache)
					{
						xParameters.Add(new XElement(ns + "Parameter", keyValueRecord));
					}
				}
				element.Add(xParameters);
			}
		}

		/// <summary>
		/// Port line style, thickness and color and the submodel name are each written only when
		/// non-empty.
		/// </summary>
		private void AssembleXmlMsgProperties(ILmModelBase model)
		{
			if (!string.IsNullOrEmpty(model.PortLineStyle))
			{
				element.Add(new XElement(ns + "PortLineStyle", model.PortLineStyle));
			}

			if (!string.IsNullOrEmpty(model.PortLineThickness))
			{
				element.Add(new XElement(ns + "PortLineThickness", model.PortLineThickness));
			}

			if (!string.IsNullOrEmpty(model.PortLineColor))
			{
				element.Add(new XElement(ns + "PortLineColor", model.PortLineColor));
			}

			if (!string.IsNullOrEmpty(model.SubmodelName))
			{
				element.Add(new XElement(ns + "SubmodelName", model.SubmodelName));
			}
		}

		/// <summary>
		/// Link-variable strings take priority over numeric limits: Min and Max come from
		/// FluidTypeLinkVariableMin/Max when set, and otherwise from the numeric value only if
		/// UseTheValue. Default is the link variable for UseLinkVariable implementations, otherwise
		/// the value when UsingValue.
		/// </summary>
		private void AssembleVariableValueProperties(IVariable variable)
		{
			if (!String.IsNullOrEmpty(variable.FluidTypeLinkVariableMin))
			{
				element.Add(new XElement(ns + "Min", variable.FluidTypeLinkVariableMin));
			}
			else if (variable.MinimumValue.UseTheValue)
			{
				element.Add(new XElement(ns + "Min", variable.MinValue));
			}
			if (!String.IsNullOrEmpty(variable.FluidTypeLinkVariableMax))
			{
				element.Add(new XElement(ns + "Max", variable.FluidTypeLinkVariableMax));
			}
			else if (variable.MaximumValue.UseTheValue)
			{
				element.Add(new XElement(ns + "Max", variable.MaxValue));
			}

			if ((variable.Implementation == VariableImplementationType.UseLinkVariable) && !string.IsNullOrEmpty(variable.FluidTypeLinkVariable))
			{
				element.Add(new XElement(ns + "Default", variable.FluidTypeLinkVariable));
			}
			else if (variable.UsingValue)
			{
				element.Add(new XElement(ns + "Default", variable.Value));
			}
		}

		/// <summary>
		/// Help is added only when help exists and its content is non-empty; the content goes into
		/// CDATA with a format attribute of rtfzip.
		/// </summary>
		private void AssembleXmlHelpMsg<T>(T simObject) where T : IHelpContainer
		{
			if (!simObject.HelpExists)
			{
				return;
			}

			IHelp helpObject = simObject.HelpInstance;
			if (!string.IsNullOrEmpty(helpObject.Content))
			{
				var xHelp = new XElement(ns + "Help");
				element.Add(xHelp);
				xHelp.Add(new XElement(ns + "Content",
					new XAttribute("format", "rtfzip"),
					new XCData(helpObject.Content)));
			}
		}

		/// <summary>
		/// Creates a CutSet root and adds properties with intervals, HideType, the component name
		/// prefix and graphics, in that order.
		/// </summary>
		public override void VisitCutSetType(ICutSetType cutSetType)
		{
			XName name = ns + CutSet;
			element = new XElement(name, null, elements);

			SetCutSetProperties(cutSetType);
			ModelHideObjectPropertySet(cutSetType);
			SetComponentNamePrefix(cutSetType);
			AssembleXmlMsgGraphics(cutSetType, false);
		}

		/// <summary>
		/// Each interval becomes an Interval root holding EndTemperature and NumberOfCuts, each
		/// written when it is not null.
		/// </summary>
		public override void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature)
		{
			element = new XElement(ns + Interval, null, elements);

			AddBasicCutSetTypeTemperaturePropertiesToXmlElement(element, cutSetTypeTemperature);
		}

		/// <summary>
		/// An unnamed cut set writes nothing. Otherwise InitialTemperature is formatted with the
		/// invariant culture, so the decimal separator does not follow the server locale, and the
		/// interval list comes last.
		/// </summary>
		private void SetCutSetProperties(ICutSetType cutSetType)
		{
			if (!string.IsNullOrEmpty(cutSetType.Name))
			{
				XElement xType = new XElement(ns + "Type", cutSetType.Name);
				element.Add(xType);

				if (!string.IsNullOrEmpty(cutSetType.Description))
				{
					XElement xDescription = new XElement(ns + "Description", cutSetType.Description);
					element.Add(xDescription);
				}

				var xDisplayUnits = new XElement(ns + "DisplayUnits", cutSetType.TemperatureUnit);
				element.Add(xDisplayUnits);

				var xInitialTemperature = new XElement(ns + "InitialTemperature", cutSetType.InitialTemperature.ToString(CultureInfo.InvariantCulture));
				element.Add(xInitialTemperature);

				element.Add(new XElement(ns + "DataEntrySelection", cutSetType.TemperatureCutType.ToString()));

				SetCutSetTypeTemperatures(cutSetType);
			}
		}

		private void AddBasicCutSetTypeTemperaturePropertiesToXmlElement(XElement xmlElement, ICutSetTypeTemperature cutSetTypeTemperature)
		{
			AddPropertyIfNotNull(xmlElement, "EndTemperature", cutSetTypeTemperature.EndTemperature);
			AddPropertyIfNotNull(xmlElement, "NumberOfCuts", cutSetTypeTemperature.NumberOfCuts);
		}

		private void SetCutSetTypeTemperatures(ICutSetType curveType)
		{
			AssembleXmlMsgElement("CutSetIntervals", curveType.CutSetTypeTemperaturesDictionary);
		}

		/// <summary>
		/// The cut set's NamePrefix is written under the element name ComponentNamePrefix.
		/// </summary>
		private void SetComponentNamePrefix(ICutSetType cutSetType)
		{
			if (!string.IsNullOrEmpty(cutSetType.NamePrefix))
			{
				XElement xType = new XElement(ns + "ComponentNamePrefix", cutSetType.NamePrefix);
				element.Add(xType);
			}
		}
		#endregion
	}
}
