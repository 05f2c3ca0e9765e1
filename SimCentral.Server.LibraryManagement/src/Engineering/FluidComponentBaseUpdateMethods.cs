/*
 * Applies unit-of-work item messages to a fluid component collection by creating new components,
 * updating changed ones and removing deleted ones. AddNewFluidComponent creates the component
 * through CreatePredefinedFluidComponent, writes the assigned identity back into the message,
 * loads the remaining properties and appends a regenerated message to the caller's list. Updates
 * load the message, apply a rename if one is present, then raise the revision and copy it back
 * into the message. Removal finds the object by id or by name, checks its revision, and then
 * either drops the owner's reference or removes the object itself.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using NextGenSysServices = NextGenServices.Contract.ISimSessionService;

namespace SimCentral.Server.LibraryManagement.Engineering
{
  public static class FluidComponentBaseUpdateMethods
  {
    private static void RemoveItem(this IFluidComponentBase fluidType, ISimObject simObject)
    {
      simObject.IsNotNull();
      fluidType.RemoveSimObject(simObject);
    }
    public static void AddNewFluidComponent(IFluidComponentBase fluidType,
                                            List<NextGenSysServices.Messages.ItemMsg> newItems,
                                            NextGenSysServices.Messages.ItemMsg itemMsg)
    {
      // Create a simulation object for the item.
      IFluidComponent newComponent = FluidComponentBaseUpdateMethods.CreatePredefinedFluidComponent(fluidType, itemMsg);
      // Now load the rest of the properties.

      itemMsg.ObjectId = newComponent.ObjectId;
      // The identity set by creation is written into the message before LoadFrom, so loading and
      // the generated message carry the new id, name and revision.
      itemMsg.Name = newComponent.Name;
      itemMsg.ObjectRevision = newComponent.Revision;

      newComponent.LoadFrom(itemMsg);
      newItems.Add(newComponent.GenerateItemMsg());
    }
    public static void UpdateFromUnitOfWorkDirtyItem(IFluidComponentBase fluidType, ISimObject child, NextGenSysServices.Messages.ItemMsg itemMsg)
    {
      // Update the non-strings items
      child.LoadFrom(itemMsg);
      if (itemMsg.Strings != null)
        child = UpdateFromUnitOfWorkDirtyItemStrings(fluidType, child, itemMsg);

      // The revision is raised only after loading and any rename, on the object the rename
      // returned, and is echoed back so the sender sees the new value.
      child.Revision += 1;
      itemMsg.ObjectRevision = child.Revision;
    }
    internal static ISimObject UpdateFromUnitOfWorkDirtyItemStrings(IFluidComponentBase fluidType, ISimObject child, NextGenSysServices.Messages.ItemMsg itemMsg)
    {
      // The rename may hand back a different object, which replaces child for the caller's
      // revision update.
      if (itemMsg.Strings.TryGetValue("Rename", out string renameObject))
        child = fluidType.UpdateFromUnitOfWorkDirtyItemRename(child, itemMsg, renameObject);

      return child;
    }
    public static IList<string> UpdateRemovedComponents(IFluidComponentBase fluidType, NextGenSysServices.Messages.UnitOfWorkMsg work)
    {
      var removedComponentNames = new List<string>();
      foreach (var removedItemMsg in work.RemovedItems)
      {
        // RemoveFluidComponent returns null when nothing was found or only a reference was
        // dropped, so this list can hold nulls.
        var removedName = RemoveFluidComponent(fluidType, removedItemMsg);
        removedComponentNames.Add(removedName);
      }
      return removedComponentNames;
    }

    public static String RemoveFluidComponent(IFluidComponentBase fluidType, NextGenSysServices.Messages.ItemMsg itemMsg)
    {
      string removedComponentName = null;
      ISimObject child = fluidType.GetSimObject(itemMsg.ObjectId);
      // If the id lookup fails, the message's name is tried instead.
      if ((child == null) && fluidType.TryGetSimObject(itemMsg.Name, out ISimObject tempChild))
        child = tempChild;

      if (child != null)
      {
        // The message revision is checked against the found object before anything is changed.
        child.CheckVersionNumbers(itemMsg.ObjectRevision);

        // If the owner held a reference under this name, only that reference goes. Ints is
        // replaced with just the owner's id, and no name is returned.
        if (RemoveObjectReference(child))
        {
          itemMsg.Ints = new Dictionary<string, int>()
          {
            ["OwnerObjectId"] = (Int32)child.Owner.ObjectId
          };
        }
        else
        {
          // Object reference is used in hierarchy --> remove as child.
          fluidType.RemoveItem(child);
          // Remember the name of the removed component.
          removedComponentName = child.Name;
        }
      }
      return removedComponentName;
    }

    private static bool RemoveObjectReference(ISimObject simObject)
    {
      // This is false when there is no owner or the owner reports no reference removed.
      return simObject.Owner?.RemoveReference(simObject.Name) ?? false;
    }

    private static IFluidComponent CreatePredefinedFluidComponent(IFluidComponentBase fluidType,
                                                                  NextGenSysServices.Messages.ItemMsg itemMsg)
    {
      // Name is optional, but Strings must exist and hold CompType for the lookup below.
      itemMsg.Strings.TryGetValue("Name", out string compName);

      if (!Enum.TryParse(itemMsg.Strings["CompType"], out FluidComponentCompTypes compType))
        throw new ArgumentException("CompType ({0})is not valid".FormatWith(itemMsg.Strings["CompType"]));

      // Create a simualtion object for the item.
      IFluidComponent fluid = string.IsNullOrEmpty(compName) ? fluidType.AddFluidComponent(compName, "Petro")
                             : (compType == FluidComponentCompTypes.phantom ? fluidType.AddFluidComponent(null, "User")
                             : fluidType.AddFluidComponent(compName, "Comp"));

      // An empty name creates a "Petro" component, a named phantom creates a "User" component with
      // a null name, and any other named type creates a "Comp" component.
      fluid.CompType = compType;

      #region Strings
      if (itemMsg.Strings.TryGetValue("FullName", out string value))
        fluid.FullName = value;

      // System and phantom components take the message Name as LibraryName unless an explicit
      // LibraryName is given.
      if (fluid.CompType == FluidComponentCompTypes.system ||
          fluid.CompType == FluidComponentCompTypes.phantom)
      {
        fluid.LibraryName = compName;
        if (itemMsg.Strings.TryGetValue("LibraryName", out value))
          fluid.LibraryName = value;
      }

      if (itemMsg.Strings.TryGetValue("Bank", out value))
        fluid.Bank = value;

      // Phantom components ignore Formula and CasNum.
      if (fluid.CompType != FluidComponentCompTypes.phantom)
      {
        if (itemMsg.Strings.TryGetValue("Formula", out value))
          fluid.Formula = value;
        if (itemMsg.Strings.TryGetValue("CasNum", out value))
          fluid.CasNum = value;
      }
      // Charge is applied only if it parses as Int32. For example, "-1" sets -1, while "1.5" is
      // ignored.
      if (itemMsg.Strings?.TryGetValue("Charge", out string strValue) ?? false)
      {
        Int32 charge;
        if (Int32.TryParse(strValue, out charge))
          fluid.Charge = charge;
      }
      #endregion

      #region Bools
      // Bools may be null, and missing keys leave the component's values unchanged.
      if (itemMsg.Bools?.TryGetValue("HenrysSolute", out bool henrySolute) ?? false)
        fluid.HenrysSolute = henrySolute;
      if (itemMsg.Bools?.TryGetValue("HenrysActivity", out bool henryActivity) ?? false)
        fluid.HenrysActivity = henryActivity;

      // The component does not have any properties set. Default has been handled at initial load.
      // you are allowed to modify the predefined fluid component description
      if (fluid.CompType == FluidComponentCompTypes.phantom)
        fluid.Description = "Copy of component " + fluid.LibraryName + " from bank " + fluid.Bank;

      // The phantom description above is built from LibraryName and Bank, so it must follow their
      // assignments.
      return fluid;

      #endregion
    }
  }
}
