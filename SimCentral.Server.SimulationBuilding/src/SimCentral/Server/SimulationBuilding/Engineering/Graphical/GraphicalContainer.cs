using System;
using SimCentral.Server.Shared;


namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
  using System.Collections.Generic;
  using Ixvoto.Utilities;
  using Newtonsoft.Json;
  using NextGenServices.Contract.ISimSessionService.Messages;
  using SimCentral.Server.SimulationBuilding.Interfaces;
  using Visitors;


  /// <summary>
  /// This SimCentral.Server.SimulationBuilding object is the base class for object that look on the screen like ION and
  /// MODEL palette objects. GraphicalContainer objects have mimic diagram views in the NG Studio.
  /// </summary>
  /// <seealso cref="T:SimCentral.Server.SimulationBuilding.SimObject" />
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class GraphicalContainer : SimObject, IGraphicalContainer
  {
    /// <summary>
    /// All diagram storage and operations are handed to this inner object; this class mostly
    /// forwards calls and adds key bookkeeping and base-class fallbacks.
    /// </summary>
    private NewCode.GraphicalContainer graphicalContainer;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicalContainer" /> class.
    /// </summary>
    /// <param name="owner">Then owner.</param>
    /// <param name="name">The name of the owner.</param>
    /// <param name="type">The type of object.</param>
    protected GraphicalContainer(ISimObject owner, string name, ItemTypes type)
      : base(owner, name, type)
    {
      graphicalContainer = new NewCode.GraphicalContainer();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicalContainer" /> class.
    /// </summary>
    /// <param name="owner">Then owner.</param>
    /// <param name="name">The name of the owner.</param>
    /// <param name="source">The source.</param>
    /// <param name="type">The type of object.</param>
    protected GraphicalContainer(ISimObject owner, string name, SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer source, ItemTypes type)
      : base(owner, name, source, type)
    {
      // The library source is passed on with a null third argument; the owner given to this
      // constructor is forwarded, not this object.
      graphicalContainer = new NewCode.GraphicalContainer(owner, source, null);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicalContainer" /> class.
    /// </summary>
    /// <param name="owner">Then owner.</param>
    /// <param name="name">The name of the owner.</param>
    /// <param name="source">The source.</param>
    /// <param name="type">The type of object.</param>
    protected GraphicalContainer(ISimObject owner, string name, GraphicalContainer source, ItemTypes type)
      : base(owner, name, source, type)
    {
      // Copying from another container hands that container to the inner object so its graphical
      // items can be taken over.
      graphicalContainer = new NewCode.GraphicalContainer(owner, source);
    }

    /// <summary>
    /// Gets the graphical objects for a graphical container.
    /// </summary>
    /// <value>The graphical objects for a graphical container.</value>
    public IEnumerable<ICanvasGraphicalObject> GraphicalObjects => graphicalContainer.GraphicalObjectsDictionary.Values;

    /// <summary>
    /// Gets the graphical objects for a graphical container.
    /// </summary>
    /// <value>The graphical objects for a graphical container.</value>
    public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary => graphicalContainer.GraphicalObjectsDictionary;

    /// <summary>
    /// Adds the graphical object.
    /// </summary>
    /// <param name="name">The name of the item we are adding.</param>
    /// <returns>Returns the actual object that is added.</returns>
    public ICanvasGraphicalObject AddGraphicalObject(string name)
    {
      // This object is passed as the owner of the new graphical object.
      return graphicalContainer.AddGraphicalObject(this, name);
    }

    /// <summary>
    /// Adds the graphical object.
    /// </summary>
    /// <param name="name">The name of the item we are adding.</param>
    /// <param name="prefix">The GP to GPChild prefix path.</param>
    /// <returns>Returns the actual GraphicalObject added.</returns>
    public GraphicalObject AddGraphicalObject(string name, string prefix)
    {
      return graphicalContainer.AddGraphicalObject(this, name, prefix);
    }

    /// <summary>
    /// True if an icon with the specified name exists.
    /// </summary>
    /// <param name="name">The name of the object we are checking to see if exists.</param>
    /// <returns>True if an icon with the specified name exists.</returns>
    public bool IconsExists(string name)
    {
      return graphicalContainer.IconsExists(name);
    }

    /// <summary>
    /// Gets the graphical object.
    /// </summary>
    /// <param name="name">The name of the object we are trying to retrieve.</param>
    /// <returns>The GraphicalObject.</returns>
    public ICanvasGraphicalObject GetGraphicalObject(string name)
    {
      return graphicalContainer.GetGraphicalObject(name);
    }

    /// <summary>
    /// Removes the graphical object.
    /// </summary>
    /// <param name="name">The name of the object we are trying to remove.</param>
    /// <returns>True if it was able to remove the object.</returns>
    public bool RemoveGraphicalObject(string name)
    {
      // The object is dropped from the primary-key dictionary only after the inner container has
      // removed it, so a failed removal leaves the key registry untouched.
      if (graphicalContainer.RemoveGraphicalObject(name, out var cgo))
      {
        // Removing the key here keeps the primary-key dictionary in step with the graphical
        // objects; leaving it would keep a key for an object that no longer exists on the diagram.
        PrimaryKeyDictionary.RemoveItem(cgo);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Loads the icon and description graphic data.
    /// </summary>
    public void LoadGraphicData()
    {
      graphicalContainer.LoadGraphicData(this);
    }

    /// <summary>
    /// Gets the first canvas graphical object; a graphical container has none and returns null.
    /// </summary>
    /// <returns>The CanvasGraphicalObject.</returns>
    public ICanvasGraphicalObject FirstCanvasGraphicalObject()
    {
      // A container is not itself a canvas object, so this always returns null; callers must
      // handle that.
      return null;
    }

    /// <summary>
    /// Add a new shape to the graphical object.
    /// </summary>
    /// <param name="name">The name of the Shape object we are trying to create.</param>
    /// <param name="prefix">The GP to GPChild prefix path.</param>
    /// <returns>The Shape that was added.</returns>
    public Shape AddShape(string name, string prefix)
    {
      return graphicalContainer.AddShape(this, name, prefix);

    }

    /// <summary>
    /// Returns a unique name for a re-named parent item, assuming the existing name has a
    /// numerical suffix '1234' (which is stripped before adding on a new count).
    /// </summary>
    /// <param name="root">The new root name that needs to be unique.</param>
    /// <param name="originalName">The original Name before the rename.</param>
    /// <returns>System.String.</returns>
    virtual public string UniqueName(string root, string originalName)
    {
      // Renames are passed to the inner container together with this object, which uses it as the
      // owner when checking names.
      return graphicalContainer.UniqueName(this, root, originalName);

    }

    /// <summary>
    /// Returns a unique name for an item that needs to be renamed. The unique name suffix is determined by running
    /// through the suffix list '1', '2', '3', ... until one with a unique name is reached. The unique name is formed as
    /// '(root)(#)'  where (root) is defined by the 'root' parmeter and (#) is the indicator that needs to be appended.
    /// </summary>
    /// <param name="root">The root name, (root) in the above description.</param>
    /// <returns>System.String that represents a unique name.</returns>
    virtual public string UniqueName(string root)
    {
      // Seeds start at 1, so the first candidate is root + "1" and the bare root is never
      // returned; e.g. with "Pump1" and "Pump2" taken, root "Pump" gives "Pump3".
      int seed = 0;
      string result = null;
      // The loop has no upper bound and ends only when a free name is found; it terminates because
      // only a finite number of names can be in use.
      do
      {
        seed++;
        string nameToTest = StringUtilities.FormatWith("{0}{1}", root, seed);
        // A candidate equal to this container's own Name is skipped as well as one already held by
        // a graphical object, so a child never takes its parent's name.
        if (Name != nameToTest && !IsNameInUse(nameToTest))
        {
          result = nameToTest;
        }
      } while (result == null);
      return result;
    }

    /// <summary>
    /// Renames the reference variables to match a new name.
    /// </summary>
    /// <param name="oldName">The name of the reference items that we are attempting to rename.</param>
    /// <param name="newName">The new name that our reference items will apply.</param>
    public void RenameVariableReferenceVariables(string oldName, string newName)
    {
      graphicalContainer.RenameVariableReferenceVariables(oldName, newName);
    }

    /// <summary>
    /// Update removed items.
    /// </summary>
    /// <param name="work">The work that needs to be done.</param>
    public void UpdateRemovedItems(UnitOfWorkMsg work)
    {
      // Removed, new and dirty items are sent separately into the work message; dirty items need
      // no owner, so this object is not passed for them.
      graphicalContainer.UpdateRemovedItems(this, work);
    }

    /// <summary>
    /// Update the new items.
    /// </summary>
    /// <param name="work">The work that needs to be done.</param>
    public void UpdateNewItems(UnitOfWorkMsg work)
    {
      graphicalContainer.UpdateNewItems(this, work);
    }

    /// <summary>
    /// Update the dirty items.
    /// </summary>
    /// <param name="work">The work that needs to be done.</param>
    public void UpdateDirtyItems(UnitOfWorkMsg work)
    {
      graphicalContainer.UpdateDirtyItems(work);
    }

    /// <summary>
    /// Gets the child by name.
    /// </summary>
    /// <param name="childName">Name of the child.</param>
    /// <returns>ISimObject.</returns>
    public override ISimObject GetChildByName(string childName)
    {
      // Graphical children are searched first, so a graphical object hides a base-class child of
      // the same name.
      var o = graphicalContainer.GetChildByName(childName);
      if (o != null)
      {

        return o;
      }
      return base.GetChildByName(childName);
    }

    /// <summary>
    /// Gets the children with the specified child name.
    /// </summary>
    /// <param name="childName">Name of the child.</param>
    /// <returns>List of ISimObject objects</returns>
    public override List<ISimObject> GetChildrenByName(string childName)
    {
      List<ISimObject> o = graphicalContainer.GetChildrenByName(childName);

      // A null list means no graphical children matched; only then does the search fall back to
      // the base class, while an empty list is returned as it stands.
      if (o != null)
      {
        return o;
      }

      return base.GetChildrenByName(childName);
    }

    /// <summary>
    /// Attempts to get the child by name.
    /// </summary>
    /// <param name="childName">Name of the child.</param>
    /// <param name="child">The child.</param>
    /// <returns>Returns true if it has been able to find the child at this level or if the child does not exist.</returns>
    public override bool TryGetChildByName(string childName, out ISimObject child)
    {
      // The inner lookup is tried first; when it fails, the base lookup writes its own result into
      // the same out parameter.
      if (graphicalContainer.TryGetChildByName(childName, out child))
      {
        return true;
      }
      return base.TryGetChildByName(childName, out child);
    }

    /// <summary>
    /// Attempts to get the children by name.
    /// </summary>
    /// <param name="childName">Name of the child.</param>
    /// <param name="children">The children.</param>
    /// <returns>Returns true if it has been able to find the child at this level or if the child does not exist.</returns>
    public override bool TryGetChildrenByName(string childName, out List<ISimObject> children)
    {
      if (graphicalContainer.TryGetChildrenByName(childName, out children))
      {
        return true;
      }
      return base.TryGetChildrenByName(childName, out children);
    }

    /// <summary>
    /// Removes the reference.
    /// </summary>
    /// <param name="referenceName">Name of the reference.</param>
    /// <returns>Returns true if able to remove or if unable to find.</returns>
    public override bool RemoveReference(string referenceName)
    {
      return graphicalContainer.RemoveReference(this, referenceName);
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    public override void Accept(ISimObjectBaseVisitor visitor)
    {
      // The base object is visited before the graphical container, so a visitor sees the general
      // object data first.
      base.Accept(visitor);
      // The visitor is cast with "as", so a visitor that is not an ISimObjectVisitor reaches
      // VisitGraphicalContainer as null, and the call there throws a NullReferenceException.
      VisitGraphicalContainer(visitor as ISimObjectVisitor);
    }

    /// <summary>
    /// Visits the graphical container.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    public void VisitGraphicalContainer(ISimObjectVisitor visitor)
    {
      visitor.VisitGraphicalContainer(this);
    }

    /// <summary>
    /// Determines whether [is name in use] [the specified name].
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns><c>true</c> if [is name in use] [the specified name]; otherwise, <c>false</c>.</returns>
    virtual public bool IsNameInUse(string name)
    {
      // Only the graphical object names are checked; derived classes override this to include
      // other children.
      return GraphicalObjectsDictionary.ContainsKey(name);
    }

    /// <summary>
    /// Adds the graphical component.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="name">Specifies a name.</param>
    /// <returns>The graphical object that was added.</returns>
    public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name)
    {
      // Unlike the single-argument overload, the caller chooses the owner here.
      return graphicalContainer.AddGraphicalObject(owner, name);
    }
  }
}
