using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.Resources;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
	/// <summary>
	/// Utility methods for use in Import and Export routines.
	/// </summary>
	public static class PlotImportExportMethods
	{
		/// <summary>
		/// Add the Plot configuration props to the element.
		/// </summary>
		/// <param name="plot">The plot instance.</param>
		/// <param name="ns">Xml namespace.</param>
		/// <param name="element">Xelement to add the Configuration.</param>
		public static void AssemblePlotConfiguration(this Plot plot, XNamespace ns, XElement element)
		{
			// Children are added only when they differ from a default, so a plot with all defaults
			// writes no Configuration element at all (see the Value check at the end).
			var xmlConfiguratin = new XElement(ns + "Configuration");
			//Title
			AssemblePlotTitle(ns, plot, xmlConfiguratin); //If Title is equals than Name, should not export.
			// XAxisLabel is written only when set; on load an empty label is likewise ignored, so
			// clearing the label does not survive a round trip.
			if (!string.IsNullOrEmpty(plot.XAxisLabel))
			{
				var xAxisXElement = new XElement(ns + "XAxisLabel", plot.XAxisLabel);
				xmlConfiguratin.Add(xAxisXElement);
			}

			//Time
			AssemblePlotTime(ns, plot, xmlConfiguratin);
			//Legend
			if (!string.IsNullOrEmpty(plot.Legend) && plot.Legend != StringResources.LegendOuterUpperCenter)
			{
				var legendXElement = new XElement(ns + "Legend", plot.Legend);
				xmlConfiguratin.Add(legendXElement);
			}

			//ShowLabels
			AssemblePlotShowLabels(plot, ns, xmlConfiguratin);
			//Colors
			AssemblePlotColors(ns, plot, xmlConfiguratin);
			//Add the Configuration element to main element.
			if (!string.IsNullOrEmpty(xmlConfiguratin.Value)) element.Add(xmlConfiguratin);
		}

		/// <summary>
		/// Add <see cref="IPlot.ShowLabels"/> if false.
		/// </summary>
		/// <param name="plot">The plot.</param>
		/// <param name="ns">Xml namespace.</param>
		/// <param name="xmlConfiguration">XElement to add <see cref="IPlot.ShowLabels"/> if false.</param>
		private static void AssemblePlotShowLabels(Plot plot, XNamespace ns, XElement xmlConfiguration)
		{
			// Only false is written, because true is the default; on load a missing element leaves
			// ShowLabels at its default.
			if (!plot.ShowLabels)
			{
				var labelXElement = new XElement(ns + "ShowLabels", plot.ShowLabels);
				xmlConfiguration.Add(labelXElement);
			}
		}

		/// <summary>
		/// Loads this plot configuration from xml.
		/// </summary>
		/// <param name="newPlot">The new plot.</param>
		/// <param name="ns">XNamespace containing the Configuration's.</param>
		/// <param name="element">Xelement containing the Configuration.</param>
		public static void LoadConfigurationFromXml(this Plot newPlot, XNamespace ns, XElement element)
		{
			// A missing Configuration element leaves every setting of the new plot at its default.
			var xmlConfiguration = element.Element(ns + "Configuration");
			if (xmlConfiguration == null) return;

			//Title
			string title = (string)xmlConfiguration.Element(ns + "Title");
			if (!String.IsNullOrEmpty(title)) newPlot.Title = title;
			
			//XAxisLabel
			string xAxlabel = (string)xmlConfiguration.Element(ns + "XAxisLabel");
			if (!String.IsNullOrEmpty(xAxlabel)) newPlot.XAxisLabel = xAxlabel;

			//Legend
			string legend = (string)xmlConfiguration.Element(ns + "Legend");
			if (!String.IsNullOrEmpty(legend)) newPlot.Legend = legend;

			//ShowLabels
			string showLabels = (string)xmlConfiguration.Element(ns + "ShowLabels");
			// Convert.ToBoolean accepts only "True" or "False" (any case, surrounding spaces
			// allowed) and throws FormatException on other text.
			if (!String.IsNullOrEmpty(showLabels)) newPlot.ShowLabels = System.Convert.ToBoolean(showLabels, CultureInfo.InvariantCulture);

			//Loda Time.
			LoadPlotTime(newPlot, ns, xmlConfiguration);
			//Load Colors.
			LoadPlotColors(newPlot, ns, xmlConfiguration);
		}

		/// <summary>
		/// Loads the plot time.
		/// </summary>
		/// <param name="newPlot">The new plot.</param>
		/// <param name="ns">XML namespace containing the Plot Configuration's.</param>
		/// <param name="xmlConfiguration">Xelement containing the Configuration.</param>
		private static void LoadPlotTime(Plot newPlot, XNamespace ns, XElement xmlConfiguration)
		{
			//XAxisFormat
			var xAxisFormatXElement = (string)xmlConfiguration.Element(ns + "XAxisFormat");
			if (!String.IsNullOrEmpty(xAxisFormatXElement))
			{
				// The file stores the tick format as "HH:MM:SS" while the plot property holds
				// "HoursMinutesSeconds"; this maps it back to what AssemblePlotTime writes.
				if (xAxisFormatXElement == "HH:MM:SS") xAxisFormatXElement = "HoursMinutesSeconds";
				newPlot.TickFormat = xAxisFormatXElement;
			}

			//Time Display UOM string.
			var uomXElement = (string)xmlConfiguration.Element(ns + "UOM");
			// UOM is read before TimeSpan and TimeGrid because those values are stored in seconds
			// and are converted into this unit.
			if (!String.IsNullOrEmpty(uomXElement))
			{
				newPlot.TimeDisplayUnit = uomXElement;
			}

			//Long time span.
			var  timeSpanXElement = (double?) xmlConfiguration.Element(ns + "TimeSpan");
			//If TimeSpan doesnt exists, the plot will be created with the default value.
			if (timeSpanXElement != null)
			{
				var longTimeSpan = (double)timeSpanXElement;
				// Stored values are in seconds; with UOM "min" a stored 600 would become a
				// TimeSpan of 10. Without a UOM element the seconds value is used as is.
				if (!String.IsNullOrEmpty(uomXElement)) longTimeSpan = UomConverter.Convert("s", newPlot.TimeDisplayUnit, longTimeSpan, "Time");
				newPlot.TimeSpan = longTimeSpan;
			}

			//TimeGrid
			var timeGridXElement = (double?) xmlConfiguration.Element(ns + "TimeGrid");
			//If timeGrid doesnt exists, the plot will be created with the default value.
			if (timeGridXElement != null)
			{
				var longTimeGrid = (double)timeGridXElement;
				// Same seconds-to-display-unit conversion as TimeSpan, so both values share the
				// unit read from UOM.
				if (!String.IsNullOrEmpty(uomXElement)) longTimeGrid = UomConverter.Convert("s", newPlot.TimeDisplayUnit, longTimeGrid, "Time");
				newPlot.TimeInterval = longTimeGrid;
			}
		}

		/// <summary>
		/// Loads the plot colors.
		/// </summary>
		/// <param name="newPlot">The new plot.</param>
		/// <param name="ns">XML namespace containing the Plot Configuration's.</param>
		/// <param name="xmlConfiguration">Xelement containing the Configuration.</param>
		private static void LoadPlotColors(Plot newPlot, XNamespace ns, XElement xmlConfiguration)
		{
			var backGroundXElement = (string) xmlConfiguration.Element(ns + "Background");
			if (!String.IsNullOrEmpty(backGroundXElement))
			{
				newPlot.BackgroundColor = backGroundXElement;
			}

			//GridLineColor
			var gridLineXElement = (string) xmlConfiguration.Element(ns + "GridLineColor");
			if (!String.IsNullOrEmpty(gridLineXElement))
			{
				newPlot.GridLineColor = gridLineXElement;
			}

			//GridLineStyle
			var gridLinestyletXElement = (string) xmlConfiguration.Element(ns + "GridLineStyle");
			if (!String.IsNullOrEmpty(gridLinestyletXElement))
			{
				newPlot.GridLineStyle = gridLinestyletXElement;
			}
		}

		#region - Assemble -

		/// <summary>
		/// Assembles the title.
		/// </summary>
		/// <param name="ns">The xml namespace.</param>
		/// <param name="plot">The plot.</param>
		/// <param name="element">The xml element.</param>
		private static void AssemblePlotTitle(XNamespace ns, Plot plot, XContainer element)
		{
			// A title equal to the plot name is not written; on load a missing Title leaves the
			// new plot's default title.
			if (!string.IsNullOrEmpty(plot.Title) && plot.Title != plot.Name) // if Title equal name should not export.
			{
				var titleXElement = new XElement(ns + "Title", plot.Title);
				element.Add(titleXElement);
			}
		}

		/// <summary>
		/// Assembles the time.
		/// </summary>
		/// <param name="ns">The xml namespace.</param>
		/// <param name="plot">The plot.</param>
		/// <param name="element">The xml element.</param>
		private static void AssemblePlotTime(XNamespace ns, Plot plot, XElement element)
		{
			// Seconds is the default unit and is not written; on load a missing UOM means values
			// are taken as seconds.
			if (!string.IsNullOrEmpty(plot.TimeDisplayUnit) && plot.TimeDisplayUnit != "s")
			{
				var uomXElement = new XElement(ns + "UOM", plot.TimeDisplayUnit);
				element.Add(uomXElement);
			}

			// 120 is compared against the value in the display unit, so the default is skipped
			// only when it is 120 in that unit, while the written value is always converted to
			// seconds.
			if (Math.Abs(plot.TimeSpan - 120d) > 1e-10)
			{
				double timeSpan = plot.TimeSpan;
				if (!string.IsNullOrEmpty(plot.TimeDisplayUnit)) timeSpan = UomConverter.Convert(plot.TimeDisplayUnit, "s", plot.TimeSpan, "Time");
				var timeSpanXElement = new XElement(ns + "TimeSpan", timeSpan);
				element.Add(timeSpanXElement);
			}

			// 30 is the default grid interval, compared in the display unit like TimeSpan; a
			// non-default value is written in seconds.
			if (Math.Abs(plot.TimeInterval - 30d) > 1e-10)
			{
				double timeInteval = plot.TimeInterval;
				if (!String.IsNullOrEmpty(plot.TimeDisplayUnit)) timeInteval = UomConverter.Convert(plot.TimeDisplayUnit, "s", plot.TimeInterval, "Time");
				var timeGridXElement = new XElement(ns + "TimeGrid", timeInteval);
				element.Add(timeGridXElement);
			}

			// Only the HoursMinutesSeconds format is exported, as "HH:MM:SS"; any other tick
			// format is not written.
			if (!string.IsNullOrEmpty(plot.TickFormat) && plot.TickFormat == "HoursMinutesSeconds")
			{
				element.Add(new XElement(ns + "XAxisFormat", "HH:MM:SS"));
			}
		}

		/// <summary>
		/// Assembles the plot colors.
		/// </summary>
		/// <param name="ns">The xml namespace.</param>
		/// <param name="plot">The plot.</param>
		/// <param name="element">The xml element.</param>
		private static void AssemblePlotColors(XNamespace ns, Plot plot, XElement element)
		{
			//BackgroundColor
			if (!string.IsNullOrEmpty(plot.BackgroundColor))
			{
				var backGroundXElement = new XElement(ns + "Background", plot.BackgroundColor);
				element.Add(backGroundXElement);
			}

			//GridLineColor
			if (!string.IsNullOrEmpty(plot.GridLineColor))
			{
				var gridLineXElement = new XElement(ns + "GridLineColor", plot.GridLineColor);
				element.Add(gridLineXElement);
			}

			//GridLineStyle
			if (!string.IsNullOrEmpty(plot.GridLineStyle))
			{
				var gridLinestyletXElement = new XElement(ns + "GridLineStyle", plot.GridLineStyle);
				element.Add(gridLinestyletXElement);
			}
		}
		#endregion

		#region - Assemble LogSheet Base Properties & Data -

		/// <summary>
		/// Set the basic properties of an objec to export.
		/// </summary>
		/// <param name="plot">The plot source.</param>
		/// <param name="ns">The XNamespace.</param>
		/// <param name="element">The XElement to add the properties.</param>
		public static void AssembleBasicProperties(this ISimObject plot, XNamespace ns, XElement element)
		{
			//Name, 
			if (!string.IsNullOrEmpty(plot.Name))
			{
				var nameXElement = new XElement(ns + "Name", plot.Name);
				element.Add(nameXElement);
			}

			//Description.
			if (!string.IsNullOrEmpty(plot.Description))
			{
				var desciptionXElement = new XElement(ns + "Description", plot.Description);
				element.Add(desciptionXElement);
			}
		}

		#endregion

		#region -Assemble Axis Elements-

		/// <summary>
		/// Add the Axes element to main element.
		/// </summary>
		/// <param name="plot">The plot instance.</param>
		/// <param name="ns">Xml namespace.</param>
		/// <param name="element">Element to add the Configuration.</param>
		public static void AssemblePlotAxes(this Plot plot, XNamespace ns, XElement element)
		{
			// Axes are written in plot order; an axis with nothing non-default to write is left
			// out.
			var xmlElementAxes = new XElement(ns + "Axes");

			foreach (IPlotAxis plotAxis in plot.Axes)
			{
				AssemblePlotAxesElements(ns, plotAxis, xmlElementAxes);
			}

			//Add the Axes element to the main element, only if something was exported.
			if (!string.IsNullOrEmpty(xmlElementAxes.Value)) element.Add(xmlElementAxes);
		}

		/// <summary>
		/// Assembles the plot axes.
		/// </summary>
		/// <param name="ns">XNamespace to create XElements.</param>
		/// <param name="plotAxis">plot axis instance to assemble.</param>
		/// <param name="xmlElementAxes">XElemeng Axes, uses to add the Axis element.</param>
		private static void AssemblePlotAxesElements(XNamespace ns, IPlotAxis plotAxis, XElement xmlElementAxes)
		{
			var xmlElementAxis = new XElement(ns + "Axis");
			// The name is written only together with other data, because on load the axis is
			// looked up by name to apply the rest.
			if (!string.IsNullOrEmpty(plotAxis.AxisTitle) || !plotAxis.Auto || plotAxis.Flipped)
			{
				//Name
				if (!string.IsNullOrEmpty(plotAxis.Name))
				{
					var nameXElement = new XElement(ns + "Name", plotAxis.Name);
					xmlElementAxis.Add(nameXElement);
				}

				//Axis Title.
				if (!string.IsNullOrEmpty(plotAxis.AxisTitle))
				{
					var axisTitlesXElement = new XElement(ns + "Label", plotAxis.AxisTitle);
					xmlElementAxis.Add(axisTitlesXElement);
				}
			}

			if (!plotAxis.Auto)
			{
				//Auto
				var autoXElement = new XElement(ns + "Auto", plotAxis.Auto);
				xmlElementAxis.Add(autoXElement);
				//Min
				if (Math.Abs(plotAxis.Min) > 1e-10) // Default value is 0
				{
					var minXElement = new XElement(ns + "Min", plotAxis.Min);
					xmlElementAxis.Add(minXElement);
				}
				//Max
				if (Math.Abs(plotAxis.Max) > 1e-10) // Default value is 0
				{
					var maxXElement = new XElement(ns + "Max", plotAxis.Max);
					xmlElementAxis.Add(maxXElement);
				}
			}

			//Flipped should be false by default.
			if (plotAxis.Flipped)
			{
				var flippedXElement = new XElement(ns + "Flipped", plotAxis.Flipped);
				xmlElementAxis.Add(flippedXElement);
			}

			// XElement.Value joins all descendant text, so an axis holding only empty elements is
			// dropped.
			if (!string.IsNullOrEmpty(xmlElementAxis.Value))
			xmlElementAxes.Add(xmlElementAxis);
		}
		#endregion

		#region -Load Axis from Xml-

		/// <summary>
		/// Loads the axes from XML.
		/// </summary>
		/// <param name="newPlot">The new plot.</param>
		/// <param name="ns">XML namespace containing the Plot Configuration's.</param>
		/// <param name="element">Xelement containing the Axes element.</param>
		public static void LoadAxesFromXml(this IPlot newPlot, XNamespace ns, XElement element)
		{
			var xmlElementAxes = element.Element(ns + "Axes");
			if (xmlElementAxes == null) return;

			// Axes are created before the loop so FindPlotAxis can match the stored names to the
			// new plot's axes.
			newPlot.CreateAxes();

			//Load the Axis for each axis.
			foreach (XElement axisXElement in xmlElementAxes.Elements(ns + "Axis")) LoadPlotAxisData(newPlot, ns, axisXElement);
		}

		/// <summary>
		/// Loads the axis data from XML.
		/// </summary>
		/// <param name="newPlot">The plot.</param>
		/// <param name="ns">XML namespace containing the Plot Configuration's.</param>
		/// <param name="axisXElement">Xelement containing the Axis element.</param>
		private static void LoadPlotAxisData(IPlot newPlot, XNamespace ns, XElement axisXElement)
		{
			var axisName = (string)axisXElement.Element(ns + "Name");
			// An axis whose name is missing or not found on the new plot is skipped and its
			// settings are ignored.
			IPlotAxis plotAxisOwner = newPlot.FindPlotAxis(axisName);
			if (plotAxisOwner != null) // If axis are diferent doesnt matter.
			{
				var xlabel = (string)axisXElement.Element(ns + "Label");
				if (!String.IsNullOrEmpty(xlabel)) plotAxisOwner.AxisTitle = xlabel;

				//Auto
				var auto = axisXElement.Element(ns + "Auto");
				if (auto != null)
				{
					// if empty value is true otherwise cast to bool.
					if (string.IsNullOrEmpty(auto.Value)) plotAxisOwner.Auto = true;
					else plotAxisOwner.Auto = (bool) auto;
				}
				
				//Min value.
				var min = (double?)axisXElement.Element(ns + "Min");
				if (min != null)
				{
					var minValue = (double) min;
					plotAxisOwner.Min = minValue;
				}

				//Max value.
				var max = (double?)axisXElement.Element(ns + "Max");
				if (max != null)
				{
					var maxValue = (double)max;
					plotAxisOwner.Max = maxValue; 
				}

				//Flipped case
				var flipped = axisXElement.Element(ns + "Flipped");
				// Casting an XElement to bool accepts "true", "false", "1" or "0" and throws
				// FormatException on other text, including empty text.
				if (flipped != null) plotAxisOwner.Flipped = (bool) flipped;
			}
		}

		#endregion
	}
}
