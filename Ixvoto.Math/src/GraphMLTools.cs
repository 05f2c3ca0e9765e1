/*
 * Turns a list of solver blocks and their adjacency lists into a GraphML document, written either
 * to a file or returned as a string. ToGraphML drives one XmlWriter through a fixed order: the
 * header opens the root and graph elements and declares the three data keys, then each node is
 * written followed by its incoming edges, and the ending closes both open elements. The Get*
 * helpers each map one NodeData to a single visual attribute (shape, size, fill, border, label,
 * tooltip) that MakeNode places under the y-prefixed namespace. NodeData carries the per-block
 * solver results those helpers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Globalization;

namespace Ixvoto.Math
{

	/// <summary>
	/// Class for converting ModelAnts graph form into GraphML (XML) output.
	/// GraphML is an open source XML-based file format for graphs.
	/// https://en.wikipedia.org/wiki/GraphML
	/// GraphML viewers are available from yWorks.com. 
	///    (for example see http://www.yworks.com/en/products/yed/download/)
	/// </summary>
	public static class GraphMLTools
	{
		private const string YEdNameSpace = @"http://www.yworks.com/xml/graphml";

		//  The next two constants give the size of a Block that contains just one equation object.
		private const int NominalBlockWidth = 150;
		private const int NominalBlockHeight = 50;

		/// <summary>
		/// Main entry point. 
		/// </summary>
		public static string ToGraphML(
				IList<NodeData> nodeDataList, IReadOnlyList<IEnumerable<int>> incidence, bool writeToFile = true)
		{
			// Shared by both output targets so the file and string forms contain identical XML.
			void makeGraphML(XmlWriter xmlWriter)
			{
				AddHeaderToWriter(xmlWriter, "http://graphml.graphdrawing.org/xmlns");

				foreach (var nodeData in nodeDataList)
				{
					MakeNode(xmlWriter, nodeData);

					// The incidence list is indexed by the local id, so every NodeIdLocal must be
					// a valid index into it or this throws.
					foreach (var destinationNode in incidence[nodeData.NodeIdLocal])
					{
						// Linear search per neighbour; a neighbour with no matching entry in the
						// list is silently skipped and gets no edge.
						var destinationNodeData = nodeDataList.FirstOrDefault(t => t.NodeIdLocal == destinationNode);
						if (destinationNodeData != null)
						{
							// The neighbour is passed as source and the current node as target, so
							// each edge points from a listed neighbour into the node that owns the
							// list.
							MakeEdge(xmlWriter, destinationNodeData.NodeIdGlobal, nodeData.NodeIdGlobal);
						}
					}
				}
				AddEndingToWriter(xmlWriter);
			}

			// Relative path, so the file lands in the process's current working directory and
			// replaces any earlier output there.
			var path = "GraphMLOutput.graphml";
			var settings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true };

			if (writeToFile)
			{
				using (var fileOutput = XmlWriter.Create(path, settings))
				{
					makeGraphML(fileOutput);
				}

				return "GraphML output written to file '" + path + "'.";
			}
			else
			{
				using (StringWriter textWriter = new StringWriter())
				{
					// The XmlWriter must be disposed before the StringWriter is read, because
					// disposal flushes its buffered output; reading inside this block could return
					// truncated XML.
					using (var webOutput = XmlWriter.Create(textWriter, settings))
					{
						makeGraphML(webOutput);
					}

					return textWriter.ToString();
				}
			}
		}

		//  Detail methods below.

		#region GraphML DOM Output
		private static void AddHeaderToWriter(XmlWriter writer, string ns1)
		{
			writer.WriteStartElement("graphml", ns1);
			writer.WriteAttributeString("xmlns", "y", null, YEdNameSpace);

			// These ids must match the key attributes MakeNode writes: d6 holds the shape
			// graphics, d7 the tooltip, d8 the url.
			MakeKey(writer, "node", "d6", "nodegraphics", null, null);
			MakeKey(writer, "node", "d7", null, "description", "string");
			MakeKey(writer, "node", "d8", null, "url", "string");

			// Leaves graphml and graph open; AddEndingToWriter must be called once afterwards to
			// close exactly these two.
			writer.WriteStartElement("graph");
			writer.WriteAttributeString("id", "G");
			writer.WriteAttributeString("edgedefault", "directed");
		}

		private static void AddEndingToWriter(XmlWriter writer)
		{
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void MakeEdge(XmlWriter writer, int source, int target)
		{
			// Ids are formatted with the invariant culture so they match the node ids written by
			// MakeNode.
			MakeEdge(writer,
				source.ToString(CultureInfo.InvariantCulture), target.ToString(CultureInfo.InvariantCulture));
		}

		private static void MakeEdge(XmlWriter writer, string source, string target)
		{
			writer.WriteStartElement("edge");
			writer.WriteAttributeString("source", source);
			writer.WriteAttributeString("target", target);
			writer.WriteEndElement();
		}

		private static string GetShape(NodeData nodeData)
		{
			// Only single-equation blocks get an octagon; every other count, zero included, is
			// drawn as a rectangle.
			if (nodeData.EqnCount == 1)
			{
				return "octagon";
			}
			else
			{
				return "rectangle";
			}
		}

		private static string GetToolTip(NodeData nodeData)
		{
			if (nodeData.Is1x1)
			{
				return $"{nodeData.Iterations} iterations\r\n{nodeData.Equation1x1}";
			}
			else if (nodeData.eesCount > 1)
			{
				return $"{nodeData.Iterations} iterations. Block contains these External models:"
						+ string.Join("\r\n  ", nodeData.ExternalEquationSets);
			}
			else
			{
				return $"{nodeData.Iterations} iterations\r\n    Tooltip not implemented yet for this block type";
			}
		}

		private static string GetFillColor(NodeData nodeData)
		{
			// Checks run in priority order: target beats skipped, which beats the colouring by
			// equation count and external sets.
			if (nodeData.IsTargetNode)
			{
				return Color.Green;
			}

			if (nodeData.IsSolveSkipped)
			{
				return Color.LightYellow;
			}

			if (nodeData.EqnCount == 1)
			{
				if (nodeData.eesCount > 0)
				{
					return Color.LightBlue;
				}
				else
				{
					return Color.White;
				}
			}

			//  multi-variable block
			if (nodeData.eesCount > 0)
			{
				return Color.LightBlue;
			}
			else
			{
				return Color.Grey;
			}
		}

		private static string GetBorderColor(NodeData nodeData)
		{
			if (nodeData.IsSolveSkipped)
			{
				return Color.Black;
			}

			// A solved block is flagged orange only when it took more iterations than expected;
			// for example a 1x1 block with 3 iterations exceeds its expected 2.
			if (!nodeData.IsSolved)
			{
				return Color.Red;
			}

			if (nodeData.Iterations <= nodeData.ExpectedIterations)
			{
				return Color.Black;
			}
			else
			{
				return Color.Orange;
			}
		}

		private static string GetLabel(NodeData nodeData)
		{
			// Default label carries the global id and equation count; the 1x1 branch below
			// replaces it with the id alone.
			var label = $"{nodeData.NodeIdGlobal} ({nodeData.EqnCount})\r\n";

			if (nodeData.Is1x1)
			{
				label = $"{nodeData.NodeIdGlobal}\r\n";
				return label + nodeData.VarName1x1;
			}

			// Deal with multiple variables per block now.
			var eesCount = nodeData.eesCount;
			if (eesCount == 0)
			{
				return label + "  ModelObject name goes here...";
			}
			else if (eesCount == 1)
			{
				return label + nodeData.ExternalEquationSets.First();
			}
			else if (eesCount > 1)
			{
				return $"{label}{eesCount} ExtEqnSets";
			}
			else
			{
				return label;
			}
		}

		private static string GetBorderSize(NodeData nodeData)
		{
			// Same threshold as the orange border, so an over-iterated block gets both the orange
			// colour and the thick border.
			if (nodeData.Iterations <= nodeData.ExpectedIterations)
			{
				return "1";
			}
			else
			{
				return "7";
			}
		}

		/// <summary>
		/// Stretch the nodegraphics data element when the block is bigger than normal.
		/// </summary>
		private static (string width, string height) GetSize(NodeData nodeData)
		{
			var H = NominalBlockHeight;
			var W = NominalBlockWidth;

			// When no block holds more than one equation there is nothing to scale against, so the
			// nominal 150 by 50 is used.
			if (nodeData.LargestBlockSize == 1)
			{
				return (W.ToString(CultureInfo.InvariantCulture), H.ToString(CultureInfo.InvariantCulture));
			}

			// Multiplying by 1.0 forces floating-point division. With a largest block of 10: 10
			// equations give 1.0 and 300 by 75, 6 give 0.6 and 225 by 75, and 5 give exactly 0.5,
			// which is not above the threshold and stays 150 by 50.
			var fraction = nodeData.EqnCount / (nodeData.LargestBlockSize * 1.0);
			if (fraction > 0.9)
			{
				H = (int)(H * 1.5);
				W = W * 2;
			}
			else if (fraction > 0.5)
			{
				H = (int)(H * 1.5);
				W = (int)(W * 1.5);
			}

			return (W.ToString(CultureInfo.InvariantCulture), H.ToString(CultureInfo.InvariantCulture));
		}

		private static void MakeNode(XmlWriter writer, NodeData nodeData)
		{
			writer.WriteStartElement("node");
			writer.WriteAttributeString("id", nodeData.NodeIdGlobal.ToString(CultureInfo.InvariantCulture));
			writer.WriteStartElement("data");
			writer.WriteAttributeString("key", "d7");
			// CDATA keeps the line breaks and any markup characters of the tooltip text without
			// escaping them.
			writer.WriteCData(GetToolTip(nodeData));
			writer.WriteEndElement();   // data

			writer.WriteStartElement("data");
			writer.WriteAttributeString("key", "d8");
			writer.WriteCData(nodeData.Url);
			writer.WriteEndElement();   // data

			writer.WriteStartElement("data");
			writer.WriteAttributeString("key", "d6");

			// The graphics elements are written in the y-prefixed namespace declared in the
			// header.
			writer.WriteStartElement("ShapeNode", YEdNameSpace);
			writer.WriteStartElement("Shape", YEdNameSpace);
			writer.WriteAttributeString("type", GetShape(nodeData));
			writer.WriteEndElement();
			writer.WriteStartElement("Geometry", YEdNameSpace);
			var (width, height) = GetSize(nodeData);
			writer.WriteAttributeString("height", height);
			writer.WriteAttributeString("width", width);
			writer.WriteEndElement();
			writer.WriteStartElement("Fill", YEdNameSpace);
			writer.WriteAttributeString("color", GetFillColor(nodeData));
			writer.WriteEndElement();
			writer.WriteStartElement("BorderStyle", YEdNameSpace);
			writer.WriteAttributeString("color", GetBorderColor(nodeData));
			writer.WriteAttributeString("width", GetBorderSize(nodeData));
			writer.WriteEndElement();
			writer.WriteStartElement("NodeLabel", YEdNameSpace);
			writer.WriteAttributeString("borderDistance", "1.234");
			writer.WriteAttributeString("modelName", "internal");
			writer.WriteAttributeString("modelPosition", "t");
			writer.WriteAttributeString("fontSize", "14");
			// WriteValue escapes the label text; the following end element closes NodeLabel.
			writer.WriteValue(GetLabel(nodeData));

			writer.WriteEndElement();

			writer.WriteEndElement();   // end ShapeNode

			writer.WriteEndElement();   // data

			writer.WriteEndElement();   // node
		}


		private static void MakeKey(XmlWriter writer, string For, string id,
				string yFilesType = null, string attrName = null, string attrType = null)
		{
			writer.WriteStartElement("key");
			writer.WriteAttributeString("for", For);
			writer.WriteAttributeString("id", id);
			
			// Each optional attribute is omitted entirely when its argument is null, so the
			// graphics key carries only for and id plus yfiles.type.
			if (yFilesType != null)
			{
				writer.WriteAttributeString("yfiles.type", yFilesType);
			}

			if (attrName != null)
			{
				writer.WriteAttributeString("attr.name", attrName); 
			}

			if (attrType != null)
			{
				writer.WriteAttributeString("attr.type", attrType);
			}

			writer.WriteEndElement();
		}

		#endregion GraphML DOM Output

	}

	/// <summary>
	/// Pass around conversion information in this structure.
	/// </summary>
	public class NodeData
	{
		public HashSet<string> ExternalEquationSets = new HashSet<string>();
		public bool IsTargetNode;
		public int NodeIdGlobal;
		public int NodeIdLocal;
		public int EqnCount;

		public string SolverMessage;
		public bool IsSolved; // from solver.IsSolved;
		public bool IsSolveSkipped; // from solver.IsSolveSkipped;
		public string VarName1x1;   // '1x1' means a block with just one equation in it.
		public string IterationHistory;
		public string Url;
		public int Iterations;

		/// <summary>
		/// True only for exactly one equation, so the same test drives the 1x1 label, tooltip and
		/// expected-iteration count.
		/// </summary>
		public bool Is1x1
		{
			get
			{
				return EqnCount == 1;
			}
		}

		public int eesCount
		{
			get
			{
				return ExternalEquationSets.Count;
			}
		}

		private const int MaxEESToShow = 5;
		/// <summary>
		/// Threshold compared against Iterations to choose the orange border and thick border
		/// width.
		/// </summary>
		public int ExpectedIterations
		{
			get
			{
				if (Is1x1)
				{
					return 2;       //  calc, recalc
				}
				else
				{
					return 6;       //  early values 3x, calc, recalc, check residuals
				}
			}
		}

		public string EESSummary
		{
			get
			{
				var s = "No Externals";
				if (eesCount > 0)
				{
					// At most five set names are joined; HashSet gives no defined order, so which
					// five appear is not fixed. With seven sets, five are shown and "... and 2
					// more" is appended.
					s = String.Join("\r\n, ", ExternalEquationSets.Take(MaxEESToShow));
				}
				if (eesCount > MaxEESToShow)
				{
					s += $"... and {eesCount - MaxEESToShow} more";
				}

				return s;
			}
		}

		public string Equation1x1;
		public int LargestBlockSize;
	}
}
