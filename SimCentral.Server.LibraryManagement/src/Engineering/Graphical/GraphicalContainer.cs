using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Graphical
{
  /// <summary>
  /// Base class for objects that hold graphical objects
  /// </summary>
  public abstract class GraphicalContainer : SimObject, IGraphicalContainer
  {
    #region Data

    /// <summary>
    /// The Key is the Name of the graphical object
    /// The Value is the graphical object. Names are compared case-insensitively.
    /// </summary>
    readonly ConcurrentDictionary<string, IGraphicalObject> graphicalObjects = new ConcurrentDictionary<string, IGraphicalObject>(StringComparer.OrdinalIgnoreCase);

    #endregion


    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="owner">the owner of this object</param>
    /// <param name="name">the name of the Graphical container</param>
    /// <param name="type">The type of this object from the types available</param>
    protected GraphicalContainer(ISimObject owner, string name, ItemTypes type)
      : base(owner, name, type)
    {
    }

    /// <summary>
    /// Copy Constructor
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="name"></param>
    /// <param name="source"></param>
    /// <param name="type"></param>
    protected GraphicalContainer(ISimObject owner, string name, IGraphicalContainer source, ItemTypes type)
      : base(owner, name, source, type)
    {
      // Shapes are rebuilt as LmShape and everything else as LmGraphicalObject, so the copy keeps
      // shape behaviour. Names are kept unchanged, and duplicates cannot arise because the source
      // was keyed by the same case-insensitive name.
      foreach (var ao in source.GraphicalObjectsDictionary.Values)
      {
        // ReSharper disable once SuspiciousTypeConversion.Global
        var shapes = ao as LmShape;

        LmGraphicalObject newGraphicalObject;
        if (shapes != null)
        {
          newGraphicalObject = new LmShape(this, shapes.Name, shapes);
        }
        else
        {
          newGraphicalObject = new LmGraphicalObject(this, ao.Name, ao);
        }

        graphicalObjects.Add(newGraphicalObject.Name, newGraphicalObject);
      }
    }
    #endregion

    #region Properties

    /// <summary>
    /// The graphical objects in this container
    /// </summary>
    public IEnumerable<IGraphicalObject> GraphicalObjects
    {
      // Enumerating the values of a ConcurrentDictionary gives a snapshot and does not throw if
      // the container changes during the loop.
      get { return graphicalObjects.Values; }
    }

    /// <summary>
    /// The graphical objects in this container, keyed by name
    /// </summary>
    public ConcurrentDictionary<string, IGraphicalObject> GraphicalObjectsDictionary
    {
      // This exposes the live dictionary and not a copy, so callers that change it bypass the name
      // checks in this class.
      get { return graphicalObjects; }
    }
    #endregion ReadOnly Properties

    #region Methods

    /// <summary>
    /// Creates a new <see cref="GraphicalObject"/> with the specified name.
    /// </summary>
    /// <param name="name">The name for the new GraphicalObject</param>
    /// <returns>The newly created GraphicalObject</returns>
    public IGraphicalObject AddGraphicalObject(string name)
    {
      return AddGraphicalObject(name, null);
    }

    /// <summary>
    /// Creates a new <see cref="GraphicalObject"/> with the specified name and Prefix.
    /// </summary>
    /// <param name="name">The name for the new GraphicalObject</param>
    /// <param name="prefix">The prefix of name</param>
    /// <returns>The newly created GraphicalObject</returns>
    public IGraphicalObject AddGraphicalObject(string name, string prefix)
    {
      // A generated name is used only when name is null and the prefix has a '.' after its second
      // character; the text after the last '.' becomes the root, so "Model.Pump" gives "Pump1"
      // when that name is free. A prefix with no such '.' leaves name null, and the next check
      // throws.
      if (name == null && prefix != null && prefix.LastIndexOf('.') > 1)
      {
        prefix = prefix.Substring(prefix.LastIndexOf('.') + 1);
        name = UniqueName(prefix);
      }

      if (name == null)
      {
        throw new ArgumentNullException("name", @"Internal Error: Name and prefix cannot be null in AddGraphicalObject");
      }

      // This check is what keeps names unique in the container; a name that differs only in case
      // counts as a duplicate.
      if (graphicalObjects.ContainsKey(name))
      {
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, @"Internal Error: Graphical data with the name '{0}' already exists", name), "name");
      }

      var lmGraphicalObject = new LmGraphicalObject(this, name);
      graphicalObjects.Add(lmGraphicalObject.Name, lmGraphicalObject);
      return lmGraphicalObject;
    }

    public bool IconsExists(string name)
    {
      // The lookup ignores case, so "icons" also counts as present.
      return graphicalObjects.ContainsKey(name);
    }

    /// <summary>
    /// Does The modelItem need to hide this Object on the Model Dialog.
    /// </summary>
    public bool HideLibraryObject { get; set; }

    /// <summary>
    /// Copies the specified GraphicalObject to this LmGraphicalContainer with the specified name.
    /// </summary>
    /// <param name="source">The GraphicalObject to copy</param>
    /// <param name="newName">The name of the copied GraphicalObject</param>
    /// <returns>The newly copied GraphicalObject</returns>
    public IGraphicalObject CopyGraphicalObject(IGraphicalObject source, string newName)
    {
      if (source == null)
      {
        throw new ArgumentNullException("source", @"source cannot be null in call to CopyGraphicalObject");
      }

      if (string.IsNullOrEmpty(newName))
      {
        throw new ArgumentNullException("newName", @"newName cannot be null or empty in CopyGraphicalObject");
      }

      // Uniqueness here is decided by ModelValidateMethods rather than by the local dictionary, so
      // the rule may reach beyond this container.
      if (!ModelValidateMethods.ValidateNewName(this, newName))
      {
        throw new ArgumentException("GraphicalObject({0}) name already exists".FormatWith(newName), "newName");
      }

      var newGraphicalObject = new LmGraphicalObject(this, newName, source);
      graphicalObjects.Add(newGraphicalObject.Name, newGraphicalObject);

      return newGraphicalObject;
    }

    /// <summary>
    /// Gets the <see cref="GraphicalObject"/> with the specified name
    /// </summary>
    /// <param name="name">The name of the GraphicalObject</param>
    /// <returns>The GraphicalObject for the specified name, or null if not found</returns>
    public IGraphicalObject GetGraphicalObject(string name)
    {
      // A null or empty name throws, while an unknown name returns null.
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name", @"GetEquation(null)");
      }

      IGraphicalObject graphicalObject;
      graphicalObjects.TryGetValue(name, out graphicalObject);
      return graphicalObject;
    }

    /// <summary>
    /// Removes the specified GraphicalObject in this LmGraphicalContainer.
    /// </summary>
    /// <param name="name">The name of the GraphicalObject to remove</param>
    /// <returns>True if the GraphicalObject was found and removed, false if it wasn't found</returns>
    public bool RemoveGraphicalObject(string name)
    {
      IGraphicalObject ao;
      // Returns false instead of throwing when the name is absent, so removing the same name twice
      // is harmless.
      if (!graphicalObjects.TryGetValue(name, out ao))
      {
        return false;
      }

      graphicalObjects.Remove(name);
      // The object is taken out of this container first and then its tree is removed from
      // PrimaryKeyDictionary, so the container no longer returns an object that is being
      // unregistered.
      PrimaryKeyDictionary.RemoveTree(ao);
      return true;
    }

    /// <summary>
    /// The on demand loading of the Graphical Data for PFD
    /// </summary>
    public void LoadGraphicData()
    {
      //*************** PFD ******************************
      if (!graphicalObjects.ContainsKey("Icons"))
      {
        // Each of the three standard objects is created only if missing, so this method can be
        // called repeatedly and only fills gaps.
        var lmPfdGraphicalObject = new LmGraphicalObject(this, "Icons");
        graphicalObjects.Add(lmPfdGraphicalObject.Name, lmPfdGraphicalObject);
        lmPfdGraphicalObject.SetSValue("Default", @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>");

        // Default icon declarations
        lmPfdGraphicalObject.Icons["Default"] = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>";
        // This sequence id and DefaultIcon both refer to the "Default" key set just above, so the
        // three must stay in step.
        lmPfdGraphicalObject.SequenceIds["Default"] = 0;
        lmPfdGraphicalObject.DefaultIcon = "Default";
      }

      if (!graphicalObjects.ContainsKey("MyCanvas"))
      {
        var lmGraphicalObject1 = new LmGraphicalObject(this, "MyCanvas");
        graphicalObjects.Add(lmGraphicalObject1.Name, lmGraphicalObject1);
      }

      if (!graphicalObjects.ContainsKey("ParentCanvas"))
      {
        var lmGraphicalObject2 = new LmGraphicalObject(this, "ParentCanvas");
        graphicalObjects.Add(lmGraphicalObject2.Name, lmGraphicalObject2);
      }
    }

    /// <summary>
    /// Create an LmShape
    /// </summary>
    /// <param name="name">Provide a name for the shape</param>
    /// <param name="prefix">Or a prefix for makeing a unique name</param>
    /// <returns>The newly created shape</returns>
    public ILmShape AddShape(string name, string prefix)
    {
      if (name == null && prefix != null)
      {
        // Unlike AddGraphicalObject, a prefix without a '.' past index 1 is still used whole as
        // the root, so "Tank" gives "Tank1" and ".x" stays ".x".
        if (prefix.LastIndexOf('.') > 1)
        {
          prefix = prefix.Substring(prefix.LastIndexOf('.') + 1);
        }

        name = UniqueName(prefix);
      }

      if (name == null)
      {
        throw new ArgumentNullException("name", @"name and prefix cannot be null in AddShape");
      }

      if (graphicalObjects.ContainsKey(name))
      {
        throw new ArgumentException("shape with this name already exists", "name");
      }

      var lm = new LmShape(this, name);
      graphicalObjects.Add(lm.Name, lm);
      return lm;
    }


    /// <summary>
    /// Gets a unique name for a graphics object
    /// </summary>
    /// <param name="root">The name prefix of the object</param>
    /// <returns>The unique name</returns>
    public virtual string UniqueName(string root)
    {
      // Get a unique name
      int variableNumber = 0;
      string lmName = null;

      do
      {
        variableNumber++;
        // Numbering starts at 1 and takes the first free slot. With "Pump1" and "Pump2" taken,
        // "Pump" gives "Pump3". The dictionary ignores case, so an existing "pump1" also blocks
        // "Pump1".
        string testName = "{0}{1}".FormatWith(root, variableNumber);

        if (!GraphicalObjectsDictionary.ContainsKey(testName))
        {
          lmName = testName;
        }
      } while (lmName == null);

      return lmName;
    }

    /// <summary>
    /// Function to change the existing LMGraphics to correspond with what the client has deleted <see cref="UnitOfWorkMsg"/>
    /// from this LmGraphicalContainer and all its children
    /// </summary>
    /// <param name="work"><see cref="UnitOfWorkMsg"/> containing the list of deleted ILmObjects</param>
    public void UpdateRemovedItems(UnitOfWorkMsg work)
    {
      foreach (ItemMsg removedItem in work.RemovedItems)
      {
        IGraphicalObject existingGraphicalObject;
        if (GraphicalObjectsDictionary.TryGetValue(removedItem.Name, out existingGraphicalObject))
        {
          // The version check runs before removal, so a revision mismatch reported by
          // CheckVersionNumbers happens while the object is still in the container. Names that are
          // not found are skipped silently.
          existingGraphicalObject.CheckVersionNumbers(removedItem.ObjectRevision);

          RemoveGraphicalObject(removedItem.Name);
        }
      }
    }

    /// <summary>
    /// Function to change the existing LM<see cref="GraphicalObject"/> to correspond with what the client has added <see cref="UnitOfWorkMsg"/>
    /// from this LmGraphicalContainer and all its children
    /// </summary>
    /// <param name="work"><see cref="UnitOfWorkMsg"/> containing the list of added ILmObject's Information</param>
    public void UpdateNewItems(UnitOfWorkMsg work)
    {
      // need to reset newItems list to pass new item data back to caller
      var newItems = new List<ItemMsg>(work.NewItems);

      for (int i = 0; i < newItems.Count; i++)
      {
        ItemMsg newItem = newItems[i];
        // Only items of type "GraphicalObject" are created here; other new items pass through
        // unchanged.
        if (newItem.ItemType == @"GraphicalObject")
        {
          IGraphicalObject newGraphicalObject = AddGraphicalObject(newItem.Name, newItem.ModelType);

          // The server id, name and revision are written into the message before LoadFrom runs, so
          // the loader and the client both see the name that was actually assigned, which may be a
          // generated one.
          newItem.ObjectId = newGraphicalObject.ObjectId;
          newItem.Name = newGraphicalObject.Name;
          newItem.ObjectRevision = newGraphicalObject.Revision;

          LoadFromItemMsgVisitor.LoadFrom(newGraphicalObject, newItem);

          // Add the New data to the response message
          newItems[i] = GenerateItemMsgVisitor.GenerateItemMsg(newGraphicalObject);
        }
      }

      work.NewItems = newItems.ToArray();
    }

    /// <summary>
    /// Function to change the LmGraphics to correspond with what the client has set in the list of Dirty Items
    /// <see cref="UnitOfWorkMsg"/>
    /// </summary>
    /// <see cref="UnitOfWorkMsg"/> containing the list of LmObjects Data to update
    public void UpdateDirtyItems(UnitOfWorkMsg work)
    {
      foreach (ItemMsg dirty in work.DirtyItems)
      {
        IGraphicalObject child;
        // Entries with a null or empty name, or with a name this container does not hold, are
        // ignored.
        if (!string.IsNullOrEmpty(dirty.Name) && GraphicalObjectsDictionary.TryGetValue(dirty.Name, out child))
        {
          UpdateFromUnitOfWorkDirtyItem(child, dirty);
        }
      }
    }

    private static void UpdateFromUnitOfWorkDirtyItem(ISimObject child, ItemMsg itemMsg)
    {
      LoadFromItemMsgVisitor.LoadFrom(child, itemMsg);

      // The LmGraphicalContainer could have Doubles in the DirtyItems
      if (itemMsg.Doubles != null)
      {
        // ReSharper disable once SuspiciousTypeConversion.Global
        var lmGraphicalObject = child as LmGraphicalObject;
        if (lmGraphicalObject != null)
        {
          lmGraphicalObject.UpdateDoubles(itemMsg.Doubles);
        }
      }

      // The revision is raised only after the data and the doubles are loaded. It is then copied
      // back into the message so the client's next edit carries the current revision.
      child.Revision++;
      itemMsg.ObjectRevision = child.Revision;
    }

    /// <summary>
    /// Function to get a child by name
    /// </summary>
    /// <param name="childName">the name of the child object to find</param>
    /// <returns>the child object or null</returns>
    public override ISimObject GetChildByName(string childName)
    {
      IGraphicalObject lmGraphicalObject;
      if (graphicalObjects.TryGetValue(childName, out lmGraphicalObject))
      {
        return lmGraphicalObject;
      }

      return base.GetChildByName(childName);
    }

    /// <summary>
    /// Function to get a child by name
    /// </summary>
    /// <param name="childName">the name of the child object to find</param>
    /// <returns>the child object or null</returns>
    public override List<ISimObject> GetChildrenByName(string childName)
    {
      IGraphicalObject lmGraphicalObject;
      if (graphicalObjects.TryGetValue(childName, out lmGraphicalObject))
      {
        return new List<ISimObject>() { lmGraphicalObject };
      }
      return base.GetChildrenByName(childName);
    }

    /// <summary>
    /// Function to get a child by name
    /// </summary>
    /// <param name="childName">the name of the child object to find</param>
    /// <param name="child">The object returned</param>
    /// <returns>the true if found</returns>
    public override bool TryGetChildByName(string childName, out ISimObject child)
    {
      IGraphicalObject result;
      // Like the other lookups here, this one falls back to the base class when no graphical
      // object matches.
      if (graphicalObjects.TryGetValue(childName, out result))
      {
        child = result;
        return true;
      }
      return base.TryGetChildByName(childName, out child);
    }

    /// <summary>
    /// Function to get a child by name
    /// </summary>
    /// <param name="childName">the name of the child object to find</param>
    /// <param name="children">The object returned</param>
    /// <returns>the true if found</returns>
    public override bool TryGetChildrenByName(string childName, out List<ISimObject> children)
    {
      IGraphicalObject lmGraphicalObject;
      if (graphicalObjects.TryGetValue(childName, out lmGraphicalObject))
      {
        children =  new List<ISimObject>() { lmGraphicalObject };
        return true;
      }
      return base.TryGetChildrenByName(childName, out children);
    }

    /// <summary>
    /// Function to get a reference object by name
    /// This only works for removing things that are not managed by the Parent set code.
    ///   Will be useful for removing Equations directly
    /// This does not work for updating. That function will only work for child objects.
    ///   It will not work for references.
    /// </summary>
    /// <param name="referenceName">the name of the child object to find. Reference names are always unique</param>
    /// <returns>the reference object if it exists</returns>
    /// <remarks>If a reference name does not exist, you should not get to this code. It should be handled by a call to 
    ///          GetChildByName code.
    /// </remarks>
    public override bool RemoveReference(string referenceName)
    {
      return RemoveGraphicalObject(referenceName);
    }

    public override void Accept(ISimObjectBaseVisitor visitor)
    {
      base.Accept(visitor);
      VisitGraphicalContainer(visitor as ILmSimObjectVisitor);
    }

    public void VisitGraphicalContainer(ILmSimObjectVisitor visitor)
    {
     visitor.VisitGraphicalContainer(this);
    }

    /// <summary>
    /// Sets the icon to use for this object
    /// </summary>
    /// <param name="icon"></param>
    public void SetIcon(string icon, bool isCurveIcon=false)
    {
      // This does nothing when the icon is blank or "Icons" already exists. Otherwise "MyCanvas"
      // and "ParentCanvas" are added unconditionally, and AddGraphicalObject throws if either name
      // is already present.
      if (string.IsNullOrWhiteSpace(icon) || IconsExists("Icons"))
      {
        return;
      }

      var pgo = AddGraphicalObject("Icons");
      pgo.SetSValue("Default", icon);
      // A curve icon gets only its "Default" string value and no DefaultIcon, Icons entry or
      // SequenceIds entry. A normal icon here uses sequence id 1, while LoadGraphicData uses 0.
      if (!isCurveIcon)
      {
        pgo.DefaultIcon = "Default";

        pgo.Icons["Default"] = icon;
        pgo.SequenceIds["Default"] = 1;
      }

      // Add the required ungrouped data as well, because we don't want null reference exceptions everywhere
      AddGraphicalObject("MyCanvas");
      AddGraphicalObject("ParentCanvas");
    }

    /// <summary>
    /// Checks the entire name dictionary for a given name in use
    /// </summary>
    /// <param name="name">The name to check</param>
    /// <returns>True if name has been used</returns>
    public virtual bool IsNameInUse(string name)
    {
      // Only this container's graphical names are checked.
      return GraphicalObjectsDictionary.ContainsKey(name);
    }

    #region Explicit Interface Implementations
    string IGraphicalContainer.ErrorHistory
    {
      get { return ErrorHistory; }
    }

    void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
    {
      base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
    }

    void IGraphicalContainer.AddErrorMessage(string message)
    {
      base.AddErrorMessage(message);
    }

    bool IGraphicalContainer.StopIntegratingTopObject()
    {
      return base.StopIntegratingTopObject();
    }

    T IGraphicalContainer.GetDescendent<T>(string path)
    {
      return base.GetDescendent<T>(path);
    }
    #endregion Explicit Interface Implementations
    #endregion Methods
  }
}
