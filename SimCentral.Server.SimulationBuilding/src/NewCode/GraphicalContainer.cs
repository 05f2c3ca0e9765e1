using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;


using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;

using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

using SimCentral.Server.SimulationBuilding.Interfaces;

using Ixvoto.Utilities;

using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using IGraphicalObject = SimCentral.Server.LibraryManagement.Interfaces.IGraphicalObject;
using LmShape = SimCentral.Server.LibraryManagement.Engineering.Graphical.LmShape;
using SourceModel = SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer;

namespace NewCode
{
	public partial class GraphicalContainer : IGraphicalContainer, ISimObject
	{
		/// <summary>
		/// Names are compared ignoring case, so "Icons" and "icons" are the same entry, and every
		/// name lookup below follows this rule.
		/// </summary>
		public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary { get; } = new Dictionary<string, ICanvasGraphicalObject>(StringComparer.OrdinalIgnoreCase);

		private const string NameKey = "Name";
		public const double DefaultIconHeight = 68.0;
		public const double DefaultIconWidth = 50.0;
		private ISimObject owner;

		public bool IsIconEvaluated { get; set; }

		#region Constructors

		public GraphicalContainer()
		{
		}

		public GraphicalContainer (ISimObject _owner, SourceModel source, GraphicalProperties graphicalProperties = null)
		{
			CreateGraphicalObject(_owner, source, graphicalProperties, "ParentCanvas");
		}

		public GraphicalContainer(ISimObject _owner, SourceModel source, string graphicalObjectName, GraphicalProperties graphicalProperties = null)
		{
			CreateGraphicalObject(_owner, source, graphicalProperties, graphicalObjectName);
		}

		private void CreateGraphicalObject(ISimObject _owner, SourceModel source, GraphicalProperties graphicalProperties, string graphicalObjectName)
		{
			owner = _owner;

			// Template data is copied only when the source has a "ParentCanvas". A library shape
			// keeps its own name rather than graphicalObjectName.
			if (source != null && source.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out IGraphicalObject sourceCanvas))
			{
				GraphicalObject graphicalObject;

				if (sourceCanvas is LmShape lmShape)// Create shape from library
				{
					graphicalObject = new Shape(owner, lmShape.Name, lmShape);
				}
				else // Create GraphicalObject from the source canvas
				{
					graphicalObject = new GraphicalObject(owner, graphicalObjectName, sourceCanvas);
				}

				GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);

				// ModelIcons
				if (source.GraphicalObjectsDictionary.TryGetValue("Icons", out var modelIcons) && modelIcons.Icons.TryGetValue(modelIcons.DefaultIcon, out var defaultIcon))
				{
					GetCurrentIcons(modelIcons).SetSValue("Default", defaultIcon);
				}
			}

			if (graphicalProperties != null)// Graphical data from flowsheet model
			{
				// Fallback order: the existing "ParentCanvas", then the named object, and finally
				// a newly added "ParentCanvas".
				var instanceCanvasObject = GetGraphicalObject("ParentCanvas") ?? GetGraphicalObject(graphicalObjectName) ?? AddGraphicalObject(this, "ParentCanvas");

				GraphicalObject.SetGraphicalObjectData(graphicalProperties, instanceCanvasObject, graphicalProperties.Height, graphicalProperties.Width);

				// Width and height are written after SetGraphicalObjectData, so these explicit
				// values are the ones that remain.
				instanceCanvasObject.SetDValue("Width", graphicalProperties.Width);
				instanceCanvasObject.SetDValue("Height", graphicalProperties.Height);
				instanceCanvasObject.SetDValue("InitialHeight", graphicalProperties.InitialHeight);
				instanceCanvasObject.SetDValue("InitialWidth", graphicalProperties.InitialWidth);
				SetGraphicalStringsForModel(graphicalProperties, instanceCanvasObject);
			}
		}

		public string GetCurrentIconNameFromConditions(IGraphicalObject iconsTemplateObject)
		{
			// Condition keys are taken in ascending sequence-id order, and only keys that also
			// appear in Conditions count. For example, with SequenceIds {B:1, A:2} and Conditions
			// {A, B}, the result is "B".
			var conditions = iconsTemplateObject.SequenceIds.OrderBy((s) => { return s.Value; }).Select((s) => { return s.Key; }).Where((a) => { return iconsTemplateObject.Conditions.ContainsKey(a); });
			// The first key in that order is returned. An empty or non-matching set gives null.
			foreach (string condition in conditions)
			{
				_ = iconsTemplateObject.Conditions[condition];
				return condition;
			}
			return null;
		}

		public ICanvasGraphicalObject GetCurrentIcons(IGraphicalObject sourceIcons)
		{
			
			// An existing "Icons" entry is returned unchanged, and sourceIcons is then ignored.
			// The template is copied only on the first call.
			if (GraphicalObjectsDictionary.TryGetValue("Icons", out var instanceIcons))
			{
				return instanceIcons;
			}

			instanceIcons = new GraphicalObject(this, "Icons", sourceIcons);
			GraphicalObjectsDictionary[instanceIcons.Name] = instanceIcons;

			return instanceIcons;
		}

		private static void SetGraphicalStringsForModel(GraphicalProperties graphicalProperties, ICanvasGraphicalObject canvas)
		{
			// These should be null or ignored for none models (ex - pipe shapes)
			if (graphicalProperties.IsObstacle != null)
			{
				canvas.SetSValue("Obstacle", graphicalProperties.IsObstacle);
			}

			// Only the exact string "-1" sets a flip. Any other value leaves FlipX or FlipY unset
			// rather than clearing it.
			if (string.Equals(graphicalProperties.FlipX, "-1", StringComparison.Ordinal))
			{
				canvas.SetSValue("FlipX", Constants.GraphicalSimObject.ApplyFlipString);
			}

			if (string.Equals(graphicalProperties.FlipY, "-1", StringComparison.Ordinal))
			{
				canvas.SetSValue("FlipY", Constants.GraphicalSimObject.ApplyFlipString);
			}
		}

		public GraphicalContainer (ISimObject owner, SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer source)
		{
			this.owner = owner;
			foreach (ICanvasGraphicalObject sourceObj in source.GraphicalObjects) {
				GraphicalObject destObj;

				if (sourceObj is Shape) {
					destObj = new Shape (owner, sourceObj.Name, ((Shape)sourceObj));
				} else if (sourceObj is VariableReference) {
					destObj = new VariableReference (owner, sourceObj.Name, ((VariableReference)sourceObj));
				} else {
					destObj = new GraphicalObject (owner, sourceObj.Name, ((GraphicalObject)sourceObj));
				}

				GraphicalObjectsDictionary.Add (destObj.Name, destObj);
			}
		}

		/// <summary>
		/// Updates the glaphical properties of the instance.
		/// </summary>
		/// <param name="item">Item message of the instance.</param>
		/// <param name="instance">Instance to update.</param>
		public static void UpdateNewInstanceWithGraphicalInformation (ItemMsg item, IModelInstance instance)
		{
			if (item.Strings == null) { return; }

			// Keys take the form "category:object:key", for example "GD:ParentCanvas:FlipX". Only
			// the "GD" category is applied, and keys without a colon are skipped. A key with a
			// colon must have at least three parts.
			foreach (KeyValuePair<string, string> pair in item.Strings) {
				if (pair.Key.Contains(':')) {
					string[] pairKeySplit = pair.Key.Split (':');

					string category = pairKeySplit[0];
					string graphicalObjectName = pairKeySplit[1];
					string key = pairKeySplit[2];

					if (category == "GD") {
						// A missing graphical object is created on demand. If it still cannot be
						// obtained, that entry is skipped.
						ICanvasGraphicalObject graphicalObject = ((IGraphicalContainer)instance).GetGraphicalObject (graphicalObjectName) ?? ((IGraphicalContainer)instance).AddGraphicalObject(graphicalObjectName);

						if (graphicalObject == null) { continue; }

						graphicalObject.SetSValue (key, pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Searches the icon conditions until a true condition is found.
		/// </summary>
		/// <param name="owner">Model Base of instance</param>
		/// <param name="sim">Simulation for evaluating conditions</param>
		public static void SelectIcon (IModelBase owner, Simulation sim)
		{
			IGraphicalObject iconsTemplateObject = owner.SourceModelType?.GetGraphicalObject("Icons");

			if (iconsTemplateObject == null) { return; }

			// Conditions are tried in the dictionary's enumeration order. The first one whose
			// condition instance last evaluated true sets the icon, and the loop stops there. If
			// none holds, the current icon is left as it is.
			foreach (KeyValuePair<string, string> s in iconsTemplateObject.Conditions) {
				IConditionInstance conditionInstance = null;
				foreach (IConditionInstance c in ((ModelKernel)owner).Conditions) {
					// Condition instances are matched to the condition value by exact,
					// case-sensitive name.
					if (c.Name == s.Value) {
						conditionInstance = c;
						break;
					}
				}

				if (conditionInstance != null && conditionInstance.LastEvaluatedValue (owner, sim)) {
					((GraphicalContainer)((IModelInstance)owner).GraphicalContainer).GetCurrentIcons(iconsTemplateObject).SetSValue ("Default", iconsTemplateObject.Icons [s.Key]);
					((ModelKernel)owner).UpdatePortPositions (iconsTemplateObject, s.Key);
					break;
				}
			}
		}

		#endregion

		#region IGraphicalContainer

		public IEnumerable<ICanvasGraphicalObject> GraphicalObjects => GraphicalObjectsDictionary.Values;

		/// <summary>
		/// Returns the first graphical object that is not the icons object.
		/// </summary>
		/// <returns>Graphical Object</returns>
		public ICanvasGraphicalObject FirstCanvasGraphicalObject()
		{
			// This throws when the container is empty or holds only "Icons".
			return GraphicalObjects.First( a => a.Name != "Icons");
		}

		#endregion

		#region ISimObject

		public ISimObject Owner => owner;

		/// <summary>
		/// The revision is always 1, and assignments are discarded.
		/// </summary>
		public int Revision
		{
			get => 1;
			set { }
		}

		public long ObjectId => owner.ObjectId;

		public KeyDictionary PrimaryKeyDictionary { get => null; set { } }

		public bool SystemGenerated { get;}

		public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name) { return AddGraphicalObject(owner, name, null); }

		/// <summary>
		/// Adds a new graphical object to this item's list of graphical objects. primitives/variable references).
		/// There Name must be unique amongst the other graphical objects.
		/// The Name can be set or generated from the prefix.
		/// </summary>
		/// <param name="owner">owning graphical container</param>
		/// <param name="name">Name of the new item. Null if unknown or not-specified</param>
		/// <param name="prefix">Prefix used to generate a new name.</param>
		/// <returns>The newly created graphical object.</returns>
		public GraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name, string prefix)
		{
			// Only the text after the last dot is used as the root, and only when that dot sits
			// past index 1. For example, "Lib.Shapes.Rect" gives root "Rect" and a name such as
			// "Rect1". A prefix without such a dot leaves the name null, and the next check then
			// throws.
			if (name == null && prefix != null && prefix.LastIndexOf('.') > 1)
			{
				prefix = prefix.Substring(prefix.LastIndexOf('.') + 1);
				name = owner.UniqueName(prefix);
			}

			if (name == null) { throw new ArgumentNullException("name", "Internal Error: Name and prefix cannot be null in AddGraphicalObject"); }

			if (GraphicalObjectsDictionary.ContainsKey(name))
			{
				throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
					"Internal Error: Graphical data with the name '{0}' already exists", name), "name");
			}

			GraphicalObject newDatum = new GraphicalObject(owner, name);
			GraphicalObjectsDictionary.Add(newDatum.Name, newDatum);

			return newDatum;
		}

		/// <summary>
		/// Determines if an icons GraphicalObject of the instance exists.
		/// </summary>
		/// <param name="name">Name of Icons GraphicalObject</param>
		/// <returns>True if the Icons GraphicalObject exists</returns>
		public bool IconsExists(string name) { return GraphicalObjectsDictionary.ContainsKey(name); }

		/// <summary>
		/// Returns the GraphicalObject in this container with a given Name.
		/// </summary>
		/// <param name="name">Name of GraphicalObject to find. Cannot be null.</param>
		/// <returns>The GraphicalObject, or null if it was not found.</returns>
		public ICanvasGraphicalObject GetGraphicalObject(string name)
		{
			// An empty name is rejected just like null.
			if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name", "GetGraphicalObject(null)"); }

			GraphicalObjectsDictionary.TryGetValue(name, out ICanvasGraphicalObject instanceIcons);
			return instanceIcons;
		}

		public bool RemoveGraphicalObject (string name, out ICanvasGraphicalObject child)
		{
			// The found object is returned through child so the caller still holds it after
			// removal.
			if (GraphicalObjectsDictionary.TryGetValue (name, out child)) {
				GraphicalObjectsDictionary.Remove (name);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Load the various items.
		/// </summary>
		/// <param name="owner">Item which is the owner of the list</param>
		public void LoadGraphicData (ISimObject owner)
		{
			// Each default entry is added only when missing, so existing icons and canvases are
			// never overwritten.
			if (!GraphicalObjectsDictionary.ContainsKey ("Icons")) {

				GraphicalObject backIcon = new GraphicalObject (owner, "Icons");
				GraphicalObjectsDictionary.Add (backIcon.Name, backIcon);
				backIcon.SetSValue ("Default", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
					"            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
					"            <Canvas Width=\"100\" Height=\"100\">\r\n" +
					"\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n" +
					"\t\t\t            <Path.Fill>\r\n" +
					"\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n" +
					"\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n" +
					"\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
					"\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
					"\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
					"\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n" +
					"\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n" +
					"\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n" +
					"\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n" +
					"\t\t\t\t            </LinearGradientBrush>\r\n" +
					"\t\t\t            </Path.Fill>\r\n" +
					"\t\t            </Path>\r\n" +
					"\t            </Canvas>\r\n" +
					"            </Viewbox>");
			}

			if (!GraphicalObjectsDictionary.ContainsKey("MyCanvas"))
			{
				GraphicalObject myCanvas = new GraphicalObject(owner, "MyCanvas");
				GraphicalObjectsDictionary.Add(myCanvas.Name, myCanvas);
			}

			if (!GraphicalObjectsDictionary.ContainsKey("ParentCanvas"))
			{
				GraphicalObject parentCanvas = new GraphicalObject(owner, "ParentCanvas");
				GraphicalObjectsDictionary.Add(parentCanvas.Name, parentCanvas);
			}
		}


		/// <summary>
		/// Add a shape to the Property. If a name is specified it must be unique for the Graphics Data property.
		/// </summary>
		/// <param name="owner">Item which owns the Graphics Properties item.</param>
		/// <param name="name">New Name of the shape</param>
		/// <param name="prefix">Prefix if the name is null</param>
		/// <returns>The new shape</returns>
		public Shape AddShape(IGraphicalContainer owner, string name, string prefix)
		{
			if (name == null && prefix != null)
			{
				// Unlike AddGraphicalObject, a prefix with no qualifying dot is still used as the
				// root, so a plain prefix like "Rect" gives "Rect1".
				if (prefix.LastIndexOf('.') > 1) { prefix = prefix.Substring(prefix.LastIndexOf('.') + 1); }
				name = owner.UniqueName(prefix);
			}

			if (name == null) { throw new ArgumentNullException("name", "name and prefix cannot be null in AddShape"); }

			// Already have this name?
			if (GraphicalObjectsDictionary.ContainsKey(name)) { throw new ArgumentException("shape with this name already exists", "name"); }

			// Create the shape
			Shape newShape = new Shape(owner, name);

			GraphicalObjectsDictionary.Add(newShape.Name, newShape);

            return newShape;

        }

		public string UniqueName(IGraphicalContainer owner, string root, string originalName)
		{
			// The original name is kept when it is free and differs from the owner's name.
			// Otherwise a numbered name is generated from the root.
			if (owner.Name != originalName && !owner.IsNameInUse(originalName))
			{
				return originalName;
			}

			return owner.UniqueName(root);
		}

		/// <summary>
		/// Numbering starts at 1 and counts up until a free name is found. For example, if "Rect1"
		/// is in use, the result is "Rect2". A name equal to the owner's own name is skipped even
		/// when it is free.
		/// </summary>
		public string UniqueName(IGraphicalContainer owner, string root)
		{
			string name = null;


			int subScript = 0;

			do
			{
				subScript++;
				string newName = StringUtilities.FormatWith("{0}{1}", root, subScript);
				if (owner.Name != newName && !owner.IsNameInUse(newName))
				{
					name = newName;
				}
			}
			while (name == null);
			return name;
		}

		/// <summary>
		/// Rename variable reference variables
		/// </summary>
		/// <param name="oldName">old name</param>
		/// <param name="newName">new name</param>
		public void RenameVariableReferenceVariables(string oldName, string newName)
		{
			if (string.IsNullOrEmpty(oldName)) { return; }

			foreach (VariableReference variableReference in GraphicalObjectsDictionary.Values.OfType<VariableReference>())
			{
				// The variable name is matched ignoring case, and every matching reference is
				// renamed.
				if (variableReference.GetSValue(NameKey).Equals(oldName, StringComparison.OrdinalIgnoreCase))
				{
					variableReference.SetSValue(NameKey, newName);
				}
			}
		}

		public void UpdateRemovedItems(IGraphicalContainer owner, UnitOfWorkMsg work)
		{
			foreach (ItemMsg child in work.RemovedItems)
			{
				if (GraphicalObjectsDictionary.TryGetValue(child.Name, out var obj))
				{
					// The revision check runs before removal, so a failing check keeps the object
					// in place. Names not found here are ignored.
					obj.CheckVersionNumbers(child.ObjectRevision);
					owner.RemoveGraphicalObject(child.Name);
				}
			}
		}

		public void UpdateNewItems(IGraphicalContainer owner, UnitOfWorkMsg work)
		{
			// The list starts with every incoming item. A regenerated message is then appended for
			// each GraphicalObject item, so the returned array holds the originals plus these
			// extras.
			List<ItemMsg> newGraphicalObjects = new List<ItemMsg>(work.NewItems);

			foreach (ItemMsg child in work.NewItems)
			{
				if (child.ItemType == "GraphicalObject") {
					GraphicalObject gd = AddGraphicalObject(owner, child.Name,child.ModelType);
					child.ObjectId = gd.ObjectId;
					// The client's message is rewritten with the name, id and revision actually
					// assigned, because the name may have been generated from the model type.
					child.Name = gd.Name;
					child.ObjectRevision = gd.Revision;
					LoadFromItemMsgVisitor.LoadFrom (-1, gd, child);

					newGraphicalObjects.Add(GenerateItemMsgVisitor.GenerateItemMsg(gd));
				}
			}

			work.NewItems = newGraphicalObjects.ToArray();
		}

		public void UpdateDirtyItems (UnitOfWorkMsg work)
		{
			foreach (ItemMsg child in work.DirtyItems) {
				if (!string.IsNullOrEmpty(child.Name) && GraphicalObjectsDictionary.TryGetValue(child.Name, out var obj))
				{
					UpdateFromUnitOfWorkDirtyItem(obj, child);
				}
			}
		}

		private static void UpdateFromUnitOfWorkDirtyItem (ICanvasGraphicalObject child, ItemMsg itemMsg)
		{
			LoadFromItemMsgVisitor.LoadFrom (-1, child, itemMsg);

			if (itemMsg.Doubles != null) {
				// Doubles are applied only to GraphicalObject instances. Other canvas objects get
				// just the generic load.
				if (child is GraphicalObject) {
					((GraphicalObject)child).UpdateDoubles (itemMsg.Doubles);
				}
			}

			// The revision is bumped only after the data is loaded, and the new value is echoed
			// back in the message for the client.
			child.Revision++;
			itemMsg.ObjectRevision = child.Revision;
		}

		/// <summary>
		/// Find the child object with a particular name.
		/// </summary>
		/// <param name="childName">The name to search for.</param>
		/// <returns>The ISimObject. Null if not found.</returns>
		public ISimObject GetChildByName(string childName)
		{
			if (GraphicalObjectsDictionary.TryGetValue(childName, out ICanvasGraphicalObject result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Find the child objects with a particular name.
		/// </summary>
		/// <param name="childName">The name to search for.</param>
		/// <returns>A list of the children with this name. Null if not found. </returns>
		public List<ISimObject> GetChildrenByName(string childName)
		{
			// The result holds at most one entry, because names are unique in the dictionary.
			if (GraphicalObjectsDictionary.TryGetValue(childName, out ICanvasGraphicalObject result))
			{
				return new List<ISimObject> { result };
			}

			return null;
		}

		/// <summary>
		/// Look through the graphical objects for a child with a particular name.
		/// </summary>
		/// <param name="childName">The name to search for.</param>
		/// <param name="child">As out parameter, returns the found child ISimObject.</param>
		/// <returns>True if the child is found.</returns>
		public bool TryGetChildByName(string childName, out ISimObject child)
		{
			bool result = GraphicalObjectsDictionary.TryGetValue(childName, out ICanvasGraphicalObject graphicalObject);
			child = graphicalObject;
			return result;
		}


		/// <summary>
		/// Find the children with a particular name.
		/// </summary>
		/// <param name="childName">The name to search for.</param>
		/// <param name="children">As an out parameter, returns the list found of child ISimObjects.</param>
		/// <returns>True if the child is found.</returns>
		public bool TryGetChildrenByName(string childName, out List<ISimObject>children)
		{
			if (GraphicalObjectsDictionary.TryGetValue(childName, out ICanvasGraphicalObject result))
			{
				children = new List<ISimObject> { result };
				return true;
			}

			children = null;
			return false;
		}

		public bool RemoveReference(IGraphicalContainer owner, string referenceName) { return owner.RemoveGraphicalObject(referenceName); }

		/// <summary>
		/// Check to see if a child name is already in use.
		/// </summary>
		/// <param name="name">The name to check for.</param>
		/// <returns>True if the name is already used.</returns>
		public virtual bool IsNameInUse (string name) { return GraphicalObjectsDictionary.ContainsKey (name); }

		#endregion

		#region ISimObject

		public string GetName (ISimObject optionalOwner) { return Name; }

		#endregion
	}
}
